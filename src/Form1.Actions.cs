using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using LumiSoft.Net.Mime;
using Microsoft.Exchange.WebServices.Data;
using aldavik;
using RTFConverter;

namespace DorneVo
{
    /// <summary>
    /// The window's state, the opening of a DXL file, the preview and the export flows that the
    /// buttons start.
    /// </summary>
    public partial class Form1 : Form
    {
        private PersonalStorage destPST;
        private string LocalDirectoryPath = "";
        private string UploadedFilePath = "";
        private ExchangeConverter objExchangeConverter = new ExchangeConverter();
        private clsProductDetails product;
        // Attachments are staged here before they are added to a MIME file.
        private string AttachmentDirectoryPath = Path.GetTempPath();
        private ExchangeService objExchangeService;
        private bool DqF7Sp1DrQ;
        private string SXADM6p6R6;
        // The folder paths of the open file, below its root node, in the file's order.
        private List<string> FolderPaths = new List<string>();
        // The favourite folder paths.
        private List<string> FavouriteFolderPaths = new List<string>();
        private FormClosedEventHandler removeFavouritesClosedHandler;
        private FormClosedEventHandler selectFavouritesClosedHandler;

        public Form1()
        {
            this.product = new clsProductDetails { pd_title = "DorneVo DXL Converter" };
            this.InitializeComponent();
            this.Text = this.product.pd_title;
        }

        private string ConvertBase64ToMIMEString(string base64String)
        {
            return ConvertStreamToString(Convert.FromBase64String(base64String));
        }

        private void openMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "DXL files (*.dxl)|*.dxl" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.LoadDxlFile(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// Fills the tree from a DXL file: one root node named after the file and a node per
        /// folder, whose Name is its path below the root and whose Tag holds its documents. A file
        /// that is not a DXL database leaves the tree as it was.
        /// </summary>
        private void LoadDxlFile(string fileName)
        {
            TreeNode root = new TreeNode(Path.GetFileNameWithoutExtension(fileName));
            List<string> folderPaths = new List<string>();
            try
            {
                XElement database = XElement.Load(fileName);
                if (database.Name != "database")
                {
                    throw new InvalidDataException(fileName + " is not a DXL database export.");
                }
                this.AddFolderNodes(root.Nodes, database, "", folderPaths);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, this.product.pd_title);
                return;
            }
            this.UploadedFilePath = root.Text;
            this.FolderPaths = folderPaths;
            this.lsvConvertedItems.Items.Clear();
            this.tvwFolders.Nodes.Clear();
            this.tvwFolders.Nodes.Add(root);
            root.ExpandAll();
        }

        private void AddFolderNodes(TreeNodeCollection nodes, XElement parent, string parentPath, List<string> folderPaths)
        {
            foreach (XElement folder in parent.Elements("folder"))
            {
                string name = (string)folder.Attribute("name");
                string path = parentPath == "" ? name : parentPath + Path.DirectorySeparatorChar + name;
                TreeNode node = nodes.Add(path, name);
                node.Tag = folder.Elements("document").Select(document => new dxlfiledataobject
                {
                    dxldata = document.ToString(SaveOptions.DisableFormatting),
                    Attachments = document.Descendants("file").Select(file => new dxlattachment
                    {
                        filename = (string)file.Attribute("name"),
                        filedata = Convert.FromBase64String((string)file.Element("filedata"))
                    }).ToList()
                }).ToList();
                folderPaths.Add(path);
                this.AddFolderNodes(node.Nodes, folder, path, folderPaths);
            }
        }

        private void tvwFolders_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.lsvConvertedItems.Items.Clear();
            if (e.Node.Tag is List<dxlfiledataobject> items)
            {
                foreach (dxlfiledataobject item in items)
                {
                    this.lsvConvertedItems.Items.Add(new ListViewItem(this.objExchangeConverter.extractitemvalue(item.dxldata, "$Subject")) { Tag = item });
                }
            }
        }

        private void lsvConvertedItems_Click(object sender, EventArgs e)
        {
            if (this.lsvConvertedItems.SelectedItems.Count != 0)
            {
                this.webBrowserRTF.DocumentText = this.PreviewHtml((dxlfiledataobject)this.lsvConvertedItems.SelectedItems[0].Tag);
            }
        }

        /// <summary>
        /// The document's body as the preview shows it; as in the exports, the last part wins.
        /// </summary>
        private string PreviewHtml(dxlfiledataobject item)
        {
            string html = "";
            foreach (messageBody body in this.objExchangeConverter.extractmessagebodies(item.dxldata, "$Body"))
            {
                if (body.messagetype == "1")
                {
                    html = this.convertrtftohtml(this.objExchangeConverter.Uncompress(body.MessageBody));
                }
                else if (body.messagetype == "13")
                {
                    html = this.ConvertBase64ToMIMEString(body.MessageBody);
                }
                else if (body.messagetype == "6")
                {
                    html = body.encoding == "6" ? this.Base64Decode(body.MessageBody) : body.MessageBody;
                }
            }
            return html;
        }

        /// <summary>
        /// The checked folder nodes below the root, in the file's order.
        /// </summary>
        private List<TreeNode> CheckedFolderNodes()
        {
            return this.FolderPaths.Select(path => this.tvwFolders.Nodes.Find(path, true)[0]).Where(node => node.Checked).ToList();
        }

