/*
 * Turns RTF text into HTML by handing it to RtfPipe.
 */
namespace MarkupConverter
{
    public class MarkupConverter1
    {
        public string ConvertRtfToHtml(string rtfText)
        {
            return RtfPipe.Rtf.ToHtml(rtfText);
        }
    }
}
