using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Xunit;

namespace DorneVo.Tests
{
    public class PstExportTests
    {
        private static Form1 OpenSampleWithEveryFolderChecked()
        {
            Form1 form = TestForm.OpenSample();
            foreach (string path in new[] { "Inbox", @"Inbox\Work", "Calendar", "Tasks" })
            {
                form.Node(path).Checked = true;
            }
            return form;
        }

        private static FolderInfo Folder(FolderInfo parent, string name)
        {
            return parent.EnumerateFolders().Single(f => f.DisplayName == name);
        }

        [Fact]
        public void ExportWithTheHierarchyKeepsFoldersHeadersBodiesAndKinds()
        {
            string folder = TestForm.NewFolder();
            Form1 form = OpenSampleWithEveryFolderChecked();
            form.Call("DXLSelectTreePSTMemory", new ExportOption { DestinationFolder = folder });

            using (PersonalStorage pst = PersonalStorage.FromFile(Directory.GetFiles(folder).Single(), false))
            {
                Assert.Equal("sample", pst.Store.DisplayName);
                FolderInfo inbox = Folder(pst.RootFolder, "Inbox");
                MapiMessage minutes = (MapiMessage)inbox.GetContents()[0];
                Assert.Equal("Minutes", minutes.Subject);
                Assert.Equal("Alice", minutes.SenderName);
                Assert.Equal("alice@example.com", minutes.SenderEmailAddress);
                Assert.Equal(new[] { "MAPI_CC Dave dave@example.com", "MAPI_TO Bob bob@example.com", "MAPI_TO  carol@example.com" },
                    minutes.Recipients.Select(r => r.RecipientType + " " + r.DisplayName + " " + r.EmailAddress));
                Assert.Equal("Hello Bob, the minutes are attached.", minutes.Body);
                Assert.Equal(BodyContentType.PlainText, minutes.BodyType);
                Assert.Equal(new DateTime(2026, 12, 1, 9, 30, 0), minutes.DeliveryTime);

                // Only $productSpecificSendTo and $ReceivedDate: the fallbacks give To and the date.
                MapiMessage greeting = (MapiMessage)inbox.GetContents()[1];
                Assert.Equal("MAPI_TO Frank frank@example.com", greeting.Recipients.Select(r => r.RecipientType + " " + r.DisplayName + " " + r.EmailAddress).Single());
                Assert.Equal("erin@example.com", greeting.SenderName);
                Assert.Equal(new DateTime(2026, 12, 2, 14, 0, 0), greeting.DeliveryTime);
                Assert.Equal(BodyContentType.Html, greeting.BodyType);
                Assert.Contains("hello world", greeting.Body);
                Assert.DoesNotContain(@"\rtf1", greeting.Body);

                MapiMessage report = (MapiMessage)Folder(inbox, "Work").GetContents().Single();
                Assert.Equal(("Report", "<p>Weekly <b>report</b></p>", BodyContentType.Html), (report.Subject, report.Body, report.BodyType));
                MapiCalendar meeting = (MapiCalendar)Folder(pst.RootFolder, "Calendar").GetContents().Single();
                Assert.Equal(("Review meeting", "Room 4, bring the minutes."), (meeting.Subject, meeting.Body));
                MapiTask task = (MapiTask)Folder(pst.RootFolder, "Tasks").GetContents().Single();
                Assert.Equal(("Send the report", "Before Friday."), (task.Subject, task.Body));
            }

            // An appointment's compressed RTF body is stored as HTML, not as RTF codes.
            MapiCalendar rtfMeeting = new MapiCalendar();
            form.Call("WriteCalendarBody", rtfMeeting, new dxlfiledataobject { dxldata = "<document><item name=\"body\"><part type=\"1\">LQAAACsAAABMWkZ18cXHpwMACgByY3BnMTI1QjIK8yBoZWwJACBidwWwbGR9CoAPoA==</part></item></document>" });
            Assert.Contains("hello world", rtfMeeting.Body);
            Assert.DoesNotContain(@"\rtf1", rtfMeeting.Body);
        }

        [Fact]
        public void ClosingTheOptionsDialogWithoutOKExportsNothing()
        {
            Form1 form = OpenSampleWithEveryFolderChecked();
            Timer closer = new Timer { Interval = 100 };
            closer.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(open => open != form).ToList().ForEach(dialog => dialog.BeginInvoke(new Action(dialog.Close)));
            closer.Start();
            form.Call("DXL_ExportPST", null, EventArgs.Empty);
            closer.Stop();

            Assert.Null(form.Get<PersonalStorage>("destPST"));
        }

