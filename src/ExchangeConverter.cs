/*
 * Reads named items from one DXL document's XML and turns base64 compressed-RTF body streams back
 * into text. Both item readers parse the whole document again on each call through FindItem and
 * use the first item element whose name matches, so later items of the same name are not seen.
 * Uncompress works apart from the XML: it either copies a stored body out as is or runs the
 * dictionary decompression.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DorneVo;

namespace RTFConverter
{
    /// <summary>
    /// Reads the items of one DXL document and unpacks compressed RTF bodies.
    /// </summary>
    public class ExchangeConverter
    {
        // The dictionary's first 207 bytes, as the compressed RTF format (MS-OXRTFCP) preloads them.
        private const string PreloadedDictionary =
            @"{\rtf1\ansi\mac\deff0\deftab720{\fonttbl;}{\f0\fnil \froman \fswiss \fmodern \fscript \fdecor MS Sans SerifSymbolArialTimes New RomanCourier{\colortbl\red0\green0\blue0" +
            "\r\n" + @"\par \pard\plain\f0\fs20\b\i\u\tab\tx";

        private const uint CompressedMagic = 0x75465A4C;
        private const uint UncompressedMagic = 0x414C454D;

        /// <summary>
        /// Code page 28591 maps each byte to the char of equal value, so output bytes come through
        /// one to one.
        /// </summary>
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        /// <summary>
        /// The text of the item with exactly this name; several values are joined with ";", and an
        /// absent item gives "".
        /// </summary>
        public string extractitemvalue(string dxldata, string name)
        {
            XElement item = FindItem(dxldata, name);
            if (item == null)
            {
                return "";
            }
            if (!item.HasElements)
            {
                return item.Value;
            }
            // Leaf elements are joined in document order: an item whose list holds the texts a and
            // b gives "a;b".
            return string.Join(";", item.Descendants().Where(e => !e.HasElements).Select(e => e.Value));
        }

        /// <summary>
        /// One messageBody per part of the item, with the type and encoding codes as they stand.
        /// </summary>
        public List<messageBody> extractmessagebodies(string dxldata, string name)
        {
            XElement item = FindItem(dxldata, name);
            if (item == null)
            {
                return new List<messageBody>();
            }
            // Only direct children become parts; a missing type or encoding attribute gives ""
            // rather than null.
            return item.Elements().Select(part => new messageBody
            {
                messagetype = (string)part.Attribute("type") ?? "",
                encoding = (string)part.Attribute("encoding") ?? "",
                MessageBody = part.Value
            }).ToList();
        }

        private static XElement FindItem(string dxldata, string name)
        {
            // Matching on LocalName finds item elements in whatever XML namespace the document
            // uses.
            return XElement.Parse(dxldata).Descendants()
                .FirstOrDefault(e => e.Name.LocalName == "item" && (string)e.Attribute("name") == name);
        }

        /// <summary>
        /// Turns a base64 compressed-RTF stream back into RTF text.
        /// </summary>
        public string Uncompress(string base64data)
        {
            byte[] data = Convert.FromBase64String(base64data);
            // The size at offset 0 counts the bytes after that field, so the stream ends at 4 +
            // compressedSize.
            int compressedSize = BitConverter.ToInt32(data, 0);
            int rawSize = BitConverter.ToInt32(data, 4);
            uint magic = BitConverter.ToUInt32(data, 8);
            if (magic == UncompressedMagic)
            {
                return Latin1.GetString(data, 16, Math.Min(rawSize, data.Length - 16));
            }
            if (magic != CompressedMagic)
            {
                throw new InvalidDataException("Not a compressed RTF stream.");
            }

            byte[] dictionary = new byte[4096];
            // GetBytes returns the count of bytes written, so filling the 4096-byte ring goes on
            // right after the preloaded text.
            int writePosition = Encoding.ASCII.GetBytes(PreloadedDictionary, 0, PreloadedDictionary.Length, dictionary, 0);
            MemoryStream output = new MemoryStream(rawSize);
            int end = Math.Min(data.Length, 4 + compressedSize);
            int position = 16;
            while (position < end)
            {
                int control = data[position++];
                // Each control byte covers up to eight tokens, lowest bit first: a clear bit is
                // one literal byte, a set bit a two-byte reference.
                for (int bit = 0; bit < 8 && position < end; bit++)
                {
                    if ((control & (1 << bit)) == 0)
                    {
                        output.WriteByte(data[position]);
                        dictionary[writePosition] = data[position++];
                        writePosition = (writePosition + 1) % 4096;
                        continue;
                    }
                    // Big-endian: the top 12 bits are a ring offset and the low 4 bits the length
                    // minus 2, so bytes 0x0C 0x35 give offset 0xC3 = 195 and length 5 + 2 = 7.
                    int reference = (data[position] << 8) | data[position + 1];
                    position += 2;
                    int offset = reference >> 4;
                    // A reference to the current write position marks the end of the data.
                    if (offset == writePosition)
                    {
                        return Latin1.GetString(output.ToArray());
                    }
                    // Copying one byte at a time through the ring lets a reference overlap bytes
                    // it has just written, so a short pattern repeats.
                    for (int i = 0; i < (reference & 0xF) + 2; i++)
                    {
                        byte b = dictionary[(offset + i) % 4096];
                        output.WriteByte(b);
                        dictionary[writePosition] = b;
                        writePosition = (writePosition + 1) % 4096;
                    }
                }
            }
            return Latin1.GetString(output.ToArray());
        }
    }
}
