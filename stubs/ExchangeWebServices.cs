// Stand-in for the EWS Managed API and the Exchange / Office 365 server behind it, neither of
// which can be had here. It holds only the members that DorneVo calls, and keeps the mailbox in
// the local folder that ExchangeService.Url names as a file: URL (any other URL throws): folders
// are directories, a folder's class is in its ".folderclass" file and messages are .eml files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    public enum WellKnownFolderName
    {
        MsgFolderRoot,
        Inbox
    }

    public class ExchangeService
    {
        public Uri Url { get; set; }
        public WebCredentials Credentials { get; set; }

        internal string MailboxPath
        {
            get
            {
                if (this.Url == null || !this.Url.IsFile)
                {
                    throw new NotSupportedException("Only a mailbox in a local folder, named by a file: URL, can be reached.");
                }
                Directory.CreateDirectory(this.Url.LocalPath);
                return this.Url.LocalPath;
            }
        }

        public FindFoldersResults FindFolders(FolderId parentFolderId, FolderView view)
        {
            FindFoldersResults results = new FindFoldersResults();
            results.AddRange(Directory.GetDirectories(parentFolderId.UniqueId).OrderBy(path => path, StringComparer.Ordinal)
                .Take(view.PageSize).Select(path => Folder.Open(this, path)));
            return results;
        }
    }

    public class WebCredentials
    {
        /// <summary>
        /// The username and password are dropped in this stub, unlike the EWS WebCredentials, which
        /// keeps them to sign in to the server.
        /// </summary>
        public WebCredentials(string username, string password)
        {
        }
    }

    public class FolderId
    {
        public FolderId(string uniqueId)
        {
            this.UniqueId = uniqueId;
        }

        public string UniqueId { get; }
    }

    public class FolderView
    {
        public FolderView(int pageSize)
        {
            this.PageSize = pageSize;
        }

        public int PageSize { get; }
    }

    public class FindFoldersResults : List<Folder>
    {
    }

    public class Folder
    {
        private const string ClassFile = ".folderclass";

        public Folder(ExchangeService service)
        {
        }

        public string DisplayName { get; set; }
        public string FolderClass { get; set; }
        public FolderId Id { get; private set; }

        /// <summary>
        /// If a sibling folder already has this name, this stub reuses that directory and rewrites
        /// its class file, while EWS fails with a folder-exists error.
        /// </summary>
        public void Save(FolderId parentFolderId)
        {
            string path = Path.Combine(parentFolderId.UniqueId, this.DisplayName);
            Directory.CreateDirectory(path);
            File.WriteAllText(Path.Combine(path, ClassFile), this.FolderClass ?? "");
            this.Id = new FolderId(path);
        }

        /// <summary>
        /// The mailbox's root, or its Inbox, which is made when it is not there yet.
        /// </summary>
        public static Folder Bind(ExchangeService service, WellKnownFolderName name)
        {
            string path = service.MailboxPath;
            if (name == WellKnownFolderName.Inbox)
            {
                if (!Directory.Exists(Path.Combine(path, "Inbox")))
                {
                    new Folder(service) { DisplayName = "Inbox", FolderClass = "IPF.Note" }.Save(new FolderId(path));
                }
                path = Path.Combine(path, "Inbox");
            }
            return Open(service, path);
        }

        internal static Folder Open(ExchangeService service, string path)
        {
            string classFile = Path.Combine(path, ClassFile);
            return new Folder(service)
            {
                DisplayName = Path.GetFileName(path),
                FolderClass = File.Exists(classFile) ? File.ReadAllText(classFile) : "",
                Id = new FolderId(path)
            };
        }
    }

    public class MimeContent
    {
        /// <summary>
        /// The character set is ignored in this stub, whereas EWS keeps it as
        /// MimeContent.CharacterSet.
        /// </summary>
        public MimeContent(string characterSet, byte[] content)
        {
            this.Content = content;
        }

        public byte[] Content { get; }
    }

    public class EmailMessage
    {
        public EmailMessage(ExchangeService service)
        {
        }

        public MimeContent MimeContent { get; set; }

        public void Save(FolderId parentFolderId)
        {
            int number = Directory.GetFiles(parentFolderId.UniqueId, "*.eml").Length + 1;
            File.WriteAllBytes(Path.Combine(parentFolderId.UniqueId, number + ".eml"), this.MimeContent.Content);
        }
    }
}