        [Fact]
        public void ExportWithoutTheHierarchySortsByKindIntoANewlyNamedFile()
        {
            string folder = TestForm.NewFolder();
            Form1 form = OpenSampleWithEveryFolderChecked();
            form.Call("DXLSelectTreePSTMemory", new ExportOption { DestinationFolder = folder });
            string first = Directory.GetFiles(folder).Single();
            byte[] firstBytes = File.ReadAllBytes(first);

            form.Call("CheckExportWithoutStructure", new ExportOption { DestinationFolder = folder });

            Assert.Equal(firstBytes, File.ReadAllBytes(first));
            string second = Directory.GetFiles(folder).Single(f => f != first);
            Assert.StartsWith("sample", Path.GetFileName(second));
            Assert.EndsWith("-Complete.pst", second);
            using (PersonalStorage pst = PersonalStorage.FromFile(second, false))
            {
                FolderInfo inbox = Folder(pst.RootFolder, "Inbox");
                Assert.Empty(inbox.EnumerateFolders());
                Assert.Equal(new[] { "Minutes", "Greeting", "Report" }, inbox.GetContents().Select(m => m.Subject));
                Assert.IsType<MapiCalendar>(Folder(pst.RootFolder, "Calendar").GetContents().Single());
                Assert.IsType<MapiTask>(Folder(pst.RootFolder, "Tasks").GetContents().Single());
            }
        }
    }

    public class Office365ExportTests
    {
        [Fact]
        public void ExportWritesEachDocumentAsMimeIntoReusedMailboxFolders()
        {
            string mailbox = TestForm.NewFolder();
            Form1 form = TestForm.OpenSample();
            form.Node("Inbox").Checked = true;
            form.Node(@"Inbox\Work").Checked = true;
            ExportToOffice365 dialog = new ExportToOffice365 { ServerUrl = new Uri(mailbox).AbsoluteUri, UserName = "bob", Password = "secret" };

            form.Call("DXLSelectTreeOffice365", dialog);
            form.Call("DXLSelectTreeOffice365", dialog);

            string inbox = Path.Combine(mailbox, "Inbox");
            string work = Path.Combine(inbox, "Work");
            Assert.Equal(new[] { inbox }, Directory.GetDirectories(mailbox));
            Assert.Equal(new[] { work }, Directory.GetDirectories(inbox));
            Assert.Equal("IPF.Note", File.ReadAllText(Path.Combine(inbox, ".folderclass")));
            Assert.Equal("IPF.Note", File.ReadAllText(Path.Combine(work, ".folderclass")));
            Assert.Equal(4, Directory.GetFiles(inbox, "*.eml").Length);
            Assert.Equal(2, Directory.GetFiles(work, "*.eml").Length);

            // A MIME file that cannot be written gives null, not the path of a missing file.
            dxlfiledataobject item = ((System.Collections.Generic.List<dxlfiledataobject>)form.Node("Inbox").Tag)[0];
            Assert.Null(form.Call("CreateMimeFile", Path.Combine(mailbox, "missing", "1.eml"), item, true));

            MimeKit.MimeMessage minutes = MimeKit.MimeMessage.Load(Path.Combine(inbox, "1.eml"));
            Assert.Equal("Minutes", minutes.Subject);
            Assert.Equal(new[] { "\"Bob\" <bob@example.com>", "carol@example.com" }, minutes.To.Select(a => a.ToString()));
            Assert.Equal("\"Dave\" <dave@example.com>", minutes.Cc.Single().ToString());
            Assert.Equal("Hello Bob, the minutes are attached.", minutes.TextBody);
            MimeKit.MimePart attachment = minutes.Attachments.OfType<MimeKit.MimePart>().Single();
            Assert.Equal("minutes.txt", attachment.FileName);
            MemoryStream data = new MemoryStream();
            attachment.Content.DecodeTo(data);
            Assert.Equal("minutes of the meeting", Encoding.UTF8.GetString(data.ToArray()));
        }

        [Fact]
        public void OnlyCheckedLeavesEnableTheExport()
        {
            Form1 form = TestForm.OpenSample();
            TreeNodeCollection folders = form.Get<TreeView>("tvwFolders").Nodes[0].Nodes;
            form.Node("Inbox").Checked = true;
            Assert.Equal(0, form.Call("BuildSelectionTreeCount", folders));

            form.Node(@"Inbox\Work").Checked = true;
            form.Node("Tasks").Checked = true;
            Assert.Equal(2, form.Call("BuildSelectionTreeCount", folders));
        }
    }
}
