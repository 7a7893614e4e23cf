/*
 * Helper members of the main form that build and fill a destination PST store. The store lives in
 * the shared destPST field. CreateMainPST opens or creates it, the folder methods walk and extend
 * its folder tree, and CloseMainPST disposes it, so CreateMainPST must run before any folder
 * method. GetMessageHeader copies sender, recipients, subject and date from a parsed MIME message
 * into a MapiMessage. WriteCalendarBody picks body parts extracted from the source data and stores
 * them on a MapiCalendar, turning compressed RTF into HTML on the way.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Microsoft.Exchange.WebServices.Data;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Mapi;
using Aspose.Email;
using System.Text;
using System.Threading.Tasks;

using System.Management;

using aldavik;
using RTFConverter;
using MarkupConverter;
using LumiSoft.Net.Mime;
namespace DorneVo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Decodes the Base64 text to bytes and reads them as UTF-8. Invalid Base64 throws
        /// FormatException, which is not caught here; WriteCalendarBody's outer catch absorbs it.
        /// </summary>
        private string Base64Decode(string base64String)
        {
            byte[] data = Convert.FromBase64String(base64String);
            return System.Text.Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// Writes the whole byte array to FileName and returns true, or false if any exception
        /// occurs; the error text goes only to the console.
        /// </summary>
        private bool WriteFile(string FileName, byte[] Content)
        {
            try
            {
                // FileMode.Create truncates an existing file, so earlier content is replaced, not
                // appended to.
                using (FileStream fs = new FileStream(FileName, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(Content, 0, Content.Length);
                }
                return true;
            }
            catch (Exception e)
            {
                // A null Content array also ends up here, because Content.Length throws inside the
                // try.
                Console.WriteLine("Exception caught in process: {0}", e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Converts RTF text to HTML and returns the result, or an empty string if conversion
        /// throws; the error is also shown in a message box captioned with product.pd_title.
        /// </summary>
        private string convertrtftohtml(string data)
        {
            string result = "";
            try
            {
                MarkupConverter1 R2H = new MarkupConverter1();

                // When called from a worker thread, the conversion is run on the thread that owns
                // webBrowserRTF. Control.Invoke blocks until the delegate finishes, so result is
                // already assigned when the method returns.
                if (webBrowserRTF.InvokeRequired)
                {
                    webBrowserRTF.Invoke(new MethodInvoker(delegate { result = R2H.ConvertRtfToHtml(data); }));
                }
                else
                {
                    result = R2H.ConvertRtfToHtml(data);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, product.pd_title);
            }
            return result;

        }
        private void GetMessageHeaderWithoutFullHeader(clsMessageHeader messageHeader)
        {
        }
        private void exitMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void btnPreview_Click(object sender, EventArgs e)
        {
            // Reuses the converted-items list click handler to show a preview, passing null for
            // both sender and event args.
            lsvConvertedItems_Click(null, null);
        }

        /// <summary>
        /// Opens the PST at MainPSTPath into destPST, creating a Unicode-format file when none
        /// exists. When displayname is non-empty it also renames the store and adds the standard
        /// folders.
        /// </summary>
        private void CreateMainPST(string MainPSTPath, string displayname)
        {
            if (!File.Exists(MainPSTPath))
            {
                this.destPST = PersonalStorage.Create(MainPSTPath, FileFormatVersion.Unicode);
            }
            else
            {
                try
                {
                    // If the existing file cannot be opened, the catch below deletes it and
                    // creates an empty store in its place, so anything in the unreadable file is
                    // lost.
                    this.destPST = PersonalStorage.FromFile(MainPSTPath, true);
                }
                catch
                {
                    File.Delete(MainPSTPath);
                    this.destPST = PersonalStorage.Create(MainPSTPath, FileFormatVersion.Unicode);
                }
            }
            // An empty display name skips both the rename and the predefined folders, leaving an
            // opened store unchanged.
            if (displayname!="")
            {
                this.destPST.Store.ChangeDisplayName(displayname);
                // All seven folders share one try, so the first CreatePredefinedFolder call that
                // throws skips every folder after it, and the error is discarded.
                try
                {
                    this.destPST.CreatePredefinedFolder("Calendar", StandardIpmFolder.Appointments);
                    this.destPST.CreatePredefinedFolder("Contacts", StandardIpmFolder.Contacts);
                    this.destPST.CreatePredefinedFolder("Tasks", StandardIpmFolder.Tasks);
                    this.destPST.CreatePredefinedFolder("Inbox", StandardIpmFolder.Inbox);
                    this.destPST.CreatePredefinedFolder("Journals", StandardIpmFolder.Journals);
                    this.destPST.CreatePredefinedFolder("Drafts", StandardIpmFolder.Drafts);
                    this.destPST.CreatePredefinedFolder("Sent Items", StandardIpmFolder.SentItems);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Disposes destPST and ignores any error. The field still refers to the disposed store
        /// afterwards, so CreateMainPST must be called again before the folder methods are used.
        /// </summary>
        private void CloseMainPST()
        {
            try
            {
                this.destPST.Dispose();
            }
            catch
            {
            }
        }
        #region Declare Methods
        #region getPSTPath
        /// <summary>
        /// Method to get the destination PST file path, adding a timestamp if the file already exists.
        /// </summary>
        /// <returns></returns>
        public string getPSTPath(string SelectedFolder)
        {
            // The name is LocalDirectoryPath, a backslash, UploadedFilePath and the
            // "-Complete.pst" suffix; the SelectedFolder argument plays no part in it.
            string sPSTPath = this.LocalDirectoryPath + "\\" + this.UploadedFilePath + "-Complete.pst";

            // On a name clash the current local date and time is inserted before the suffix. Only
            // one such attempt is made, so the returned path is not checked again.
            if (File.Exists(sPSTPath))
            {
                // DateTime.Now.ToString() follows the current culture. Only colons, slashes,
                // backslashes and hyphens are stripped; spaces and other separators stay in the
                // file name.
                string LDT = System.DateTime.Now.ToString();
                LDT = LDT.Replace(":", "");
                LDT = LDT.Replace("\\", "");
                LDT = LDT.Replace("/", "");
                LDT = LDT.Replace("-", "");
                sPSTPath = this.LocalDirectoryPath + "\\" + this.UploadedFilePath + LDT + "-Complete.pst";
            }

            return sPSTPath;
        }
        #endregion


        /// <summary>
        /// Walks the backslash-separated FolderPath from the PST root, reusing child folders that
        /// match by display name and creating missing ones with a container class derived from
        /// Folderclass. The return value is the root folder's full path, not the path of the last
        /// folder reached.
        /// </summary>
        private string initpstfolderStructurev2(string FolderPath, string Folderclass)
        {
            string[] folders;
            FolderInfo tempfi;
            bool isfound;
            // Path.DirectorySeparatorChar is a backslash on Windows, so FolderPath is expected in
            // that form; every segment, including an empty one from a leading separator, is
            // matched like a folder name.
            folders = FolderPath.Split(Path.DirectorySeparatorChar);

            // The branches are tested in order, and the earlier ones use case-insensitive
            // substring checks. "IPF.Contact" lowercases to a string containing "ipf.contact", so
            // it becomes "IPF.Note" here. Only values like "CONTACT", which lack "ipf.contact",
            // reach the branch that yields "IPF.Contact". Likewise "IPF.Task" becomes
            // "IPF.Journal.Task" and "IPF.Note.IMC.Mute" becomes "IPF.Journal".
            if (Folderclass == "IPF.Appointment" || Folderclass.ToLower().Contains("ipf.contact") || Folderclass.ToLower().Contains("ipf.appointment"))
            {
                Folderclass = "IPF.Note";
            }
            else if (Folderclass == "IPF.Note.IMC.Mute" || Folderclass == "ipf.note.inlinereply" || Folderclass.ToLower().Contains("ipf.note.inlinereply") || Folderclass.ToLower().Contains("ipf.note.imc.mute"))
            {
                Folderclass = "IPF.Journal";
            }
            else if (Folderclass == "IPF.Task" || Folderclass == "ipf.task.recurring" || Folderclass.ToLower().Contains("ipf.task.recurring"))
            {
                Folderclass = "IPF.Journal.Task";
            }
            else if (Folderclass == "IPF.StickyNote" || Folderclass == "NOTE" || Folderclass.ToLower().Contains("ipf.note.stickynote"))
            {
                Folderclass = "IPF.Note.StickyNote";
            }
            else if (Folderclass == "IPF.Contact" || Folderclass == "CONTACT" || Folderclass.ToLower().Contains("contact"))
            {
                Folderclass = "IPF.Contact";
            }

            // Throws NullReferenceException if destPST was never set; the null check inside the
            // loop is reached only after this line has run.
            tempfi = destPST.RootFolder;
            foreach (string subFolder in folders)
            {
                if (destPST != null)
                {
                    try
                    { 
                        var arr = tempfi.EnumerateFolders();
                        isfound = false;
                        // Display names are compared exactly and case-sensitively. If several
                        // children share the name, the last one enumerated is kept.
                        foreach (FolderInfo fff in arr)
                        {
                            if (fff.DisplayName == subFolder)
                            {
                                isfound = true;
                                tempfi = fff;
                            }
                        }
                        // Folderclass is a single variable for the whole walk. Once a created
                        // segment assigns it, every later new segment reuses that class. For
                        // example, "Inbox\abc" with an empty class gives "IPF.Note" to both new
                        // folders.
                        if (isfound == false)
                        {
                            // A new segment named "Drafts" always gets "IPF.Note", whatever class
                            // was passed in or set by an earlier segment.
                            if (subFolder == "Drafts")
                            {
                                Folderclass = "IPF.Note";
                            }
                            else if (Folderclass == "")
                            {
                                if (subFolder == "Inbox")
                                {
                                    Folderclass = "IPF.Note";
                                }
                                else if (subFolder == "Contacts")
                                {
                                    Folderclass = "IPF.Contact";
                                }
                                else if (subFolder == "Calendar")
                                {
                                    Folderclass = "IPF.Note";
                                }
                                else if (subFolder == "Tasks")
                                {
                                    Folderclass = "IPF.Journal";
                                }
                                else if (subFolder == "IPF.StickyNote")
                                {
                                    Folderclass = "IPF.Note.StickyNote";
                                }
                                else if (subFolder == "Journals")
                                {
                                    Folderclass = "IPF.Journal.Task";
                                }
                                else
                                {
                                    Folderclass = "IPF.Note";
                                }
                            }
                            // If this or any call in the step throws, the catch keeps tempfi at
                            // the last folder reached, so the remaining segments are matched or
                            // created beneath it.
                            tempfi = tempfi.AddSubFolder(subFolder, Folderclass);
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return destPST.RootFolder.RetrieveFullPath();
        }
        /// <summary>
        /// Method to initialize the destination PST folder hirerchy.
        /// </summary>
        /// <param name="FolderPath">the destination folder path wrt PST structure like \\Inbox\\abc\\pqr</param>
        /// <returns>FolderInfo object for destination PST folder</returns>
        public FolderInfo initFolder(string FolderPath)
        {
            // Unlike the other walkers, this one creates missing folders without a container class
            // and returns the FolderInfo of the deepest folder reached. It returns null when
            // destPST is null, because the outer catch absorbs the failure on destPST.RootFolder.
            FolderInfo fi = null;
            try
            {
                string[] folders;

                folders = FolderPath.Split(Path.DirectorySeparatorChar);

                fi = destPST.RootFolder;
                foreach (string subFolder in folders)
                {
                    if (destPST != null)
                    {
                        try
                        {
                            var arr = fi.EnumerateFolders();
                            bool isfound = false;
                            foreach (FolderInfo ff in arr)
                            {
                                if (ff.DisplayName == subFolder)
                                {
                                    isfound = true;
                                    fi = ff;
                                }
                            }
                            // A segment that fails inside the inner try leaves fi unchanged, so
                            // later segments continue from the parent.
                            if (isfound == false)
                            {
                                fi = fi.AddSubFolder(subFolder);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }

            return fi;
        }
        #endregion
        /// <summary>
        /// StreamReader defaults to UTF-8 and switches encoding only when the bytes start with a
        /// byte-order mark.
        /// </summary>
        private static string ConvertStreamToString(byte[] buffer)
        {
            using (var stream = new MemoryStream(buffer))
            {
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Copies header data from every entity in tempmime onto msg. Nothing is done when
        /// MimeEntities is null, and that includes the date fields.
        /// </summary>
        public void GetMessageHeader(Mime tempmime,MapiMessage msg)
        {
            MimeEntity[] mimeTypes = tempmime.MimeEntities;
            if (mimeTypes != null)
            {
                for (int i = 0; i < mimeTypes.Length; i++)
                {
                    MimeEntity v = mimeTypes[i];

                    // Each From mailbox overwrites the sender, so the last address across all
                    // entities wins. An empty display name falls back to the email address, giving
                    // a sender name such as the bare address alone.
                    if (v.From != null)
                    {
                        try
                        {
                            AddressList addr = v.From;
                            for (int j = 0; j < addr.Count; j++)
                            {
                                if (addr[j] != null)
                                {
                                    try
                                    {
                                        // An address that is not a MailboxAddress makes this cast
                                        // throw; the inner catch skips just that address and the
                                        // loop goes on.
                                        MailboxAddress ad = ((MailboxAddress)addr[j]);
                                        if (ad != null)
                                        {
                                            if (ad.DisplayName != "")
                                            {
                                                msg.SenderName = ad.DisplayName;
                                            }
                                            else
                                            {
                                                msg.SenderName = ad.EmailAddress;
                                            }
                                            msg.SenderEmailAddress = ad.EmailAddress;
                                        }
                                    }
                                    catch (Exception ex)
                                    {

                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    // Recipients are appended per entity in the order Cc, Bcc, To. Nothing removes
                    // repeats, so an address present in two entities is added twice.
                    if (v.Cc != null)
                    {
                        try
                        {
                            AddressList addr = v.Cc;
                            for (int j = 0; j < addr.Count; j++)
                            {
                                if (addr[j] != null)
                                {
                                    try
                                    {
                                        MailboxAddress ad = ((MailboxAddress)addr[j]);
                                        if (ad != null)
                                        {
                                            msg.Recipients.Add(ad.EmailAddress, ad.DisplayName, MapiRecipientType.MAPI_CC);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                            }

                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    if (v.Bcc != null)
                    {
                        try
                        {
                            AddressList addr = v.Bcc;
                            for (int j = 0; j < addr.Count; j++)
                            {
                                if (addr[j] != null)
                                {
                                    try
                                    {
                                        MailboxAddress ad = ((MailboxAddress)addr[j]);
                                        if (ad != null)
                                        {
                                            msg.Recipients.Add(ad.EmailAddress, ad.DisplayName, MapiRecipientType.MAPI_BCC);
                                        }
                                    }
                                    catch (Exception ex)
                                    {

                                    }

                                }
                            }

                        }
                        catch (Exception ex)
                        {

                        }
                    }

                    if (v.To != null)
                    {
                        try
                        {
                            AddressList addr = v.To;
                            for (int j = 0; j < addr.Count; j++)
                            {

                                if (addr[j] != null)
                                {
                                    try
                                    {
                                        MailboxAddress ad = ((MailboxAddress)addr[j]);
                                        if (ad != null)
                                        {
                                            msg.Recipients.Add(ad.EmailAddress, ad.DisplayName, MapiRecipientType.MAPI_TO);
                                        }
                                    }
                                    catch (Exception ex)
                                    {

                                    }

                                }
                            }

                        }
                        catch (Exception ex)
                        {

                        }
                    }

                    // A later entity with a non-null subject replaces an earlier one.
                    if (v.Subject != null)
                    {
                        msg.Subject = v.Subject;
                    }

                }
                // Both the delivery and submit times come from the main entity's Date header,
                // after all entities have been read.
                msg.DeliveryTime = tempmime.MainEntity.Date;
                msg.ClientSubmitTime = tempmime.MainEntity.Date;
            }
        }

        #region addfolder
        /// <summary>
        /// Method to initialize the main PST folder hierarchy
        /// </summary>
        /// <param name="folderPath">Folder hierarchy to create</param>
        /// <returns>Destination PST path</returns>
        public string AddFolder(string folderPath,string FolderType)
        {
            // Same walk as initpstfolderStructurev2, but the class mapping uses exact comparisons
            // only. Here "IPF.Contact" stays "IPF.Contact", "ipf.contact" becomes "IPF.Note", and
            // any other casing passes through unmapped. Drafts gets no special class.
            string[] folders = folderPath.Split(Path.DirectorySeparatorChar);
            if (FolderType == "IPF.Appointment" || FolderType == "ipf.contact")
            {
                FolderType = "IPF.Note";
            }
            else if (FolderType == "IPF.Note.IMC.Mute" || FolderType == "ipf.note.inlinereply")
            {
                FolderType = "IPF.Journal";
            }
            else if (FolderType == "IPF.Task" || FolderType == "ipf.task.recurring")
            {
                FolderType = "IPF.Journal.Task";
            }
            else if (FolderType == "IPF.StickyNote" || FolderType == "NOTE")
            {
                FolderType = "IPF.Note.StickyNote";
            }
            else if (FolderType == "IPF.Contact" || FolderType == "CONTACT")
            {
                FolderType = "IPF.Contact";
            }

            // The null check on destPST inside the loop comes after this dereference, so a missing
            // store throws here, not inside the loop's try.
            FolderInfo fi = destPST.RootFolder;
            bool isfound;
            foreach (string subFolder in folders)
            {
                if (destPST != null)
                {
                    try
                    {
                        var arr = fi.EnumerateFolders();
                        isfound = false;
                        foreach (FolderInfo ff in arr)
                        {
                            if (ff.DisplayName == subFolder)
                            {
                                isfound = true;
                                fi = ff;
                            }
                        }
                        if (isfound == false)
                        {
                            // As in initpstfolderStructurev2, the class picked for the first
                            // created segment sticks for later new segments in the same path.
                            if (FolderType == "")
                            {
                                if (subFolder == "Inbox")
                                {
                                    FolderType = "IPF.Note";
                                }
                                else if (subFolder == "Contacts")
                                {
                                    FolderType = "IPF.Contact";
                                }
                                else if (subFolder == "Calendar")
                                {
                                    FolderType = "IPF.Note";
                                }
                                else if (subFolder == "Tasks")
                                {
                                    FolderType = "IPF.Journal";
                                }
                                else if (subFolder == "IPF.StickyNote")
                                {
                                    FolderType = "IPF.Note.StickyNote";
                                }
                                else if (subFolder == "Journals")
                                {
                                    FolderType = "IPF.Journal.Task";
                                }
                                else
                                {
                                    FolderType = "IPF.Note";
                                }
                            }
                            fi = fi.AddSubFolder(subFolder, FolderType);
                        }

                    }
                    catch
                    {
                    }
                }
            }

            // Returns the root folder's path; the folder that was created or found is not
            // returned.
            return destPST.RootFolder.RetrieveFullPath();
        }
        #endregion

        /// <summary>
        /// Extracts the body parts from oDataobj.dxldata, stores them back on oDataobj.Body, and
        /// writes each recognised part to destMsg. Every SetBodyContent call replaces the previous
        /// body, so the last matching part in the list decides the final body.
        /// </summary>
        private void WriteCalendarBody(MapiCalendar destMsg, dxlfiledataobject oDataobj)
        {
            try
            {
                // The extracted list replaces any Body already held by oDataobj.
                oDataobj.Body = objExchangeConverter.extractmessagebodies(oDataobj.dxldata,"body");

                List<messageBody> mblist = oDataobj.Body;

                // Any exception, such as invalid Base64 or a failed RTF decompression, ends the
                // loop, so the parts after it are not processed and the error is discarded.
                foreach (messageBody messagebody in mblist)
                {
                    // Parts whose messagetype is none of "1", "6" or "13" are ignored.
                    if (messagebody.messagetype == "1")
                    {
                        ExchangeConverter dcd = new ExchangeConverter();

                        // The decompressed RTF is converted to HTML and stored with the Html
                        // content type.
                        string rtfbody = dcd.Uncompress(messagebody.MessageBody);

                        if (!string.IsNullOrEmpty(rtfbody ))
                        {
                            rtfbody = rtfbody.Trim();

                            // With encoding "6" the RTF part only has its stored MessageBody
                            // cleared, and destMsg's body is left untouched. The HTML conversion
                            // runs only for other encodings.
                            if (messagebody.encoding == "6")
                            {
                                messagebody.MessageBody = "";
                            }
                            else
                            {
                                destMsg.SetBodyContent(convertrtftohtml(rtfbody), BodyContentType.Html);
                            }

                        }
                    }
                    else if (messagebody.messagetype == "6")
                    {
                        // Empty bodies are skipped. With encoding "6" the text is Base64-decoded
                        // as UTF-8 first; a missing or different encoding stores the text as it
                        // is.
                        if (!string.IsNullOrEmpty(messagebody.MessageBody))
                        {
                            if (!string.IsNullOrEmpty(messagebody.encoding))
                            {
                                if (messagebody.encoding == "6")
                                {
                                    destMsg.SetBodyContent(Base64Decode(messagebody.MessageBody), BodyContentType.PlainText);
                                }
                                else
                                {
                                    destMsg.SetBodyContent(messagebody.MessageBody, BodyContentType.PlainText);
                                }
                            }
                            else
                            {
                                destMsg.SetBodyContent(messagebody.MessageBody, BodyContentType.PlainText);
                            }
                        }
                    }
                    else if (messagebody.messagetype == "13")
                    {
                        // The converted text is written back into the part's MessageBody before it
                        // is set as the HTML body, so oDataobj.Body holds the converted form
                        // afterwards.
                        messagebody.MessageBody = ConvertBase64ToMIMEString(messagebody.MessageBody);
                        destMsg.SetBodyContent(messagebody.MessageBody, BodyContentType.Html);
                    }
                }
            }
            catch
            {
            }

        }
    }
}
