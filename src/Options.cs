/*
 * Copies the shared WizzRSS.settings values into the controls when the form loads, and copies them
 * back only when OK is clicked. The login boxes follow the auth check box both on load and on
 * every change. On OK the read-dot image is reloaded from resources by the chosen name, and the
 * main window is told through OnIconChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WizzRSS
{
    /// <summary>
    /// Edits the settings that have no other editor. OK writes them to WizzRSS.settings; the main
    /// window saves the settings file when it closes. Cancel leaves them as they were.
    /// </summary>
    public class Options : System.Windows.Forms.Form
    {
        private WizzRSS mainWindow;

        private Label label1;
        private ComboBox ReadDot;
        private CheckBox OpenItemOnTab;
        private CheckBox ReadAllFeeds;
        private CheckBox NameFromFeed;
        private CheckBox HighlightFiltered;
        private GroupBox MailGroup;
        private Label label2;
        private TextBox SmtpHost;
        private Label label3;
        private NumericUpDown SmtpPort;
        private Label label4;
        private TextBox SmtpFromName;
        private Label label5;
        private TextBox SmtpFromEmail;
        private Label label6;
        private TextBox SmtpSig;
        private CheckBox SmtpAuthFlag;
        private Label label7;
        private TextBox SmtpUsername;
        private Label label8;
        private TextBox SmtpPassword;
        private Button OKButton;
        private Button CanButton;
        private System.ComponentModel.IContainer components = null;

        public Options(WizzRSS mainWindow)
        {
            this.mainWindow = mainWindow;
            InitializeComponent();
        }

        private void Options_Load(object sender, EventArgs e)
        {
            Settings s = WizzRSS.settings;

            // A stored value that is not one of the five choices leaves SelectedIndex at -1;
            // falling back to index 0 keeps a choice shown, so OK writes one of the five names.
            ReadDot.SelectedItem = s.readDot;
            if (ReadDot.SelectedIndex < 0)
            {
                ReadDot.SelectedIndex = 0;
            }

            OpenItemOnTab.Checked = s.openItemOnTab;
            ReadAllFeeds.Checked = s.readAllFeeds;
            NameFromFeed.Checked = s.nameFromFeed;
            HighlightFiltered.Checked = s.highlightFiltered;

            SmtpHost.Text = s.smtpHost;
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside its 1 to 65535
            // range, so a stored port of 0 throws here.
            SmtpPort.Value = s.smtpPort;
            SmtpFromName.Text = s.smtpFromName;
            SmtpFromEmail.Text = s.smtpFromEmail;
            SmtpSig.Text = s.smtpSig;
            SmtpAuthFlag.Checked = s.smtpAuthFlag;
            SmtpUsername.Text = s.smtpUsername;
            SmtpPassword.Text = s.smtpPassword;
            // CheckedChanged fires only on a change, so a stored false raises no event and would
            // leave both login boxes enabled without this call.
            SetLoginEnabled();
        }

        private void SmtpAuthFlag_CheckedChanged(object sender, EventArgs e)
        {
            SetLoginEnabled();
        }

        private void SetLoginEnabled()
        {
            // The boxes are only disabled, not cleared, so OK still saves the user name and
            // password while login is off.
            SmtpUsername.Enabled = SmtpAuthFlag.Checked;
            SmtpPassword.Enabled = SmtpAuthFlag.Checked;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            Settings s = WizzRSS.settings;

            s.readDot = (string)ReadDot.SelectedItem;
            s.openItemOnTab = OpenItemOnTab.Checked;
            s.readAllFeeds = ReadAllFeeds.Checked;
            s.nameFromFeed = NameFromFeed.Checked;
            s.highlightFiltered = HighlightFiltered.Checked;

            s.smtpHost = SmtpHost.Text;
            // The control holds a whole number from 1 to 65535, so the cast to int loses nothing.
            s.smtpPort = (int)SmtpPort.Value;
            s.smtpFromName = SmtpFromName.Text;
            s.smtpFromEmail = SmtpFromEmail.Text;
            s.smtpSig = SmtpSig.Text;
            s.smtpAuthFlag = SmtpAuthFlag.Checked;
            s.smtpUsername = SmtpUsername.Text;
            s.smtpPassword = SmtpPassword.Text;

            // The resources are named like the choices, as in the main window's constructor.
            WizzRSS.readImage = global::WizzRSS.Properties.Resources.ResourceManager.GetObject(s.readDot) as System.Drawing.Image;
            // Runs after readImage is replaced, so the new image is already in place when the main
            // window is told.
            mainWindow.OnIconChanged();

            // The OK button has no DialogResult of its own, so the result is set here, after every
            // setting has been written.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void CanButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.ReadDot = new ComboBox();
            this.OpenItemOnTab = new CheckBox();
            this.ReadAllFeeds = new CheckBox();
            this.NameFromFeed = new CheckBox();
            this.HighlightFiltered = new CheckBox();
            this.MailGroup = new GroupBox();
            this.label2 = new Label();
            this.SmtpHost = new TextBox();
            this.label3 = new Label();
            this.SmtpPort = new NumericUpDown();
            this.label4 = new Label();
            this.SmtpFromName = new TextBox();
            this.label5 = new Label();
            this.SmtpFromEmail = new TextBox();
            this.label6 = new Label();
            this.SmtpSig = new TextBox();
            this.SmtpAuthFlag = new CheckBox();
            this.label7 = new Label();
            this.SmtpUsername = new TextBox();
            this.label8 = new Label();
            this.SmtpPassword = new TextBox();
            this.OKButton = new Button();
            this.CanButton = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.SmtpPort)).BeginInit();
            this.MailGroup.SuspendLayout();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 15);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = "Read item dot";
            this.ReadDot.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ReadDot.Items.AddRange(new object[] { "Red", "Blue", "Purple", "Yellow", "None" });
            this.ReadDot.Location = new Point(122, 12);
            this.ReadDot.Name = "ReadDot";
            this.ReadDot.Size = new Size(100, 21);
            this.ReadDot.TabIndex = 1;
            this.OpenItemOnTab.AutoSize = true;
            this.OpenItemOnTab.Location = new Point(12, 42);
            this.OpenItemOnTab.Name = "OpenItemOnTab";
            this.OpenItemOnTab.TabIndex = 2;
            this.OpenItemOnTab.Text = "Open items in a tab";
            this.OpenItemOnTab.UseVisualStyleBackColor = true;
            this.ReadAllFeeds.AutoSize = true;
            this.ReadAllFeeds.Location = new Point(12, 65);
            this.ReadAllFeeds.Name = "ReadAllFeeds";
            this.ReadAllFeeds.TabIndex = 3;
            this.ReadAllFeeds.Text = "Open all feeds of a clicked folder";
            this.ReadAllFeeds.UseVisualStyleBackColor = true;
            this.NameFromFeed.AutoSize = true;
            this.NameFromFeed.Location = new Point(12, 88);
            this.NameFromFeed.Name = "NameFromFeed";
            this.NameFromFeed.TabIndex = 4;
            this.NameFromFeed.Text = "Name new feeds from the feed";
            this.NameFromFeed.UseVisualStyleBackColor = true;
            this.HighlightFiltered.AutoSize = true;
            this.HighlightFiltered.Location = new Point(12, 111);
            this.HighlightFiltered.Name = "HighlightFiltered";
            this.HighlightFiltered.TabIndex = 5;
            this.HighlightFiltered.Text = "Highlight filtered words";
            this.HighlightFiltered.UseVisualStyleBackColor = true;
            this.MailGroup.Controls.Add(this.label2);
            this.MailGroup.Controls.Add(this.SmtpHost);
            this.MailGroup.Controls.Add(this.label3);
            this.MailGroup.Controls.Add(this.SmtpPort);
            this.MailGroup.Controls.Add(this.label4);
            this.MailGroup.Controls.Add(this.SmtpFromName);
            this.MailGroup.Controls.Add(this.label5);
            this.MailGroup.Controls.Add(this.SmtpFromEmail);
            this.MailGroup.Controls.Add(this.label6);
            this.MailGroup.Controls.Add(this.SmtpSig);
            this.MailGroup.Controls.Add(this.SmtpAuthFlag);
            this.MailGroup.Controls.Add(this.label7);
            this.MailGroup.Controls.Add(this.SmtpUsername);
            this.MailGroup.Controls.Add(this.label8);
            this.MailGroup.Controls.Add(this.SmtpPassword);
            this.MailGroup.Location = new Point(12, 140);
            this.MailGroup.Name = "MailGroup";
            this.MailGroup.Size = new Size(336, 278);
            this.MailGroup.TabIndex = 6;
            this.MailGroup.TabStop = false;
            this.MailGroup.Text = "Mail";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(10, 25);
            this.label2.Name = "label2";
            this.label2.TabIndex = 0;
            this.label2.Text = "SMTP server";
            this.SmtpHost.Location = new Point(110, 22);
            this.SmtpHost.Name = "SmtpHost";
            this.SmtpHost.Size = new Size(214, 20);
            this.SmtpHost.TabIndex = 1;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(10, 51);
            this.label3.Name = "label3";
            this.label3.TabIndex = 2;
            this.label3.Text = "Port";
            this.SmtpPort.Location = new Point(110, 48);
            this.SmtpPort.Maximum = new decimal(65535);
            this.SmtpPort.Minimum = new decimal(1);
            this.SmtpPort.Name = "SmtpPort";
            this.SmtpPort.Size = new Size(70, 20);
            this.SmtpPort.TabIndex = 3;
            this.SmtpPort.Value = new decimal(25);
            this.label4.AutoSize = true;
            this.label4.Location = new Point(10, 77);
            this.label4.Name = "label4";
            this.label4.TabIndex = 4;
            this.label4.Text = "From name";
            this.SmtpFromName.Location = new Point(110, 74);
            this.SmtpFromName.Name = "SmtpFromName";
            this.SmtpFromName.Size = new Size(214, 20);
            this.SmtpFromName.TabIndex = 5;
            this.label5.AutoSize = true;
            this.label5.Location = new Point(10, 103);
            this.label5.Name = "label5";
            this.label5.TabIndex = 6;
            this.label5.Text = "From email";
            this.SmtpFromEmail.Location = new Point(110, 100);
            this.SmtpFromEmail.Name = "SmtpFromEmail";
            this.SmtpFromEmail.Size = new Size(214, 20);
            this.SmtpFromEmail.TabIndex = 7;
            this.label6.AutoSize = true;
            this.label6.Location = new Point(10, 129);
            this.label6.Name = "label6";
            this.label6.TabIndex = 8;
            this.label6.Text = "Signature";
            this.SmtpSig.AcceptsReturn = true;
            this.SmtpSig.Location = new Point(110, 126);
            this.SmtpSig.Multiline = true;
            this.SmtpSig.Name = "SmtpSig";
            this.SmtpSig.ScrollBars = ScrollBars.Vertical;
            this.SmtpSig.Size = new Size(214, 60);
            this.SmtpSig.TabIndex = 9;
            this.SmtpAuthFlag.AutoSize = true;
            this.SmtpAuthFlag.Location = new Point(110, 194);
            this.SmtpAuthFlag.Name = "SmtpAuthFlag";
            this.SmtpAuthFlag.TabIndex = 10;
            this.SmtpAuthFlag.Text = "Server needs a login";
            this.SmtpAuthFlag.UseVisualStyleBackColor = true;
            this.SmtpAuthFlag.CheckedChanged += new EventHandler(this.SmtpAuthFlag_CheckedChanged);
            this.label7.AutoSize = true;
            this.label7.Location = new Point(10, 223);
            this.label7.Name = "label7";
            this.label7.TabIndex = 11;
            this.label7.Text = "User name";
            this.SmtpUsername.Location = new Point(110, 220);
            this.SmtpUsername.Name = "SmtpUsername";
            this.SmtpUsername.Size = new Size(214, 20);
            this.SmtpUsername.TabIndex = 12;
            this.label8.AutoSize = true;
            this.label8.Location = new Point(10, 249);
            this.label8.Name = "label8";
            this.label8.TabIndex = 13;
            this.label8.Text = "Password";
            this.SmtpPassword.Location = new Point(110, 246);
            this.SmtpPassword.Name = "SmtpPassword";
            this.SmtpPassword.PasswordChar = '*';
            this.SmtpPassword.Size = new Size(214, 20);
            this.SmtpPassword.TabIndex = 14;
            this.OKButton.Location = new Point(105, 428);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new Size(75, 23);
            this.OKButton.TabIndex = 7;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new EventHandler(this.OKButton_Click);
            this.CanButton.DialogResult = DialogResult.Cancel;
            this.CanButton.Location = new Point(186, 428);
            this.CanButton.Name = "CanButton";
            this.CanButton.Size = new Size(75, 23);
            this.CanButton.TabIndex = 8;
            this.CanButton.Text = "Cancel";
            this.CanButton.UseVisualStyleBackColor = true;
            this.CanButton.Click += new EventHandler(this.CanButton_Click);
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.CanButton;
            this.ClientSize = new Size(360, 462);
            this.Controls.Add(this.CanButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.MailGroup);
            this.Controls.Add(this.HighlightFiltered);
            this.Controls.Add(this.NameFromFeed);
            this.Controls.Add(this.ReadAllFeeds);
            this.Controls.Add(this.OpenItemOnTab);
            this.Controls.Add(this.ReadDot);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Options";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Options";
            this.Load += new EventHandler(this.Options_Load);
            ((System.ComponentModel.ISupportInitialize)(this.SmtpPort)).EndInit();
            this.MailGroup.ResumeLayout(false);
            this.MailGroup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
