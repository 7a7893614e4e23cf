/*
 * A fixed-size dialog with one text box for a destination folder; shown with ShowDialog, it closes
 * with OK from the button or from Enter through AcceptButton. The caller must set pd before the
 * form is shown, because OnLoad takes the window title from it.
 */
using System.Drawing;
using System.Windows.Forms;
using aldavik;

namespace DorneVo
{
    /// <summary>
    /// Asks for the folder that the PST file is written to.
    /// </summary>
    public class ExportOption : Form
    {
        public clsProductDetails pd;
        private readonly TextBox txtDestination = new TextBox { Location = new Point(12, 32), Width = 360 };

        public ExportOption()
        {
            Button btnOK = new Button { Text = "OK", Location = new Point(297, 64), DialogResult = DialogResult.OK };
            this.Controls.Add(new Label { Text = "Destination folder:", Location = new Point(12, 12), AutoSize = true });
            this.Controls.Add(this.txtDestination);
            this.Controls.Add(btnOK);
            this.AcceptButton = btnOK;
            this.ClientSize = new Size(384, 100);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
        }

        /// <summary>
        /// Reads and writes the text box directly, so a value set before showing becomes the box's
        /// initial text.
        /// </summary>
        public string DestinationFolder
        {
            get { return this.txtDestination.Text; }
            set { this.txtDestination.Text = value; }
        }

        protected override void OnLoad(System.EventArgs e)
        {
            this.Text = this.pd.pd_title;
            base.OnLoad(e);
        }
    }
}
