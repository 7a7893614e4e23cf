using System.Collections.Generic;

namespace DorneVo
{
    /// <summary>
    /// One document of a DXL file: its XML, the body parts read from it and its attached files.
    /// </summary>
    public class dxlfiledataobject
    {
        public string dxldata = "";
        public List<messageBody> Body = new List<messageBody>();
        public List<dxlattachment> Attachments = new List<dxlattachment>();
    }

    /// <summary>
    /// A file attached to a DXL document, with its data already decoded from base64.
    /// </summary>
    public class dxlattachment
    {
        public string filename;
        public byte[] filedata;
    }
}
