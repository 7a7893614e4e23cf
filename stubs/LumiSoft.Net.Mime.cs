// Stand-in for LumiSoft.Net's Mime API, which is not served here. It holds only the members that
// DorneVo calls, and hands the writing and parsing of MIME files on to MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace LumiSoft.Net.Mime
{
    public enum MediaType_enum
    {
        Text_plain,
        Text_html,
        Application_octet_stream,
        Multipart_mixed
    }

    public enum ContentDisposition_enum
    {
        Inline,
        Attachment
    }

    public enum ContentTransferEncoding_enum
    {
        QuotedPrintable,
        Base64
    }

    public abstract class Address
    {
    }

    public class MailboxAddress : Address
    {
        public MailboxAddress(string emailAddress) : this("", emailAddress)
        {
        }

        public MailboxAddress(string displayName, string emailAddress)
        {
            this.DisplayName = displayName;
            this.EmailAddress = emailAddress;
        }

        public string DisplayName { get; }
        public string EmailAddress { get; }
    }

    public class AddressList : List<Address>
    {
    }

    public class MimeEntityCollection : List<MimeEntity>
    {
        public MimeEntity Add()
        {
            MimeEntity entity = new MimeEntity();
            this.Add(entity);
            return entity;
        }
    }

    public class MimeEntity
    {
        public AddressList From { get; set; }
        public AddressList To { get; set; }
        public AddressList Cc { get; set; }
        public AddressList Bcc { get; set; }
        public DateTime Date { get; set; }
        public string Subject { get; set; }
        public MediaType_enum ContentType { get; set; }
        public ContentDisposition_enum ContentDisposition { get; set; }
        public ContentTransferEncoding_enum ContentTransferEncoding { get; set; }
        public string ContentDisposition_FileName { get; set; }
        public MimeEntityCollection ChildEntities { get; } = new MimeEntityCollection();
        public byte[] Data { get; set; } = new byte[0];

        public string DataText
        {
            get { return Encoding.UTF8.GetString(this.Data); }
            set { this.Data = Encoding.UTF8.GetBytes(value); }
        }

        public void DataFromFile(string fileName)
        {
            this.Data = File.ReadAllBytes(fileName);
        }

        internal IEnumerable<MimeEntity> SelfAndDescendants()
        {
            return new[] { this }.Concat(this.ChildEntities.SelectMany(child => child.SelfAndDescendants()));
        }

        internal MimeKit.MimeEntity ToMimeKit()
        {
            string[] type = this.ContentType.ToString().ToLowerInvariant().Split(new[] { '_' }, 2);
            type[1] = type[1].Replace('_', '-');
            if (this.ContentType == MediaType_enum.Multipart_mixed)
            {
                MimeKit.Multipart multipart = new MimeKit.Multipart(type[1]);
                foreach (MimeEntity child in this.ChildEntities)
                {
                    multipart.Add(child.ToMimeKit());
                }
                return multipart;
            }
            MimeKit.MimePart part = new MimeKit.MimePart(type[0], type[1])
            {
                Content = new MimeKit.MimeContent(new MemoryStream(this.Data)),
                ContentTransferEncoding = this.ContentTransferEncoding == ContentTransferEncoding_enum.Base64 ? MimeKit.ContentEncoding.Base64 : MimeKit.ContentEncoding.QuotedPrintable,
                ContentDisposition = new MimeKit.ContentDisposition(this.ContentDisposition == ContentDisposition_enum.Attachment ? MimeKit.ContentDisposition.Attachment : MimeKit.ContentDisposition.Inline)
            };
            part.ContentDisposition.FileName = this.ContentDisposition_FileName;
            if (type[0] == "text")
            {
                part.ContentType.Charset = "utf-8";
            }
            return part;
        }

        internal static MimeEntity FromMimeKit(MimeKit.MimeEntity source)
        {
            MediaType_enum contentType;
            Enum.TryParse(source.ContentType.MediaType + "_" + source.ContentType.MediaSubtype.Replace('-', '_'), true, out contentType);
            MimeEntity entity = new MimeEntity { ContentType = contentType };
            if (source is MimeKit.Multipart multipart)
            {
                entity.ChildEntities.AddRange(multipart.Select(FromMimeKit));
            }
            else if (source is MimeKit.MimePart part)
            {
                entity.ContentDisposition = part.IsAttachment ? ContentDisposition_enum.Attachment : ContentDisposition_enum.Inline;
                entity.ContentTransferEncoding = part.ContentTransferEncoding == MimeKit.ContentEncoding.Base64 ? ContentTransferEncoding_enum.Base64 : ContentTransferEncoding_enum.QuotedPrintable;
                entity.ContentDisposition_FileName = part.FileName;
                MemoryStream data = new MemoryStream();
                part.Content?.DecodeTo(data);
                entity.Data = data.ToArray();
            }
            return entity;
        }
    }

    public class Mime
    {
        public MimeEntity MainEntity { get; private set; } = new MimeEntity();

        /// <summary>
        /// The main entity and every entity below it, depth first.
        /// </summary>
        public MimeEntity[] MimeEntities
        {
            get { return this.MainEntity.SelfAndDescendants().ToArray(); }
        }

        public void ToFile(string fileName)
        {
            MimeEntity main = this.MainEntity;
            MimeKit.MimeMessage message = new MimeKit.MimeMessage();
            CopyAddresses(main.From, message.From);
            CopyAddresses(main.To, message.To);
            CopyAddresses(main.Cc, message.Cc);
            CopyAddresses(main.Bcc, message.Bcc);
            message.Headers.Remove(MimeKit.HeaderId.Date);
            if (main.Date != DateTime.MinValue)
            {
                message.Date = main.Date;
            }
            message.Subject = main.Subject ?? "";
            message.Body = main.ToMimeKit();
            message.WriteTo(fileName);
        }

        public static Mime Parse(string fileName)
        {
            MimeKit.MimeMessage message = MimeKit.MimeMessage.Load(fileName);
            MimeEntity main = message.Body == null ? new MimeEntity() : MimeEntity.FromMimeKit(message.Body);
            main.From = ReadAddresses(message.From);
            main.To = ReadAddresses(message.To);
            main.Cc = ReadAddresses(message.Cc);
            main.Bcc = ReadAddresses(message.Bcc);
            main.Subject = message.Subject;
            if (message.Headers.Contains(MimeKit.HeaderId.Date))
            {
                main.Date = message.Date.DateTime;
            }
            return new Mime { MainEntity = main };
        }

        private static void CopyAddresses(AddressList source, MimeKit.InternetAddressList destination)
        {
            if (source != null)
            {
                destination.AddRange(source.OfType<MailboxAddress>().Select(address => new MimeKit.MailboxAddress(address.DisplayName, address.EmailAddress)));
            }
        }

        private static AddressList ReadAddresses(MimeKit.InternetAddressList source)
        {
            if (source.Count == 0)
            {
                return null;
            }
            AddressList list = new AddressList();
            list.AddRange(source.Mailboxes.Select(address => new MailboxAddress(address.Name ?? "", address.Address)));
            return list;
        }
    }
}
