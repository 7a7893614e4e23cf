#region

using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Security.Principal;

using Microsoft.Exchange.WebServices.Data;
using MarkupConverter;
using Aspose;
using Aspose.Email;
using System.Linq;
using System.Management;

#endregion

namespace DorneVo
{
    /// <summary>
    ///     Main form of the converter.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        ///     Cleans markup from the given text.
        /// </summary>
        /// <param name="text">The text to clean.</param>
        /// <returns>System.String.</returns>
        private string CleanMarkup(string text)
        {
            // Every pattern and replacement comes from StringDecoder.Decode by number, so the
            // steps below can only be told apart by their order and flags. Each step works on the
            // output of the one before.
            text = text.Replace(StringDecoder.Decode(15372), "");
            text = text.Replace(StringDecoder.Decode(15386), "");
            // The string removed at the end of the method is first used here as a search key, so
            // this replacement runs before that later removal.
            text = text.Replace(StringDecoder.Decode(15402), StringDecoder.Decode(15418));
            // Singleline lets "." match newlines, so one pattern can span several lines;
            // IgnoreCase makes matching independent of letter case.
            text = Regex.Replace(text, StringDecoder.Decode(15436), StringDecoder.Decode(15466), RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, StringDecoder.Decode(15474), StringDecoder.Decode(15498), RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Uses the same replacement as the first regex step but a different pattern.
            text = Regex.Replace(text, StringDecoder.Decode(15508), StringDecoder.Decode(15466), RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, StringDecoder.Decode(15534), StringDecoder.Decode(15562), RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, StringDecoder.Decode(15574), "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, StringDecoder.Decode(15642), "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, StringDecoder.Decode(15692), "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Removes what remains of the string replaced before the regex steps, after they have run.
            text = text.Replace(StringDecoder.Decode(15402), "");
            text = Regex.Replace(text, StringDecoder.Decode(20890), "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Trim comes last so that whitespace left behind by the removals does not stay at the
            // ends.
            text = text.Trim();
            return text;
        }
    }
}
