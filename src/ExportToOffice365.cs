/*
 * A fixed-size dialog that collects a server URL, a user name and a password in three text boxes,
 * each exposed through a property that reads and writes its box directly. AddField puts a label
 * and a box on one row at the given top, so the calls at 12, 40 and 68 stack the rows 28 pixels
 * apart. The password box shows the system password character, while the Password property still
 * gives back the typed text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DorneVo
{
    /// <summary>
    /// Asks for the Exchange / Office 365 server and the mailbox's user and password.
    /// </summary>
    public class ExportToOffice365 : Form
    {
        public string server_type;
        private readonly TextBox txtServerUrl;
        private readonly TextBox txtUserName;
        private readonly TextBox txtPassword;

        public ExportToOffice365()
        {
            this.txtServerUrl = this.AddField("Server URL:", 12);
            this.txtUserName = this.AddField("User:", 40);
            this.txtPassword = this.AddField("Password:", 68);
            this.txtPassword.UseSystemPasswordChar = true;
            Button btnOK = new Button { Text = "OK", Location = new Point(337, 100), DialogResult = DialogResult.OK };
            this.Controls.Add(btnOK);
            this.AcceptButton = btnOK;
            this.Text = "Export to Office 365";
            this.ClientSize = new Size(424, 136);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
        }

        public string ServerUrl
        {
            get { return this.txtServerUrl.Text; }
            set { this.txtServerUrl.Text = value; }
        }

        public string UserName
        {
            get { return this.txtUserName.Text; }
            set { this.txtUserName.Text = value; }
        }

        public string Password
        {
            get { return this.txtPassword.Text; }
            set { this.txtPassword.Text = value; }
        }

        private TextBox AddField(string label, int top)
        {
            // Boxes start at x = 100 so the labels at x = 12 fit to their left; each label sits 3
            // pixels lower to line up with its box's text.
            TextBox box = new TextBox { Location = new Point(100, top), Width = 312 };
            this.Controls.Add(new Label { Text = label, Location = new Point(12, top + 3), AutoSize = true });
            this.Controls.Add(box);
            return box;
        }
    }
}
