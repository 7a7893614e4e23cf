namespace DorneVo
{
    partial class Form1
    {
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
        private System.Windows.Forms.FlowLayoutPanel buttonPanel;
        private System.Windows.Forms.Button btnExportPST;
        private System.Windows.Forms.Button btnExportOffice365;
        private System.Windows.Forms.Button btnSelectFavourites;
        private System.Windows.Forms.Button btnRemoveFavourites;
        private System.Windows.Forms.Button btnPreview;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.TreeView tvwFolders;
        private System.Windows.Forms.ListView lsvConvertedItems;
        private System.Windows.Forms.ColumnHeader subjectColumn;
        private System.Windows.Forms.WebBrowser webBrowserRTF;

        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.buttonPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.btnExportPST = new System.Windows.Forms.Button();
            this.btnExportOffice365 = new System.Windows.Forms.Button();
            this.btnSelectFavourites = new System.Windows.Forms.Button();
            this.btnRemoveFavourites = new System.Windows.Forms.Button();
            this.btnPreview = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.tvwFolders = new System.Windows.Forms.TreeView();
            this.lsvConvertedItems = new System.Windows.Forms.ListView();
            this.subjectColumn = new System.Windows.Forms.ColumnHeader();
            this.webBrowserRTF = new System.Windows.Forms.WebBrowser();
            this.menuStrip1.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.fileMenuItem });
            this.fileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.openMenuItem, this.exitMenuItem });
            this.fileMenuItem.Text = "&File";
            this.openMenuItem.Text = "&Open...";
            this.openMenuItem.Click += new System.EventHandler(this.openMenuItem_Click);
            this.exitMenuItem.Text = "E&xit";
            this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
            // 
            // buttonPanel
            // 
            this.buttonPanel.AutoSize = true;
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonPanel.Controls.AddRange(new System.Windows.Forms.Control[] { this.btnExportPST, this.btnExportOffice365, this.btnSelectFavourites, this.btnRemoveFavourites, this.btnPreview, this.btnExit });
            this.btnExportPST.AutoSize = true;
            this.btnExportPST.Text = "Export to PST";
            this.btnExportPST.Click += new System.EventHandler(this.DXL_ExportPST);
            this.btnExportOffice365.AutoSize = true;
            this.btnExportOffice365.Text = "Export to Office 365";
            this.btnExportOffice365.Click += new System.EventHandler(this.DXLSelectOffice365);
            this.btnSelectFavourites.AutoSize = true;
            this.btnSelectFavourites.Text = "Select Favourites";
            this.btnSelectFavourites.Click += new System.EventHandler(this.BtnSelectFavourites);
            this.btnRemoveFavourites.AutoSize = true;
            this.btnRemoveFavourites.Text = "Remove Favourites";
            this.btnRemoveFavourites.Click += new System.EventHandler(this.BtnRemoveFavourites);
            this.btnPreview.AutoSize = true;
            this.btnPreview.Text = "Preview";
            this.btnPreview.Click += new System.EventHandler(this.btnPreview_Click);
            this.btnExit.AutoSize = true;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // tvwFolders
            // 
            this.tvwFolders.CheckBoxes = true;
            this.tvwFolders.Dock = System.Windows.Forms.DockStyle.Left;
            this.tvwFolders.HideSelection = false;
            this.tvwFolders.PathSeparator = System.IO.Path.DirectorySeparatorChar.ToString();
            this.tvwFolders.Width = 260;
            this.tvwFolders.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvwFolders_AfterSelect);
            // 
            // lsvConvertedItems
            // 
            this.lsvConvertedItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.subjectColumn });
            this.lsvConvertedItems.Dock = System.Windows.Forms.DockStyle.Top;
            this.lsvConvertedItems.FullRowSelect = true;
            this.lsvConvertedItems.HideSelection = false;
            this.lsvConvertedItems.Height = 200;
            this.lsvConvertedItems.MultiSelect = false;
            this.lsvConvertedItems.View = System.Windows.Forms.View.Details;
            this.lsvConvertedItems.Click += new System.EventHandler(this.lsvConvertedItems_Click);
            this.subjectColumn.Text = "Subject";
            this.subjectColumn.Width = 500;
            // 
            // webBrowserRTF
            // 
            this.webBrowserRTF.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(900, 600);
            this.Controls.Add(this.webBrowserRTF);
            this.Controls.Add(this.lsvConvertedItems);
            this.Controls.Add(this.tvwFolders);
            this.Controls.Add(this.buttonPanel);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.menuStrip1.ResumeLayout(false);
            this.buttonPanel.ResumeLayout(false);
            this.buttonPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