        /// <summary>
        /// Writes the document as a MIME file in the temp folder and returns its path; throws when
        /// the file could not be written.
        /// </summary>
        private string WriteTempMimeFile(dxlfiledataobject item, bool includeBody)
        {
            string mimeFile = this.CreateMimeFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".eml"), item, includeBody);
            if (mimeFile == null)
            {
                throw new IOException("The MIME file of \"" + this.objExchangeConverter.extractitemvalue(item.dxldata, "$Subject") + "\" could not be written.");
            }
            return mimeFile;
        }

        private void DXLSelectTreePSTMemory(ExportOption frm)
        {
            this.ExportCheckedFoldersToPST(frm.DestinationFolder, true);
        }

        private void CheckExportWithoutStructure(ExportOption frm)
        {
            this.ExportCheckedFoldersToPST(frm.DestinationFolder, false);
        }

        /// <summary>
        /// Writes the checked folders' documents to a new PST file in the folder: each into its
        /// folder's path when the structure is kept, else into Inbox, Calendar or Tasks by kind.
        /// </summary>
        private void ExportCheckedFoldersToPST(string folder, bool preserveStructure)
        {
            this.LocalDirectoryPath = folder;
            this.CreateMainPST(this.getPSTPath(folder), this.UploadedFilePath);
            foreach (TreeNode node in this.CheckedFolderNodes())
            {
                FolderInfo destination = null;
                if (preserveStructure)
                {
                    this.initpstfolderStructurev2(node.Name, "");
                    destination = this.initFolder(node.Name);
                }
                foreach (dxlfiledataobject item in (List<dxlfiledataobject>)node.Tag)
                {
                    this.AddToPST(destination, item);
                }
            }
            this.CloseMainPST();
        }

        /// <summary>
        /// Adds one document by its Form item: an appointment, a task or else a mail. With no
        /// folder given, it goes to the predefined folder of its kind.
        /// </summary>
        private void AddToPST(FolderInfo folder, dxlfiledataobject item)
        {
            string form = this.objExchangeConverter.extractitemvalue(item.dxldata, "Form");
            string subject = this.objExchangeConverter.extractitemvalue(item.dxldata, "$Subject");
            if (form == "Appointment")
            {
                MapiCalendar calendar = new MapiCalendar { Subject = subject };
                this.WriteCalendarBody(calendar, item);
                (folder ?? this.initFolder("Calendar")).AddMapiMessageItem(calendar);
            }
            else if (form == "Task")
            {
                MapiTask task = new MapiTask { Subject = subject };
                this.WriteTaskBody(task, item);
                (folder ?? this.initFolder("Tasks")).AddMapiMessageItem(task);
            }
            else
            {
                string mimeFile = this.WriteTempMimeFile(item, false);
                MapiMessage message = new MapiMessage { Subject = subject };
                this.GetMessageHeader(Mime.Parse(mimeFile), message);
                File.Delete(mimeFile);
                this.WriteMessageBody(message, item);
                (folder ?? this.initFolder("Inbox")).AddMapiMessageItem(message);
            }
        }

        /// <summary>
        /// Saves the checked folders' documents, as MIME, into the same folders of the mailbox
        /// that the dialog names.
        /// </summary>
        private void DXLSelectTreeOffice365(ExportToOffice365 exp)
        {
            this.objExchangeService = new ExchangeService();
            this.objExchangeService.Url = new Uri(exp.ServerUrl);
            this.objExchangeService.Credentials = new WebCredentials(exp.UserName, exp.Password);
            foreach (TreeNode node in this.CheckedFolderNodes())
            {
                Folder folder = this.createPathOrInbox(node.Name, "");
                if (folder == null)
                {
                    continue;
                }
                foreach (dxlfiledataobject item in (List<dxlfiledataobject>)node.Tag)
                {
                    string mimeFile = this.WriteTempMimeFile(item, true);
                    EmailMessage message = new EmailMessage(this.objExchangeService);
                    message.MimeContent = new MimeContent("UTF-8", File.ReadAllBytes(mimeFile));
                    File.Delete(mimeFile);
                    message.Save(folder.Id);
                }
            }
        }

        /// <summary>
        /// Select Favourites closed: the checked paths become the favourites and are checked.
        /// </summary>
        private void selectFavouritesForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.FavouriteFolderPaths = ((FavouritesDialog)sender).CheckedPaths;
            this.CheckFolderNodes(this.FavouriteFolderPaths, true);
        }

        /// <summary>
        /// Remove Favourites closed: the checked paths stop being favourites and are unchecked.
        /// </summary>
        private void removeFavouritesForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            List<string> removed = ((FavouritesDialog)sender).CheckedPaths;
            this.FavouriteFolderPaths.RemoveAll(removed.Contains);
            this.CheckFolderNodes(removed, false);
        }

        private void CheckFolderNodes(List<string> paths, bool check)
        {
            foreach (string path in paths)
            {
                foreach (TreeNode node in this.tvwFolders.Nodes.Find(path, true))
                {
                    node.Checked = check;
                }
            }
        }
    }
}
