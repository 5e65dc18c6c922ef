namespace WizzRSS
{
    partial class WizzRSS
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizzRSS));
            this.WizzRSSToolStrip = new System.Windows.Forms.ToolStrip();
            this.HomeButton = new System.Windows.Forms.ToolStripButton();
            this.BusyButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ToggleButton = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.FeedSearchButton = new System.Windows.Forms.ToolStripButton();
            this.ToolbarHelpButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.DonationMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.FeedbackMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ForumMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HelpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BlogMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OptionsButton = new System.Windows.Forms.ToolStripDropDownButton();
            this.OptionsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AccountMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OPMLImportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importFromFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importFromRemoteHostToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.OPMLExportMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ImportPublicMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveFeedsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.RestoreFeedsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.WeatherButton = new System.Windows.Forms.ToolStripButton();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.FeedTree = new System.Windows.Forms.TreeView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabControl1 = new Crownwood.Magic.Controls.TabControl();
            this.tabPage1 = new Crownwood.Magic.Controls.TabPage();
            this.browserControl1 = new custcontrols.BrowserControl();
            this.TreeMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.AddFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.AddFeed = new System.Windows.Forms.ToolStripMenuItem();
            this.RefreshFeed = new System.Windows.Forms.ToolStripMenuItem();
            this.ShareViaEmail = new System.Windows.Forms.ToolStripMenuItem();
            this.Properties = new System.Windows.Forms.ToolStripMenuItem();
            this.Delete = new System.Windows.Forms.ToolStripMenuItem();
            this.MarkRead = new System.Windows.Forms.ToolStripMenuItem();
            this.MarkUnread = new System.Windows.Forms.ToolStripMenuItem();
            this.ValidateFeed = new System.Windows.Forms.ToolStripMenuItem();
            this.WizzRSSToolStrip.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.TreeMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // WizzRSSToolStrip
            // 
            this.WizzRSSToolStrip.AutoSize = false;
            this.WizzRSSToolStrip.GripMargin = new System.Windows.Forms.Padding(0);
            this.WizzRSSToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.WizzRSSToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.HomeButton,
            this.BusyButton,
            this.toolStripSeparator1,
            this.ToggleButton,
            this.toolStripSeparator2,
            this.FeedSearchButton,
            this.ToolbarHelpButton,
            this.OptionsButton,
            this.WeatherButton});
            this.WizzRSSToolStrip.Location = new System.Drawing.Point(0, 0);
            this.WizzRSSToolStrip.Name = "WizzRSSToolStrip";
            this.WizzRSSToolStrip.Padding = new System.Windows.Forms.Padding(0);
            this.WizzRSSToolStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.WizzRSSToolStrip.Size = new System.Drawing.Size(792, 22);
            this.WizzRSSToolStrip.TabIndex = 0;
            // 
            // HomeButton
            // 
            this.HomeButton.Image = global::WizzRSS.Properties.Resources.home;
            this.HomeButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.HomeButton.Margin = new System.Windows.Forms.Padding(0);
            this.HomeButton.Name = "HomeButton";
            this.HomeButton.Size = new System.Drawing.Size(100, 22);
            this.HomeButton.Text = "&Wizz RSS 1.0.0";
            this.HomeButton.ToolTipText = "Wizz RSS Home Page";
            this.HomeButton.Click += new System.EventHandler(this.HomeButton_Click);
            // 
            // BusyButton
            // 
            this.BusyButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.BusyButton.Enabled = false;
            this.BusyButton.Image = global::WizzRSS.Properties.Resources.busy;
            this.BusyButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.BusyButton.Name = "BusyButton";
            this.BusyButton.Size = new System.Drawing.Size(23, 19);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 22);
            // 
            // ToggleButton
            // 
            this.ToggleButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.ToggleButton.Image = global::WizzRSS.Properties.Resources.opensidebar;
            this.ToggleButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToggleButton.Margin = new System.Windows.Forms.Padding(0);
            this.ToggleButton.Name = "ToggleButton";
            this.ToggleButton.Size = new System.Drawing.Size(23, 22);
            this.ToggleButton.ToolTipText = "Toggle Wizz RSS sidebar";
            this.ToggleButton.Click += new System.EventHandler(this.ToggleButton_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 22);
            // 
            // FeedSearchButton
            // 
            this.FeedSearchButton.Image = global::WizzRSS.Properties.Resources.find;
            this.FeedSearchButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.FeedSearchButton.Margin = new System.Windows.Forms.Padding(0);
            this.FeedSearchButton.Name = "FeedSearchButton";
            this.FeedSearchButton.Size = new System.Drawing.Size(87, 22);
            this.FeedSearchButton.Text = "&Feed Search";
            this.FeedSearchButton.ToolTipText = "Find feeds in current page";
            this.FeedSearchButton.Click += new System.EventHandler(this.FeedSearchButton_Click);
            // 
            // ToolbarHelpButton
            // 
            this.ToolbarHelpButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DonationMenuItem,
            this.FeedbackMenuItem,
            this.ForumMenuItem,
            this.HelpMenuItem,
            this.BlogMenuItem});
            this.ToolbarHelpButton.Image = global::WizzRSS.Properties.Resources.help;
            this.ToolbarHelpButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.ToolbarHelpButton.Margin = new System.Windows.Forms.Padding(0);
            this.ToolbarHelpButton.Name = "ToolbarHelpButton";
            this.ToolbarHelpButton.Size = new System.Drawing.Size(79, 22);
            this.ToolbarHelpButton.Text = "&Help etc.";
            this.ToolbarHelpButton.ToolTipText = "Help, Feedback, Forum, etc.";
            // 
            // DonationMenuItem
            // 
            this.DonationMenuItem.Name = "DonationMenuItem";
            this.DonationMenuItem.Size = new System.Drawing.Size(164, 22);
            this.DonationMenuItem.Tag = "";
            this.DonationMenuItem.Text = "&Make a donation";
            this.DonationMenuItem.Click += new System.EventHandler(this.DonationMenuItem_Click);
            // 
            // FeedbackMenuItem
            // 
            this.FeedbackMenuItem.Name = "FeedbackMenuItem";
            this.FeedbackMenuItem.Size = new System.Drawing.Size(164, 22);
            this.FeedbackMenuItem.Text = "Feed&back";
            this.FeedbackMenuItem.Click += new System.EventHandler(this.FeedbackMenuItem_Click);
            // 
            // ForumMenuItem
            // 
            this.ForumMenuItem.Name = "ForumMenuItem";
            this.ForumMenuItem.Size = new System.Drawing.Size(164, 22);
            this.ForumMenuItem.Text = "&Forum";
            this.ForumMenuItem.Click += new System.EventHandler(this.ForumMenuItem_Click);
            // 
            // HelpMenuItem
            // 
            this.HelpMenuItem.Name = "HelpMenuItem";
            this.HelpMenuItem.Size = new System.Drawing.Size(164, 22);
            this.HelpMenuItem.Text = "&Help";
            this.HelpMenuItem.Click += new System.EventHandler(this.HelpMenuItem_Click);
            // 
            // BlogMenuItem
            // 
            this.BlogMenuItem.Name = "BlogMenuItem";
            this.BlogMenuItem.Size = new System.Drawing.Size(164, 22);
            this.BlogMenuItem.Text = "&Wizz RSS blog";
            this.BlogMenuItem.Click += new System.EventHandler(this.BlogMenuItem_Click);
            // 
            // OptionsButton
            // 
            this.OptionsButton.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OptionsMenuItem,
            this.AccountMenuItem,
            this.OPMLImportMenuItem,
            this.OPMLExportMenuItem,
            this.ImportPublicMenuItem,
            this.SaveFeedsMenuItem,
            this.RestoreFeedsMenuItem});
            this.OptionsButton.Image = global::WizzRSS.Properties.Resources.options;
            this.OptionsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.OptionsButton.Margin = new System.Windows.Forms.Padding(0);
            this.OptionsButton.Name = "OptionsButton";
            this.OptionsButton.Size = new System.Drawing.Size(95, 22);
            this.OptionsButton.Text = "Options etc.";
            // 
            // OptionsMenuItem
            // 
            this.OptionsMenuItem.Name = "OptionsMenuItem";
            this.OptionsMenuItem.Padding = new System.Windows.Forms.Padding(0);
            this.OptionsMenuItem.Size = new System.Drawing.Size(212, 20);
            this.OptionsMenuItem.Text = "Options";
            this.OptionsMenuItem.Click += new System.EventHandler(this.OptionsMenuItem_Click);
            // 
            // AccountMenuItem
            // 
            this.AccountMenuItem.Name = "AccountMenuItem";
            this.AccountMenuItem.Padding = new System.Windows.Forms.Padding(0);
            this.AccountMenuItem.Size = new System.Drawing.Size(212, 20);
            this.AccountMenuItem.Text = "Account";
            // 
            // OPMLImportMenuItem
            // 
            this.OPMLImportMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.importFromFileToolStripMenuItem,
            this.importFromRemoteHostToolStripMenuItem});
            this.OPMLImportMenuItem.Name = "OPMLImportMenuItem";
            this.OPMLImportMenuItem.Padding = new System.Windows.Forms.Padding(0);
            this.OPMLImportMenuItem.Size = new System.Drawing.Size(212, 20);
            this.OPMLImportMenuItem.Text = "OPML import";
            // 
            // importFromFileToolStripMenuItem
            // 
            this.importFromFileToolStripMenuItem.Name = "importFromFileToolStripMenuItem";
            this.importFromFileToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0);
            this.importFromFileToolStripMenuItem.Size = new System.Drawing.Size(203, 20);
            this.importFromFileToolStripMenuItem.Text = "Import from file";
            this.importFromFileToolStripMenuItem.Click += new System.EventHandler(this.importFromFileToolStripMenuItem_Click);
            // 
            // importFromRemoteHostToolStripMenuItem
            // 
            this.importFromRemoteHostToolStripMenuItem.Name = "importFromRemoteHostToolStripMenuItem";
            this.importFromRemoteHostToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0);
            this.importFromRemoteHostToolStripMenuItem.Size = new System.Drawing.Size(203, 20);
            this.importFromRemoteHostToolStripMenuItem.Text = "Import from remote host";
            this.importFromRemoteHostToolStripMenuItem.Click += new System.EventHandler(this.importFromRemoteHostToolStripMenuItem_Click);
            // 
            // OPMLExportMenuItem
            // 
            this.OPMLExportMenuItem.Name = "OPMLExportMenuItem";
            this.OPMLExportMenuItem.Padding = new System.Windows.Forms.Padding(0);
            this.OPMLExportMenuItem.Size = new System.Drawing.Size(212, 20);
            this.OPMLExportMenuItem.Text = "OPML export";
            this.OPMLExportMenuItem.Click += new System.EventHandler(this.OPMLExportMenuItem_Click);
            // 
            // ImportPublicMenuItem
            // 
            this.ImportPublicMenuItem.Name = "ImportPublicMenuItem";
            this.ImportPublicMenuItem.Padding = new System.Windows.Forms.Padding(0);
            this.ImportPublicMenuItem.Size = new System.Drawing.Size(212, 20);
            this.ImportPublicMenuItem.Text = "Import public list";
            this.ImportPublicMenuItem.Click += new System.EventHandler(this.ImportPublicMenuItem_Click);
            // 
            // SaveFeedsMenuItem
            // 
            this.SaveFeedsMenuItem.Name = "SaveFeedsMenuItem";
            this.SaveFeedsMenuItem.Padding = new System.Windows.Forms.Padding(0);
            this.SaveFeedsMenuItem.Size = new System.Drawing.Size(212, 20);
            this.SaveFeedsMenuItem.Text = "Save feeds to server";
            // 
            // RestoreFeedsMenuItem
            // 
            this.RestoreFeedsMenuItem.Name = "RestoreFeedsMenuItem";
            this.RestoreFeedsMenuItem.Padding = new System.Windows.Forms.Padding(0);
            this.RestoreFeedsMenuItem.Size = new System.Drawing.Size(212, 20);
            this.RestoreFeedsMenuItem.Text = "Restore feeds from server";
            // 
            // WeatherButton
            // 
            this.WeatherButton.Image = global::WizzRSS.Properties.Resources.weather;
            this.WeatherButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.WeatherButton.Margin = new System.Windows.Forms.Padding(0);
            this.WeatherButton.Name = "WeatherButton";
            this.WeatherButton.Size = new System.Drawing.Size(69, 22);
            this.WeatherButton.Text = "Weather";
            this.WeatherButton.Click += new System.EventHandler(this.WeatherButton_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 22);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.FeedTree);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            this.splitContainer1.Size = new System.Drawing.Size(792, 544);
            this.splitContainer1.SplitterDistance = 178;
            this.splitContainer1.TabIndex = 1;
            // 
            // FeedTree
            // 
            this.FeedTree.AllowDrop = true;
            this.FeedTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FeedTree.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FeedTree.Location = new System.Drawing.Point(0, 0);
            this.FeedTree.Name = "FeedTree";
            this.FeedTree.Size = new System.Drawing.Size(178, 544);
            this.FeedTree.TabIndex = 1;
            this.FeedTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.FeedTree_DragDrop);
            this.FeedTree.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FeedTree_KeyUp);
            this.FeedTree.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.FeedTree_ItemDrag);
            this.FeedTree.DragOver += new System.Windows.Forms.DragEventHandler(this.FeedTree_DragOver);
            this.FeedTree.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.FeedTree_NodeMouseClick);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tabControl1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(610, 544);
            this.panel1.TabIndex = 1;
            // 
            // tabControl1
            // 
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.HideTabsMode = Crownwood.Magic.Controls.TabControl.HideTabsModes.ShowAlways;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.PositionTop = true;
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SelectedTab = this.tabPage1;
            this.tabControl1.ShowArrows = true;
            this.tabControl1.ShowClose = true;
            this.tabControl1.Size = new System.Drawing.Size(610, 544);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.TabPages.AddRange(new Crownwood.Magic.Controls.TabPage[] {
            this.tabPage1});
            this.tabControl1.ClosePressed += new System.EventHandler(this.tabControl1_ClosePressed);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.browserControl1);
            this.tabPage1.Location = new System.Drawing.Point(0, 0);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(610, 519);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Title = "Wizz RSS Home";
            // 
            // browserControl1
            // 
            this.browserControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.browserControl1.Location = new System.Drawing.Point(0, 0);
            this.browserControl1.Name = "browserControl1";
            this.browserControl1.Size = new System.Drawing.Size(610, 519);
            this.browserControl1.TabIndex = 0;
            // 
            // TreeMenuStrip
            // 
            this.TreeMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AddFolder,
            this.AddFeed,
            this.RefreshFeed,
            this.ShareViaEmail,
            this.Properties,
            this.Delete,
            this.MarkRead,
            this.MarkUnread,
            this.ValidateFeed});
            this.TreeMenuStrip.Name = "TreeMenuStrip";
            this.TreeMenuStrip.Size = new System.Drawing.Size(160, 186);
            // 
            // AddFolder
            // 
            this.AddFolder.Name = "AddFolder";
            this.AddFolder.Padding = new System.Windows.Forms.Padding(0);
            this.AddFolder.Size = new System.Drawing.Size(159, 20);
            this.AddFolder.Text = "Add a folder";
            this.AddFolder.Click += new System.EventHandler(this.AddFolder_Click);
            // 
            // AddFeed
            // 
            this.AddFeed.Name = "AddFeed";
            this.AddFeed.Padding = new System.Windows.Forms.Padding(0);
            this.AddFeed.Size = new System.Drawing.Size(159, 20);
            this.AddFeed.Text = "Add a feed";
            this.AddFeed.Click += new System.EventHandler(this.AddFeed_Click);
            // 
            // RefreshFeed
            // 
            this.RefreshFeed.Name = "RefreshFeed";
            this.RefreshFeed.Size = new System.Drawing.Size(159, 22);
            this.RefreshFeed.Text = "Refresh";
            this.RefreshFeed.Click += new System.EventHandler(this.Refresh_Click);
            // 
            // ShareViaEmail
            // 
            this.ShareViaEmail.Name = "ShareViaEmail";
            this.ShareViaEmail.Padding = new System.Windows.Forms.Padding(0);
            this.ShareViaEmail.Size = new System.Drawing.Size(159, 20);
            this.ShareViaEmail.Text = "Share via Email";
            this.ShareViaEmail.Click += new System.EventHandler(this.ShareViaEmail_Click);
            // 
            // Properties
            // 
            this.Properties.Name = "Properties";
            this.Properties.Padding = new System.Windows.Forms.Padding(0);
            this.Properties.Size = new System.Drawing.Size(159, 20);
            this.Properties.Text = "Properties";
            this.Properties.Click += new System.EventHandler(this.Properties_Click);
            // 
            // Delete
            // 
            this.Delete.Name = "Delete";
            this.Delete.Padding = new System.Windows.Forms.Padding(0);
            this.Delete.Size = new System.Drawing.Size(159, 20);
            this.Delete.Text = "Delete";
            this.Delete.Click += new System.EventHandler(this.Delete_Click);
            // 
            // MarkRead
            // 
            this.MarkRead.Name = "MarkRead";
            this.MarkRead.Padding = new System.Windows.Forms.Padding(0);
            this.MarkRead.Size = new System.Drawing.Size(159, 20);
            this.MarkRead.Text = "Mark as read";
            this.MarkRead.Click += new System.EventHandler(this.MarkRead_Click);
            // 
            // MarkUnread
            // 
            this.MarkUnread.Name = "MarkUnread";
            this.MarkUnread.Padding = new System.Windows.Forms.Padding(0);
            this.MarkUnread.Size = new System.Drawing.Size(159, 20);
            this.MarkUnread.Text = "Mark as unread";
            this.MarkUnread.Click += new System.EventHandler(this.MarkUnread_Click);
            // 
            // ValidateFeed
            // 
            this.ValidateFeed.Name = "ValidateFeed";
            this.ValidateFeed.Padding = new System.Windows.Forms.Padding(0);
            this.ValidateFeed.Size = new System.Drawing.Size(159, 20);
            this.ValidateFeed.Text = "Validate";
            this.ValidateFeed.Click += new System.EventHandler(this.ValidateFeed_Click);
            // 
            // WizzRSS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.WizzRSSToolStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "WizzRSS";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Wizz RSS News Reader";
            this.Load += new System.EventHandler(this.WizzRSS_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.WizzRSS_FormClosed);
            this.Shown += new System.EventHandler(this.WizzRSS_Shown);
            this.WizzRSSToolStrip.ResumeLayout(false);
            this.WizzRSSToolStrip.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.TreeMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.ToolStrip WizzRSSToolStrip;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panel1;
        private Crownwood.Magic.Controls.TabControl tabControl1;
        private Crownwood.Magic.Controls.TabPage tabPage1;
        private custcontrols.BrowserControl browserControl1;
        private System.Windows.Forms.ToolStripButton HomeButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton ToggleButton;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton FeedSearchButton;
        private System.Windows.Forms.ToolStripDropDownButton ToolbarHelpButton;
        private System.Windows.Forms.ToolStripMenuItem DonationMenuItem;
        private System.Windows.Forms.ToolStripMenuItem FeedbackMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ForumMenuItem;
        private System.Windows.Forms.ToolStripMenuItem HelpMenuItem;
        private System.Windows.Forms.ToolStripMenuItem BlogMenuItem;
        private System.Windows.Forms.ToolStripDropDownButton OptionsButton;
        private System.Windows.Forms.ToolStripButton WeatherButton;
        public System.Windows.Forms.TreeView FeedTree;
        private System.Windows.Forms.ContextMenuStrip TreeMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem AddFolder;
        private System.Windows.Forms.ToolStripMenuItem AddFeed;
        private System.Windows.Forms.ToolStripMenuItem Properties;
        private System.Windows.Forms.ToolStripMenuItem Delete;
        private System.Windows.Forms.ToolStripMenuItem MarkRead;
        private System.Windows.Forms.ToolStripMenuItem MarkUnread;
        private System.Windows.Forms.ToolStripMenuItem ValidateFeed;
        private System.Windows.Forms.ToolStripMenuItem OptionsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem AccountMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OPMLImportMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importFromFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importFromRemoteHostToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem OPMLExportMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ImportPublicMenuItem;
        private System.Windows.Forms.ToolStripMenuItem SaveFeedsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem RestoreFeedsMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ShareViaEmail;
        private System.Windows.Forms.ToolStripMenuItem RefreshFeed;
        public System.Windows.Forms.ToolStripButton BusyButton;
    }
}
