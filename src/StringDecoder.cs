using System;

namespace DorneVo
{
    /// <summary>
    /// The strings that CleanMarkup asks for by number are hidden on purpose and are not part of
    /// this source, so none of them can be given back.
    /// </summary>
    public static class StringDecoder
    {
        public static string Decode(int id)
        {
            throw new NotSupportedException("String " + id + " is hidden and not part of this source.");
        }
    }
}
