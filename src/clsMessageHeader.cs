namespace aldavik
{
    /// <summary>
    /// Header fields of a message. Its one user, GetMessageHeaderWithoutFullHeader, reads none.
    /// </summary>
    public class clsMessageHeader
    {
    }
}
