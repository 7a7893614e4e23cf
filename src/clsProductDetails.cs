namespace aldavik
{
    /// <summary>
    /// The product's details: its title names the main window and captions every message box.
    /// </summary>
    public class clsProductDetails
    {
        public string pd_title = "";
    }
}
