/*
 * Edits one folder or feed from the tree. The caller calls setType, then the matching setFolder or
 * setFeed, and then shows the form. OK checks the entries, changes in the store only what differs,
 * and closes with an OK result. A refusal from the store keeps the dialog open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Feeds.Interop;

namespace WizzRSS
{
    /// <summary>
    /// Shows and edits the name of a folder, or the name and URL of a feed. Changes go to the
    /// store, and the main window's watchers update the tree from the store's events.
    /// </summary>
    public class PropPage : System.Windows.Forms.Form
    {
        private TreeNode treeNode;
        /// <summary>
        /// 0 or 1 as set by setType; OK reads it to choose between folder and feed, so setType must
        /// be called before the form is shown.
        /// </summary>
        private int type;
        /// <summary>
        /// Set by setFolder or setFeed; OK dereferences only the one that matches type, so a
        /// mismatch with setType throws there.
        /// </summary>
        private IFeedFolder folder;
        private IFeed feed;

        private Label label1;
        private TextBox NameText;
        private Label label2;
        private TextBox UrlText;
        private Label UnreadLabel;
        private Label TotalLabel;
        private Button OKButton;
        private Button CanButton;
        private System.ComponentModel.IContainer components = null;

        public PropPage(TreeNode node)
        {
            this.treeNode = node;
            InitializeComponent();
        }

        /// <summary>
        /// 0 for a folder, 1 for a feed. A folder has no URL or counts, so those controls are
        /// hidden and the buttons move up.
        /// </summary>
        public void setType(int t)
        {
            type = t;

            bool isFeed = (t == 1);
            label2.Visible = isFeed;
            UrlText.Visible = isFeed;
            UnreadLabel.Visible = isFeed;
            TotalLabel.Visible = isFeed;

            if (isFeed)
            {
                // Tops of 120 and 51 put the buttons below the counts row or below the name box;
                // the client height changes by the same 69 to match.
                OKButton.Top = 120;
                CanButton.Top = 120;
                this.ClientSize = new Size(309, 153);
            }
            else
            {
                OKButton.Top = 51;
                CanButton.Top = 51;
                this.ClientSize = new Size(309, 84);
            }
        }

        public void setFolder(IFeedFolder f)
        {
            folder = f;
            NameText.Text = f.Name;
        }

        public void setFeed(IFeed f)
        {
            feed = f;
            NameText.Text = f.Name;
            UrlText.Text = f.Url;
            // The counts are shown as they stand when setFeed runs; nothing in the form refreshes
            // them.
            UnreadLabel.Text = "Unread items: " + f.UnreadItemCount;
            TotalLabel.Text = "Total items: " + f.ItemCount;
        }

        private void CanButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // Only an empty name is refused; a name made of spaces passes this check.
            if (NameText.Text == "")
            {
                MessageBox.Show("Please supply a name.", "No Name Supplied", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (type == 1 && !UrlText.Text.ToLower().StartsWith("http"))
            {
                MessageBox.Show("The feed URL must include the protocol. e.g. http://.", "Invalid URL", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                if (type == 0)
                {
                    if (NameText.Text != folder.Name)
                    {
                        folder.Rename(NameText.Text);
                    }
                }
                else
                {
                    // The rename comes before the URL change, so if Rename throws, the URL is left
                    // as it was.
                    if (NameText.Text != feed.Name)
                    {
                        feed.Rename(NameText.Text);
                    }
                    if (UrlText.Text != feed.Url)
                    {
                        feed.Url = UrlText.Text;
                    }
                }

                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (ArgumentException ex)
            {
                // The store refuses a name that is taken or not valid; the dialog stays open.
                MessageBox.Show(ex.Message, "Properties", MessageBoxButtons.OK, MessageBoxIcon.Error);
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
            this.label1 = new Label();
            this.NameText = new TextBox();
            this.label2 = new Label();
            this.UrlText = new TextBox();
            this.UnreadLabel = new Label();
            this.TotalLabel = new Label();
            this.OKButton = new Button();
            this.CanButton = new Button();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = "Name";
            this.NameText.Location = new Point(12, 25);
            this.NameText.Name = "NameText";
            this.NameText.Size = new Size(285, 20);
            this.NameText.TabIndex = 1;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 51);
            this.label2.Name = "label2";
            this.label2.TabIndex = 2;
            this.label2.Text = "Feed URL";
            this.UrlText.Location = new Point(12, 67);
            this.UrlText.Name = "UrlText";
            this.UrlText.Size = new Size(285, 20);
            this.UrlText.TabIndex = 3;
            this.UnreadLabel.AutoSize = true;
            this.UnreadLabel.Location = new Point(12, 96);
            this.UnreadLabel.Name = "UnreadLabel";
            this.UnreadLabel.TabIndex = 4;
            this.UnreadLabel.Text = "Unread items: 0";
            this.TotalLabel.AutoSize = true;
            this.TotalLabel.Location = new Point(156, 96);
            this.TotalLabel.Name = "TotalLabel";
            this.TotalLabel.TabIndex = 5;
            this.TotalLabel.Text = "Total items: 0";
            this.OKButton.Location = new Point(75, 120);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new Size(75, 23);
            this.OKButton.TabIndex = 6;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new EventHandler(this.OKButton_Click);
            this.CanButton.DialogResult = DialogResult.Cancel;
            this.CanButton.Location = new Point(156, 120);
            this.CanButton.Name = "CanButton";
            this.CanButton.Size = new Size(75, 23);
            this.CanButton.TabIndex = 7;
            this.CanButton.Text = "Cancel";
            this.CanButton.UseVisualStyleBackColor = true;
            this.CanButton.Click += new EventHandler(this.CanButton_Click);
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.CanButton;
            this.ClientSize = new Size(309, 153);
            this.Controls.Add(this.CanButton);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.TotalLabel);
            this.Controls.Add(this.UnreadLabel);
            this.Controls.Add(this.UrlText);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.NameText);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PropPage";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Properties";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
