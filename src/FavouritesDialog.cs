/*
 * A dialog that lists folder paths in a check list: the caller fills it with SetFolderPaths, may
 * tick some with CheckFavourites, and reads CheckedPaths once it closes. CheckOnClick lets one
 * click toggle a box.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using aldavik;

namespace DorneVo
{
    /// <summary>
    /// Lists the open file's folder paths with a check box each; the checked ones are the answer.
    /// </summary>
    public class FavouritesDialog : Form
    {
        private readonly CheckedListBox lstFolders = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public FavouritesDialog()
        {
            Button btnOK = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            this.Controls.Add(this.lstFolders);
            this.Controls.Add(btnOK);
            this.AcceptButton = btnOK;
            this.ClientSize = new System.Drawing.Size(360, 300);
        }

        public List<string> CheckedPaths
        {
            get { return this.lstFolders.CheckedItems.Cast<string>().ToList(); }
        }

        public void SetProductDetails(clsProductDetails pd)
        {
            this.Text = pd.pd_title;
        }

        public void SetFolderPaths(List<string> folderPaths)
        {
            this.lstFolders.Items.Clear();
            // The items are the path strings themselves, which is what lets CheckedPaths cast them
            // back to string.
            this.lstFolders.Items.AddRange(folderPaths.ToArray());
        }

        public void CheckFavourites(List<string> favourites)
        {
            for (int i = 0; i < this.lstFolders.Items.Count; i++)
            {
                // Every item is set, so an item not among the favourites ends up unchecked;
                // matching is by exact string equality.
                this.lstFolders.SetItemChecked(i, favourites.Contains((string)this.lstFolders.Items[i]));
            }
        }
    }
}
