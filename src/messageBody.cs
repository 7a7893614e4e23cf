namespace DorneVo
{
    /// <summary>
    /// One part of a document's body item. The type and encoding codes are kept as they stand in
    /// the DXL data: type 1 is compressed RTF, 6 is text and 13 is base64 HTML; encoding 6 is
    /// base64.
    /// </summary>
    public class messageBody
    {
        public string messagetype = "";
        public string encoding = "";
        public string MessageBody = "";
    }
}
