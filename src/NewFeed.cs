/*
 * Validates a typed feed URL, then either hands it to FeedAdder to name the feed from its content
 * or creates it in the given folder under the typed name, made unique. The "Get name from feed"
 * box starts from the saved preference, and the name box is enabled only while it is unchecked.
 * After any warning the dialog stays open so the user can correct the entry. Cancel or a
 * successful add closes it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Feeds.Interop;

namespace WizzRSS
{
    /// <summary>
    /// Dialog for adding one feed, named by the user or named after the feed's own title.
    /// </summary>
    public class NewFeed : System.Windows.Forms.Form
    {
        IFeedFolder folder;
        ToolStripButton busyButton;

        private TextBox FeedURL;
        private TextBox FeedName;
        private Label label1;
        private CheckBox NameFromFeed;
        private Label label2;
        private Button OKButton;
        private Button CanButton;
        private System.ComponentModel.IContainer components = null;

        public NewFeed(IFeedFolder folder, ToolStripButton busybutton)
        {
            this.folder = folder;
            busyButton = busybutton;

            InitializeComponent();
        }

        private void CanButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void NewFeed_Load(object sender, EventArgs e)
        {
            // Setting Checked raises NameFromFeed_CheckedChanged only when the value changes, and
            // that handler writes the same value back. The explicit Enabled update below covers
            // the case where it does not change.
            NameFromFeed.Checked = WizzRSS.settings.nameFromFeed;

            if (WizzRSS.settings.nameFromFeed)
            {
                FeedName.Enabled = false;
            }
            else
            {
                FeedName.Enabled = true;
            }
        }

        private void NameFromFeed_CheckedChanged(object sender, EventArgs e)
        {
            // The preference is saved on every toggle, even if the dialog is then cancelled.
            WizzRSS.settings.nameFromFeed = NameFromFeed.Checked;

            if (NameFromFeed.Checked)
            {
                FeedName.Enabled = false;
            }
            else
            {
                FeedName.Enabled = true;
            }
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // Checks run in order and stop at the first failure: empty URL, missing http prefix,
            // then an empty name when the name is not taken from the feed.
            if (FeedURL.Text == "")
            {
                MessageBox.Show("Please supply a URL for the new feed.", "No URL Supplied", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (!FeedURL.Text.ToLower().StartsWith("http"))
            {
                // This is only a prefix check: any text starting with http in any case passes,
                // https included.
                MessageBox.Show("The feed URL must include the protocol. e.g. http://.", "Invalid URL", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (!NameFromFeed.Checked && FeedName.Text == "")
            {
                MessageBox.Show("Please supply a name for the new feed.", "No Name Supplied", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // The URL as typed is the form checked for an existing subscription and the form
                // stored.
                string URL = FeedURL.Text;

                // An existing subscription leaves the dialog open after the notice.
                if (WizzRSS.feedsManager.IsSubscribed(URL))
                {
                    WizzRSS.showFeedAlreadySubscribed(URL);
                }
                else
                {
                    if (NameFromFeed.Checked)
                    {
                        // FeedAdder turns this button off again when its background fetch
                        // completes. The dialog closes without waiting for that.
                        busyButton.Enabled = true;

                        FeedAdder fa = new FeedAdder();

                        fa.AddFeed(URL, folder, busyButton);

                        this.Close();
                    }
                    else
                    {
                        string newtitle = FeedName.Text;

                        int counter = 1;

                        // Suffixes count from the typed name, e.g. "News", then "News1", "News2".
                        while (folder.ExistsFeed(newtitle))
                        {
                            newtitle = FeedName.Text + counter.ToString();
                            counter++;
                        }

                        // The loop above only makes the name unique within this folder; a
                        // duplicate URL anywhere is caught earlier by IsSubscribed.
                        folder.CreateFeed(newtitle, URL);

                        this.Close();
                    }
                }
            }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NewFeed));
            this.FeedURL = new TextBox();
            this.FeedName = new TextBox();
            this.label1 = new Label();
            this.NameFromFeed = new CheckBox();
            this.label2 = new Label();
            this.OKButton = new Button();
            this.CanButton = new Button();
            this.SuspendLayout();
            this.FeedURL.Location = new Point(12, 45);
            this.FeedURL.Name = "FeedURL";
            this.FeedURL.Size = new Size(283, 20);
            this.FeedURL.TabIndex = 0;
            this.FeedName.Location = new Point(12, 84);
            this.FeedName.Name = "FeedName";
            this.FeedName.Size = new Size(283, 20);
            this.FeedName.TabIndex = 1;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 29);
            this.label1.Name = "label1";
            this.label1.Size = new Size(56, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Feed URL";
            this.NameFromFeed.AutoSize = true;
            this.NameFromFeed.Location = new Point(12, 9);
            this.NameFromFeed.Name = "NameFromFeed";
            this.NameFromFeed.Size = new Size(119, 17);
            this.NameFromFeed.TabIndex = 3;
            this.NameFromFeed.Text = "Get name from feed";
            this.NameFromFeed.UseVisualStyleBackColor = true;
            this.NameFromFeed.CheckedChanged += new EventHandler(this.NameFromFeed_CheckedChanged);
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 68);
            this.label2.Name = "label2";
            this.label2.Size = new Size(60, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Feed name";
            this.OKButton.Location = new Point(76, 110);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new Size(75, 23);
            this.OKButton.TabIndex = 5;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new EventHandler(this.OKButton_Click);
            this.CanButton.DialogResult = DialogResult.Cancel;
            this.CanButton.Location = new Point(157, 110);
            this.CanButton.Name = "CanButton";
            this.CanButton.Size = new Size(75, 23);
            this.CanButton.TabIndex = 6;
            this.CanButton.Text = "Cancel";
            this.CanButton.UseVisualStyleBackColor = true;
            this.CanButton.Click += new EventHandler(this.CanButton_Click);
            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.CanButton;
            this.ClientSize = new Size(307, 144);
            this.Controls.Add(this.CanButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.NameFromFeed);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.FeedName);
            this.Controls.Add(this.FeedURL);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "NewFeed";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Add a Feed";
            this.Load += new EventHandler(this.NewFeed_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
