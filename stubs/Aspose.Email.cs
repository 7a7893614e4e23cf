// Stand-in for Aspose.Email's PST and MAPI classes, a paid library that is not served here; a
// real PST writer is out of reach. It holds only the members that DorneVo calls. The file it
// writes is XML of folders and items, not a real PST, and FromFile reads back only such a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion
    {
        Unicode
    }

    public enum StandardIpmFolder
    {
        Appointments,
        Contacts,
        Tasks,
        Inbox,
        Journals,
        Drafts,
        SentItems
    }

    public class PersonalStorage : IDisposable
    {
        private static readonly Dictionary<StandardIpmFolder, string> PredefinedClasses = new Dictionary<StandardIpmFolder, string>
        {
            { StandardIpmFolder.Appointments, "IPF.Appointment" },
            { StandardIpmFolder.Contacts, "IPF.Contact" },
            { StandardIpmFolder.Tasks, "IPF.Task" },
            { StandardIpmFolder.Inbox, "IPF.Note" },
            { StandardIpmFolder.Journals, "IPF.Journal" },
            { StandardIpmFolder.Drafts, "IPF.Note" },
            { StandardIpmFolder.SentItems, "IPF.Note" }
        };

        private readonly string fileName;
        private readonly XElement store;
        private readonly bool writable;

        private PersonalStorage(string fileName, XElement store, bool writable)
        {
            this.fileName = fileName;
            this.store = store;
            this.writable = writable;
        }

        public StoreInfo Store
        {
            get { return new StoreInfo(this.store); }
        }

        public FolderInfo RootFolder
        {
            get { return new FolderInfo(this.store); }
        }

        /// <summary>
        /// The version argument is ignored in this stub, unlike Aspose.Email, where it chooses the
        /// format of the PST file created.
        /// </summary>
        public static PersonalStorage Create(string fileName, FileFormatVersion version)
        {
            PersonalStorage pst = new PersonalStorage(fileName, new XElement("pst", new XAttribute("displayName", "")), true);
            pst.Save();
            return pst;
        }

        public static PersonalStorage FromFile(string fileName, bool writable)
        {
            XElement store = XElement.Load(fileName);
            if (store.Name != "pst")
            {
                throw new InvalidDataException(fileName + " is not a personal storage file.");
            }
            return new PersonalStorage(fileName, store, writable);
        }

        public FolderInfo CreatePredefinedFolder(string name, StandardIpmFolder folderType)
        {
            if (this.RootFolder.EnumerateFolders().Any(folder => folder.DisplayName == name))
            {
                throw new InvalidOperationException("The folder " + name + " already exists.");
            }
            return this.RootFolder.AddSubFolder(name, PredefinedClasses[folderType]);
        }

        public void Dispose()
        {
            if (this.writable)
            {
                this.Save();
            }
        }

        private void Save()
        {
            this.store.Save(this.fileName);
        }
    }

    public class StoreInfo
    {
        private readonly XElement store;

        internal StoreInfo(XElement store)
        {
            this.store = store;
        }

        public string DisplayName
        {
            get { return (string)this.store.Attribute("displayName"); }
        }

        public void ChangeDisplayName(string displayName)
        {
            this.store.SetAttributeValue("displayName", displayName);
        }
    }

    public class FolderInfo
    {
        private readonly XElement folder;

        internal FolderInfo(XElement folder)
        {
            this.folder = folder;
        }

        public string DisplayName
        {
            get { return (string)this.folder.Attribute("name") ?? ""; }
        }

        public IEnumerable<FolderInfo> EnumerateFolders()
        {
            return this.folder.Elements("folder").Select(child => new FolderInfo(child)).ToList();
        }

        public FolderInfo AddSubFolder(string name)
        {
            return this.AddSubFolder(name, "IPF.Note");
        }

        public FolderInfo AddSubFolder(string name, string containerClass)
        {
            XElement child = new XElement("folder", new XAttribute("name", name), new XAttribute("class", containerClass));
            this.folder.Add(child);
            return new FolderInfo(child);
        }

        public string RetrieveFullPath()
        {
            return string.Concat(this.folder.AncestorsAndSelf("folder").Reverse().Select(folder => "\\" + (string)folder.Attribute("name")));
        }

        public void AddMapiMessageItem(MapiMessageItemBase item)
        {
            this.folder.Add(item.ToXml());
        }

        public List<MapiMessageItemBase> GetContents()
        {
            return this.folder.Elements().Where(element => element.Name != "folder").Select(MapiMessageItemBase.FromXml).ToList();
        }
    }
}

