/*
 * Exports converted mail items from each item's dxldata. CreateMimeFile turns one item into a MIME
 * file with addresses, date, subject, attachments and an optional body. WriteMessageBody and
 * WriteTaskBody put the same kinds of body text onto MAPI messages and tasks. createPath and
 * createPathOrInbox walk or build a folder path in an Exchange mailbox through EWS, creating
 * missing folders under the message folder root. The button handlers open the export options,
 * Office 365 export and favourites dialogs modally, and the export work runs from each dialog's
 * FormClosed handler only when the dialog closed with OK. Field and body extraction go through the
 * shared objExchangeConverter, and mailbox access goes through objExchangeService.
 */
namespace DorneVo
{
    using System;
    using System.Windows.Forms;
    using Aspose.Email;
    using System.Text.RegularExpressions;
    using LumiSoft.Net.Mime;

    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Builds a MIME file at filePath from one item and returns filePath, or null if an
        /// exception reaches the outer catch. Each header group, each attachment and the body sit
        /// in their own try blocks. A failure there drops only that part, and the file is still
        /// written with the rest.
        /// </summary>
        private string CreateMimeFile(string filePath, dxlfiledataobject item, bool includeBody)
        {
            string _filename = "";
            try
            {
                string subject = this.objExchangeConverter.extractitemvalue(item.dxldata, "$Subject");
                this.objExchangeConverter.extractitemvalue(item.dxldata, "$Body");
                string to = this.objExchangeConverter.extractitemvalue(item.dxldata, "$sendto");
                // $productSpecificSendTo is read only when $sendto yields null or an empty string.
                if (string.IsNullOrEmpty(to))
                {
                    to = this.objExchangeConverter.extractitemvalue(item.dxldata, "$productSpecificSendTo");
                }
                string cc = this.objExchangeConverter.extractitemvalue(item.dxldata, "$copyto");
                string bcc = this.objExchangeConverter.extractitemvalue(item.dxldata, "$blindcopyto");
                string indate = this.objExchangeConverter.extractitemvalue(item.dxldata, "$SendDate");
                // The send date is preferred, and the received date is the fallback when the send
                // date is null or empty.
                if (string.IsNullOrEmpty(indate))
                {
                    indate = this.objExchangeConverter.extractitemvalue(item.dxldata, "$ReceivedDate");
                }
                string from = this.objExchangeConverter.extractitemvalue(item.dxldata, "$sender");
                // Headers are set directly on the single top-level MainEntity. Attachments and the
                // body are added later as its child entities.
                Mime mime = new Mime();
                MimeEntity me = mime.MainEntity;
                // To always gets a list, even with no recipients. From, Cc and Bcc get a list only
                // when their source string is non-empty.
                me.To = new AddressList();
                to.Trim();
                if (to != "")
                {
                    // An exception while parsing stops further To addresses from being added but
                    // keeps those already added. The other header groups are unaffected.
                    try
                    {
                        // Entries are separated by ';', and empty entries such as the one after a
                        // trailing ';' are skipped. Each entry is split again on ','. A piece with
                        // no comma is passed whole as the address. Otherwise the first part is the
                        // display name and the second part, with every backslash-quote pair
                        // removed, is the address; any further parts are ignored. For example
                        // X,\"y\" gives display X and address y.
                        string[] vto = System.Text.RegularExpressions.Regex.Split(to, ";");
                        foreach (string sto in vto)
                        {
                            if (sto != "")
                            {
                                string[] dis = System.Text.RegularExpressions.Regex.Split(sto, ",");
                                int dis_len = 0;
                                string str_display = "";
                                string str_add = "";
                                dis_len = dis.Length;
                                if (dis_len == 1)
                                {
                                    me.To.Add(new MailboxAddress(sto));
                                }
                                else
                                {
                                    if (dis_len > 1)
                                    {
                                        str_display = dis[0];
                                        str_add = dis[1];
                                        str_add = str_add.Replace(@"\""", "");
                                    }
                                    // When the display name equals the cleaned address, only the
                                    // single-argument constructor is used, so the same text is not
                                    // written twice. For example a,a gives one bare address a.
                                    if (str_display == str_add)
                                    {
                                        me.To.Add(new MailboxAddress(str_display));
                                    }
                                    else
                                    {
                                        me.To.Add(new MailboxAddress(str_display, str_add));
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // From uses the same ';' then ',' parsing as To. A failure part way through keeps
                // the senders already added.
                if (from != "")
                {
                    try
                    {
                        me.From = new AddressList();
                        from.Trim();
                        string[] vfrom = System.Text.RegularExpressions.Regex.Split(from, ";");
                        foreach (string sfrom in vfrom)
                        {
                            if (sfrom != "")
                            {
                                string[] dis = System.Text.RegularExpressions.Regex.Split(sfrom, ",");
                                int dis_len = 0;
                                dis_len = dis.Length;
                                if (dis_len == 1)
                                {
                                    me.From.Add(new MailboxAddress(sfrom));
                                    continue;
                                }
                                string str_display = "";
                                string str_add = "";
                                if (dis_len > 1)
                                {
                                    str_display = dis[0];
                                    str_add = dis[1];
                                    str_add = str_add.Replace(@"\""", "");
                                }
                                if (str_display == str_add)
                                {
                                    me.From.Add(new MailboxAddress(str_display));
                                }
                                else
                                {
                                    me.From.Add(new MailboxAddress(str_display, str_add));
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // Cc uses the same parsing rules as To and From, with its own try block, so a bad
                // Cc entry leaves the other headers intact.
                if (cc != "")
                {
                    try
                    {
                        me.Cc = new AddressList();
                        cc.Trim();
                        string[] vCc = System.Text.RegularExpressions.Regex.Split(cc, ";");
                        foreach (string sCc in vCc)
                        {
                            if (sCc != "")
                            {
                                string[] dis = System.Text.RegularExpressions.Regex.Split(sCc, ",");
                                int dis_len = 0;
                                dis_len = dis.Length;
                                if (dis_len == 1)
                                {
                                    me.Cc.Add(new MailboxAddress(sCc));
                                    continue;
                                }
                                string str_display = "";
                                string str_add = "";
                                if (dis_len > 1)
                                {
                                    str_display = dis[0];
                                    str_add = dis[1];
                                    str_add = str_add.Replace(@"\""", "");
                                }
                                if (str_display == str_add)
                                {
                                    me.Cc.Add(new MailboxAddress(str_display));
                                }
                                else
                                {
                                    me.Cc.Add(new MailboxAddress(str_display, str_add));
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // Bcc follows the same parsing rules and the same failure handling as Cc.
                if (bcc != "")
                {
                    try
                    {
                        me.Bcc = new AddressList();
                        bcc.Trim();
                        string[] vbcc = System.Text.RegularExpressions.Regex.Split(bcc, ";");
                        foreach (string sbcc in vbcc)
                        {
                            if (sbcc != "")
                            {
                                string[] dis = System.Text.RegularExpressions.Regex.Split(sbcc, ",");
                                int dis_len = 0;
                                dis_len = dis.Length;
                                if (dis_len == 1)
                                {
                                    me.Bcc.Add(new MailboxAddress(sbcc));
                                    continue;
                                }
                                string str_display = "";
                                string str_add = "";
                                if (dis_len > 1)
                                {
                                    str_display = dis[0];
                                    str_add = dis[1];
                                    str_add = str_add.Replace(@"\""", "");
                                }
                                if (str_display == str_add)
                                {
                                    me.Bcc.Add(new MailboxAddress(str_display));
                                }
                                else
                                {
                                    me.Bcc.Add(new MailboxAddress(str_display, str_add));
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // DateTime.Parse uses the current culture, so the accepted date formats depend on
                // the machine's settings. A value it rejects leaves the Date header unset and does
                // not fail the export.
                if ((indate != null) && (indate != ""))
                {
                    try
                    {
                        me.Date = DateTime.Parse(indate);
                    }
                    catch
                    {
                    }
                }
                // An empty subject is still set; only null is skipped.
                if (subject != null)
                {
                    me.Subject = subject;
                }
                try
                {
                    // With multipart/mixed, the attachments and the body are siblings under the
                    // main entity. Attachments are added first, so they come before the body part.
                    me.ContentType = MediaType_enum.Multipart_mixed;
                    int attachments_count = item.Attachments.Count;
                    for (int j = 0; j < attachments_count; j++)
                    {
                        // Attachment entries with a null filename are skipped entirely.
                        if (item.Attachments[j].filename != null)
                        {
                            string paramString = item.Attachments[j].filename;
                            // Backslashes become '/' first, then everything up to the last '/' or
                            // ':' is dropped. For example "C:\dir\a.txt" becomes "a.txt".
                            paramString = paramString.Replace(@"\", "/");
                            paramString = paramString.Substring(paramString.LastIndexOfAny(new char[] { System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.VolumeSeparatorChar }) + 1);
                            // AttachmentDirectoryPath is joined by plain concatenation, so it must
                            // end with a directory separator for the file to land inside that
                            // directory.
                            string local_attachment = this.AttachmentDirectoryPath + paramString;
                            try
                            {
                                // An attachment whose data is absent or cannot be written is
                                // skipped, so no earlier file with the same name is attached.
                                if (item.Attachments[j].filedata == null || !this.WriteFile(local_attachment, item.Attachments[j].filedata))
                                {
                                    continue;
                                }
                            }
                            catch (Exception)
                            {
                            }
                            try
                            {
                                // Only the bare file name goes into the disposition filename, so
                                // no local directory appears in the MIME output.
                                _filename = System.IO.Path.GetFileName(local_attachment);
                                MimeEntity attachment = me.ChildEntities.Add();
                                attachment.ContentType = MediaType_enum.Application_octet_stream;
                                attachment.ContentDisposition = ContentDisposition_enum.Attachment;
                                attachment.ContentTransferEncoding = ContentTransferEncoding_enum.Base64;
                                attachment.ContentDisposition_FileName = _filename;
                                // DataFromFile reads back the file just written. Each attachment's
                                // bytes therefore pass through disk on their way into the message.
                                attachment.DataFromFile(local_attachment);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    // With includeBody false, no body part is added, and the file holds only
                    // headers and attachments.
                    if (includeBody)
                    {
                        // item.Body is replaced by a fresh extraction of $Body, so the caller sees
                        // these bodies on the item after the call.
                        item.Body = this.objExchangeConverter.extractmessagebodies(item.dxldata, "$Body");
                        // One child part is added before the loop, and every matching body
                        // overwrites its type, encoding and text. The last body that sets it wins.
                        // If none does, the part stays empty.
                        MimeEntity child = me.ChildEntities.Add();
                        foreach (messageBody body in item.Body)
                        {
                            // For a type "1" body, the text is uncompressed with the RTF converter
                            // and converted to HTML by convertrtftohtml. With encoding "6" the
                            // body's text is cleared instead and the part is left unchanged. An
                            // uncompressed result that is empty sets nothing.
                            if (body.messagetype == "1")
                            {
                                RTFConverter.ExchangeConverter rtfConverter = new RTFConverter.ExchangeConverter();
                                string depack_body = rtfConverter.Uncompress(body.MessageBody);
                                if (!string.IsNullOrEmpty(depack_body))
                                {
                                    depack_body = depack_body.Trim();
                                    if (body.encoding == "6")
                                    {
                                        body.MessageBody = "";
                                    }
                                    else
                                    {
                                        child.ContentType = MediaType_enum.Text_html;
                                        child.ContentTransferEncoding = ContentTransferEncoding_enum.QuotedPrintable;
                                        child.ContentDisposition = ContentDisposition_enum.Inline;
                                        child.DataText = this.convertrtftohtml(depack_body);
                                    }
                                }
                            }
                            else if (body.messagetype == "6")
                            {
                                // A type "6" body becomes plain text. With encoding "6" the text
                                // first goes through Base64Decode. Any other or missing encoding
                                // uses it as is. An empty body sets nothing.
                                if (!string.IsNullOrEmpty(body.MessageBody))
                                {
                                    if (!string.IsNullOrEmpty(body.encoding))
                                    {
                                        if (body.encoding == "6")
                                        {
                                            child.ContentType = MediaType_enum.Text_plain;
                                            child.ContentTransferEncoding = ContentTransferEncoding_enum.QuotedPrintable;
                                            child.ContentDisposition = ContentDisposition_enum.Inline;
                                            child.DataText = this.Base64Decode(body.MessageBody);
                                        }
                                        else
                                        {
                                            child.ContentType = MediaType_enum.Text_plain;
                                            child.ContentTransferEncoding = ContentTransferEncoding_enum.QuotedPrintable;
                                            child.ContentDisposition = ContentDisposition_enum.Inline;
                                            child.DataText = body.MessageBody;
                                        }
                                    }
                                    else
                                    {
                                        child.ContentType = MediaType_enum.Text_plain;
                                        child.ContentTransferEncoding = ContentTransferEncoding_enum.QuotedPrintable;
                                        child.ContentDisposition = ContentDisposition_enum.Inline;
                                        child.DataText = body.MessageBody;
                                    }
                                }
                            }
                            else if (body.messagetype == "13")
                            {
                                // A type "13" body is converted by ConvertBase64ToMIMEString and
                                // set as plain text. The converted text also replaces MessageBody
                                // on the item.
                                body.MessageBody = this.ConvertBase64ToMIMEString(body.MessageBody);
                                child.ContentType = MediaType_enum.Text_plain;
                                child.ContentTransferEncoding = ContentTransferEncoding_enum.QuotedPrintable;
                                child.ContentDisposition = ContentDisposition_enum.Inline;
                                child.DataText = body.MessageBody;
                            }
                        }
                    }
                }
                catch
                {
                }
                // ToFile writes the whole message at once. An exception here, or in the field
                // reads before the header groups, reaches the outer catch and the method returns
                // null.
                mime.ToFile(filePath);
                return filePath;
            }
            catch
            {
            }
            // Null tells the callers that the file was not written.
            return null;
        }

        /// <summary>
        /// Shows the favourites dialog preloaded with the product details, all folder paths and the
        /// current favourites, and lets removeFavouritesForm_FormClosed act on the result. The
        /// handler delegate is created once and cached in removeFavouritesClosedHandler. Each call
        /// attaches it to a new dialog, so it runs once per dialog.
        /// </summary>
        private void BtnRemoveFavourites(object sender, EventArgs e)
        {
            FavouritesDialog favouritesForm = new FavouritesDialog();
            favouritesForm.StartPosition = FormStartPosition.CenterParent;
            favouritesForm.SetProductDetails(this.product);
            favouritesForm.SetFolderPaths(this.FolderPaths);
            favouritesForm.CheckFavourites(this.FavouriteFolderPaths);
            if (removeFavouritesClosedHandler == null)
            {
                removeFavouritesClosedHandler = new FormClosedEventHandler(this.removeFavouritesForm_FormClosed);
            }
            favouritesForm.FormClosed += removeFavouritesClosedHandler;
            // ShowDialog blocks until the dialog closes, and FormClosed fires before it returns.
            // The handler has therefore finished by the time Dispose is called.
            favouritesForm.ShowDialog();
            favouritesForm.Dispose();
        }

        /// <summary>
        /// Same setup as BtnRemoveFavourites, but closing the dialog is handled by
        /// selectFavouritesForm_FormClosed through the cached selectFavouritesClosedHandler.
        /// </summary>
        private void BtnSelectFavourites(object sender, EventArgs e)
        {
            FavouritesDialog favouritesForm = new FavouritesDialog();
            favouritesForm.StartPosition = FormStartPosition.CenterParent;
            favouritesForm.SetProductDetails(this.product);
            favouritesForm.SetFolderPaths(this.FolderPaths);
            favouritesForm.CheckFavourites(this.FavouriteFolderPaths);
            if (selectFavouritesClosedHandler == null)
            {
                selectFavouritesClosedHandler = new FormClosedEventHandler(this.selectFavouritesForm_FormClosed);
            }
            favouritesForm.FormClosed += selectFavouritesClosedHandler;
            favouritesForm.ShowDialog();
            favouritesForm.Dispose();
        }

        /// <summary>
        /// Counts the checked leaf nodes in the collection and all its descendants; a null
        /// collection gives 0. A node with children adds only its descendants' count, whatever its
        /// own check state, and an unchecked leaf adds nothing. For example, a checked leaf A plus
        /// a node B holding a checked leaf C and an unchecked leaf D gives 2.
        /// </summary>
        private int BuildSelectionTreeCount(TreeNodeCollection tnc)
        {
            int count = 0;
            if (tnc != null)
            {
                foreach (TreeNode tn in tnc)
                {
                    if ((tn.Nodes.Count == 0) && tn.Checked)
                    {
                        count++;
                    }
                    else if (tn.Nodes.Count > 0)
                    {
                        count += this.BuildSelectionTreeCount(tn.Nodes);
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Finds or creates the folder path wh_path in the mailbox, starting at the message folder
        /// root, and returns the last folder reached. It returns null when an exception escapes,
        /// for example when wh_path is null or the root cannot be bound. Segments are split on
        /// Path.DirectorySeparatorChar, and empty segments such as one from a leading separator are
        /// skipped.
        /// </summary>
        private Microsoft.Exchange.WebServices.Data.Folder createPath(string wh_path, string wh_class)
        {
            Microsoft.Exchange.WebServices.Data.Folder RootFolder;
            try
            {
                string[] vPath = wh_path.Split(new char[] { System.IO.Path.DirectorySeparatorChar });
                // wh_class is reduced to IPF.Inbox, IPF.SentItems, IPF.Drafts or IPF.Note, and any
                // class not listed falls back to IPF.Note. For example "IPF.Imap" becomes
                // "IPF.Inbox". Every folder created by this call gets the same reduced class, not
                // only the last one.
                if ((wh_class == "IPF.Imap") || (wh_class == "IPF.Note.Outlook.BulkMail"))
                {
                    wh_class = "IPF.Inbox";
                }
                else if ((wh_class == "IPF.Note.Sent-Mail.SMTP") || (wh_class == "Sent_Items"))
                {
                    wh_class = "IPF.SentItems";
                }
                else if ((wh_class == "IPF.Note.Drafts.SMTP") || (wh_class == "Drafts"))
                {
                    wh_class = "IPF.Drafts";
                }
                else if ((wh_class == "IPF.Note.Deleted.SMTP") || (wh_class == "IPF.Note.Outlook.TrackingStatus.MDNNotResponded"))
                {
                    wh_class = "IPF.Note";
                }
                else if ((wh_class == "IPF.Note.Inbox.SMTP") || (wh_class == "IPF.Inbox"))
                {
                    wh_class = "IPF.Inbox";
                }
                else
                {
                    wh_class = "IPF.Note";
                }
                // The walk starts at MsgFolderRoot, so the first segment is looked up among the
                // mailbox's top-level folders.
                RootFolder = Microsoft.Exchange.WebServices.Data.Folder.Bind(this.objExchangeService, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.MsgFolderRoot);
                foreach (string order in vPath)
                {
                    if (!string.IsNullOrEmpty(order) && (this.objExchangeService != null))
                    {
                        try
                        {
                            // Only the direct children of the current folder are listed, with a
                            // view of up to int.MaxValue items, so no paging is done. Names are
                            // compared with ordinal, case-sensitive equality. If several children
                            // match, the last one listed becomes the current folder.
                            Microsoft.Exchange.WebServices.Data.FindFoldersResults SubDir = this.objExchangeService.FindFolders(RootFolder.Id, new Microsoft.Exchange.WebServices.Data.FolderView(int.MaxValue));
                            bool isFolderExist = false;
                            foreach (Microsoft.Exchange.WebServices.Data.Folder sub_dir in SubDir)
                            {
                                if (sub_dir.DisplayName == order)
                                {
                                    isFolderExist = true;
                                    RootFolder = sub_dir;
                                }
                            }
                            // A missing segment is created under the current folder and then
                            // becomes the current folder, so the rest of the path is built beneath
                            // it. For example, with "Inbox\Projects" where only Inbox exists,
                            // Projects is created inside Inbox.
                            if (!isFolderExist)
                            {
                                if (wh_class == "")
                                {
                                    if (order == "Inbox")
                                    {
                                        wh_class = "IPF.Note";
                                    }
                                    else if (order == "Deleted Items")
                                    {
                                        wh_class = "IPF.Inbox";
                                    }
                                    else if (order == "Sent Items")
                                    {
                                        wh_class = "IPF.Inbox";
                                    }
                                    else if (order == "Drafts")
                                    {
                                        wh_class = "IPF.SentItems";
                                    }
                                    else if (order == "IPF.Note.Deleted.SMTP")
                                    {
                                        wh_class = "IPF.Note";
                                    }
                                    else if (order == "Journal")
                                    {
                                        wh_class = "IPF.Drafts";
                                    }
                                    else
                                    {
                                        wh_class = "IPF.Note";
                                    }
                                }
                                Microsoft.Exchange.WebServices.Data.Folder ChildFolder = new Microsoft.Exchange.WebServices.Data.Folder(this.objExchangeService);
                                ChildFolder.DisplayName = order;
                                ChildFolder.FolderClass = wh_class;
                                // Save creates the folder on the server under RootFolder. The new
                                // object then serves as the parent for the next segment.
                                ChildFolder.Save(RootFolder.Id);
                                RootFolder = ChildFolder;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one segment is shown, and the walk goes on from the
                            // same folder. Later segments are then looked up or created under the
                            // last folder actually reached.
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return null;
            }
            return RootFolder;
        }

        /// <summary>
        /// Returns whatever createPath returns, null included. Only an exception that escapes
        /// createPath shows its message and falls back to binding the Inbox.
        /// </summary>
        private Microsoft.Exchange.WebServices.Data.Folder createPathOrInbox(string wh_path, string wh_class)
        {
            try
            {
                return this.createPath(wh_path, wh_class);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return Microsoft.Exchange.WebServices.Data.Folder.Bind(this.objExchangeService, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Inbox);
            }
        }

        /// <summary>
        /// Opens the export options dialog, but only when the folder tree has nodes. The export
        /// runs inside the FormClosed handler, while ShowDialog is still on the stack and before
        /// frm is disposed.
        /// </summary>
        private void DXL_ExportPST(object sender, EventArgs e)
        {
            if (this.tvwFolders.Nodes.Count != 0)
            {
                // These two fields are set before the dialog is shown, so they hold these values
                // throughout the export started from the handler.
                this.DqF7Sp1DrQ = false;
                ExportOption frm = new ExportOption();
                frm.StartPosition = FormStartPosition.CenterParent;
                this.SXADM6p6R6 = "PST Exports";
                frm.pd = this.product;
                // The export runs after the options dialog is closed with OK.
                frm.FormClosed += (closedSender, closedArgs) =>
                {
                    // Any result other than OK, including closing the dialog from its title bar,
                    // ends here without exporting or showing a message.
                    if (frm.DialogResult != DialogResult.OK)
                    {
                        return;
                    }
                    try
                    {
                        // Update repaints the form so the area under the closed dialog is redrawn
                        // before the long export begins.
                        this.Update();
                        this.Cursor = Cursors.WaitCursor;
                        // Yes exports with the folder hierarchy through DXLSelectTreePSTMemory,
                        // and No exports through CheckExportWithoutStructure. Both receive the
                        // dialog object itself.
                        if (MessageBox.Show("Do you wish to preserve mailbox hierarchy structure ?", "Preserve Structure", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            this.DXLSelectTreePSTMemory(frm);
                        }
                        else
                        {
                            this.CheckExportWithoutStructure(frm);
                        }
                        this.Cursor = Cursors.Default;
                        MessageBox.Show("Process Completed");
                    }
                    catch (Exception ex)
                    {
                        // On failure the cursor is reset and the exception message is shown with
                        // the product title. The completion message is not shown.
                        this.Cursor = Cursors.Default;
                        MessageBox.Show(ex.Message, this.product.pd_title);
                    }
                };
                frm.ShowDialog();
                frm.Dispose();
            }
        }

        /// <summary>
        /// Sets the task's body from the item's $Body entries, using the same type and encoding
        /// rules as the body part in CreateMimeFile. Every matching entry calls SetBodyContent
        /// again, so the last one wins, and outbox.Body is replaced with the fresh extraction. Any
        /// exception is swallowed, and the task keeps whatever body was set before it.
        /// </summary>
        private void WriteTaskBody(Aspose.Email.Mapi.MapiTask task, dxlfiledataobject outbox)
        {
            try
            {
                outbox.Body = this.objExchangeConverter.extractmessagebodies(outbox.dxldata, "$Body");
                foreach (messageBody body in outbox.Body)
                {
                    // For a type "1" entry, the text is uncompressed and converted to HTML. With
                    // encoding "6" only the entry's text is cleared and the task is not touched.
                    // An empty uncompressed result sets nothing.
                    if (body.messagetype == "1")
                    {
                        RTFConverter.ExchangeConverter rtfConverter = new RTFConverter.ExchangeConverter();
                        string depack_body = rtfConverter.Uncompress(body.MessageBody);
                        if (!string.IsNullOrEmpty(depack_body))
                        {
                            depack_body = depack_body.Trim();
                            if (body.encoding == "6")
                            {
                                body.MessageBody = "";
                            }
                            else
                            {
                                task.SetBodyContent(this.convertrtftohtml(depack_body), Aspose.Email.Mapi.BodyContentType.Html);
                            }
                        }
                    }
                    else if (body.messagetype == "6")
                    {
                        // A type "6" entry becomes plain text, decoded through Base64Decode when
                        // its encoding is "6". An empty entry leaves the task body as it was.
                        if (!string.IsNullOrEmpty(body.MessageBody))
                        {
                            if (!string.IsNullOrEmpty(body.encoding))
                            {
                                if (body.encoding == "6")
                                {
                                    task.SetBodyContent(this.Base64Decode(body.MessageBody), Aspose.Email.Mapi.BodyContentType.PlainText);
                                }
                                else
                                {
                                    task.SetBodyContent(body.MessageBody, Aspose.Email.Mapi.BodyContentType.PlainText);
                                }
                            }
                            else
                            {
                                task.SetBodyContent(body.MessageBody, Aspose.Email.Mapi.BodyContentType.PlainText);
                            }
                        }
                    }
                    else if (body.messagetype == "13")
                    {
                        // A type "13" entry is converted by ConvertBase64ToMIMEString and set as
                        // HTML. The converted text also replaces MessageBody on the entry.
                        body.MessageBody = this.ConvertBase64ToMIMEString(body.MessageBody);
                        task.SetBodyContent(body.MessageBody, Aspose.Email.Mapi.BodyContentType.Html);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies the same body rules and the same last-entry-wins order as WriteTaskBody to a
        /// MAPI message. An exception leaves the message with whatever body was already set.
        /// </summary>
        private void WriteMessageBody(Aspose.Email.Mapi.MapiMessage newMessage, dxlfiledataobject outbox)
        {
            try
            {
                outbox.Body = this.objExchangeConverter.extractmessagebodies(outbox.dxldata, "$Body");
                foreach (messageBody body in outbox.Body)
                {
                    // For a type "1" entry, the uncompressed RTF goes through convertrtftohtml.
                    // Encoding "6" instead clears the entry's text and sets no body.
                    if (body.messagetype == "1")
                    {
                        RTFConverter.ExchangeConverter rtfConverter = new RTFConverter.ExchangeConverter();
                        string depack_body = rtfConverter.Uncompress(body.MessageBody);
                        if (!string.IsNullOrEmpty(depack_body))
                        {
                            depack_body = depack_body.Trim();
                            if (body.encoding == "6")
                            {
                                body.MessageBody = "";
                            }
                            else
                            {
                                newMessage.SetBodyContent(this.convertrtftohtml(depack_body), Aspose.Email.Mapi.BodyContentType.Html);
                            }
                        }
                    }
                    else if (body.messagetype == "6")
                    {
                        if (!string.IsNullOrEmpty(body.MessageBody))
                        {
                            if (!string.IsNullOrEmpty(body.encoding))
                            {
                                if (body.encoding == "6")
                                {
                                    newMessage.SetBodyContent(this.Base64Decode(body.MessageBody), Aspose.Email.Mapi.BodyContentType.PlainText);
                                }
                                else
                                {
                                    newMessage.SetBodyContent(body.MessageBody, Aspose.Email.Mapi.BodyContentType.PlainText);
                                }
                            }
                            else
                            {
                                newMessage.SetBodyContent(body.MessageBody, Aspose.Email.Mapi.BodyContentType.PlainText);
                            }
                        }
                    }
                    else if (body.messagetype == "13")
                    {
                        // For a type "13" entry, the converted text is written back onto the entry
                        // before it becomes the HTML body.
                        body.MessageBody = this.ConvertBase64ToMIMEString(body.MessageBody);
                        newMessage.SetBodyContent(body.MessageBody, Aspose.Email.Mapi.BodyContentType.Html);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts an Office 365 export only when the tree has a root and at least one checked leaf
        /// under it. With an empty tree it returns silently; with nothing checked it shows a
        /// message and returns.
        /// </summary>
        private void DXLSelectOffice365(object sender, EventArgs e)
        {
            if (this.tvwFolders.Nodes.Count == 0)
            {
                return;
            }
            else
            {
                this.DqF7Sp1DrQ = false;
                // Only the first root node's subtree is counted, so checked leaves under any other
                // root node do not let the export start.
                if (this.BuildSelectionTreeCount(this.tvwFolders.Nodes[0].Nodes) == 0)
                {
                    MessageBox.Show(@"Please check \Inbox. Select item to Export item/folder.", "Initial Error");
                    return;
                }
                else
                {
                    ExportToOffice365 exp = new ExportToOffice365();
                    exp.StartPosition = FormStartPosition.CenterParent;
                    this.SXADM6p6R6 = "PST Exports";
                    exp.server_type = "msx_server";
                    // As in DXL_ExportPST, the export runs from the FormClosed handler and only
                    // when the dialog closed with OK.
                    exp.FormClosed += (closedSender, closedArgs) =>
                    {
                        if (exp.DialogResult != DialogResult.OK)
                        {
                            return;
                        }
                        try
                        {
                            this.Update();
                            this.Cursor = Cursors.WaitCursor;
                            // Only Yes starts an export. No exports nothing and reports nothing.
                            if (MessageBox.Show("Do you wish to preserve mailbox hierarchy structure ?", "Preserve Structure", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                // DXLSelectTreeOffice365 receives the dialog object itself. An
                                // exception it throws is caught below and shown with the product
                                // title, and the completion message is skipped.
                                this.DXLSelectTreeOffice365(exp);
                            }
                            else
                            {
                                this.Cursor = Cursors.Default;
                                return;
                            }
                            this.Cursor = Cursors.Default;
                            MessageBox.Show("Process Completed");
                        }
                        catch (Exception ex)
                        {
                            this.Cursor = Cursors.Default;
                            MessageBox.Show(ex.Message, this.product.pd_title);
                        }
                    };
                    // Dispose runs after ShowDialog returns, by which time the FormClosed handler
                    // and any export it started have finished.
                    exp.ShowDialog();
                    exp.Dispose();
                }
            }
        }
    }
}