namespace Aspose.Email.Mapi
{
    public enum BodyContentType
    {
        PlainText,
        Html
    }

    public enum MapiRecipientType
    {
        MAPI_TO,
        MAPI_CC,
        MAPI_BCC
    }

    /// <summary>
    /// What a message, an appointment and a task share: a subject and a body of one content type.
    /// </summary>
    public abstract class MapiMessageItemBase
    {
        public string Subject { get; set; } = "";
        public string Body { get; private set; } = "";
        public BodyContentType BodyType { get; private set; }

        public void SetBodyContent(string content, BodyContentType contentType)
        {
            this.Body = content;
            this.BodyType = contentType;
        }

        internal virtual XElement ToXml()
        {
            return new XElement(this.GetType().Name, new XAttribute("subject", this.Subject), new XAttribute("bodyType", this.BodyType), new XElement("body", this.Body));
        }

        protected virtual void ReadXml(XElement element)
        {
        }

        internal static MapiMessageItemBase FromXml(XElement element)
        {
            MapiMessageItemBase item;
            if (element.Name == "MapiCalendar")
            {
                item = new MapiCalendar();
            }
            else if (element.Name == "MapiTask")
            {
                item = new MapiTask();
            }
            else
            {
                item = new MapiMessage();
            }
            item.Subject = (string)element.Attribute("subject");
            item.SetBodyContent((string)element.Element("body"), (BodyContentType)Enum.Parse(typeof(BodyContentType), (string)element.Attribute("bodyType")));
            item.ReadXml(element);
            return item;
        }
    }

    public class MapiCalendar : MapiMessageItemBase
    {
    }

    public class MapiTask : MapiMessageItemBase
    {
    }

    public class MapiMessage : MapiMessageItemBase
    {
        public string SenderName { get; set; } = "";
        public string SenderEmailAddress { get; set; } = "";
        public DateTime DeliveryTime { get; set; }
        public DateTime ClientSubmitTime { get; set; }
        public MapiRecipientCollection Recipients { get; } = new MapiRecipientCollection();

        internal override XElement ToXml()
        {
            XElement element = base.ToXml();
            element.Add(new XAttribute("senderName", this.SenderName), new XAttribute("senderEmailAddress", this.SenderEmailAddress),
                new XAttribute("deliveryTime", this.DeliveryTime), new XAttribute("clientSubmitTime", this.ClientSubmitTime));
            element.Add(this.Recipients.Select(recipient => new XElement("recipient", new XAttribute("type", recipient.RecipientType),
                new XAttribute("emailAddress", recipient.EmailAddress ?? ""), new XAttribute("displayName", recipient.DisplayName ?? ""))));
            return element;
        }

        protected override void ReadXml(XElement element)
        {
            this.SenderName = (string)element.Attribute("senderName");
            this.SenderEmailAddress = (string)element.Attribute("senderEmailAddress");
            this.DeliveryTime = (DateTime)element.Attribute("deliveryTime");
            this.ClientSubmitTime = (DateTime)element.Attribute("clientSubmitTime");
            foreach (XElement recipient in element.Elements("recipient"))
            {
                this.Recipients.Add((string)recipient.Attribute("emailAddress"), (string)recipient.Attribute("displayName"),
                    (MapiRecipientType)Enum.Parse(typeof(MapiRecipientType), (string)recipient.Attribute("type")));
            }
        }
    }

    public class MapiRecipient
    {
        public string EmailAddress { get; set; }
        public string DisplayName { get; set; }
        public MapiRecipientType RecipientType { get; set; }
    }

    public class MapiRecipientCollection : List<MapiRecipient>
    {
        public void Add(string emailAddress, string displayName, MapiRecipientType recipientType)
        {
            this.Add(new MapiRecipient { EmailAddress = emailAddress, DisplayName = displayName, RecipientType = recipientType });
        }
    }
}
