/*
 * Builds one link per found feed inside a scrolling, top-down panel, labelled with the feed's
 * title or, when that is empty, its URL. Each link stores the feed URL as its LinkData. A left
 * press starts a move drag whose data is the LinkLabel itself, so whatever receives the drop gets
 * the label, with the URL in its first link.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace WizzRSS
{
    /// <summary>
    /// Lists the feeds found on a page, one link per feed. A link is dragged onto a folder of the
    /// feed tree to subscribe to it.
    /// </summary>
    public class FoundFeeds : System.Windows.Forms.Form
    {
        private Label label1;
        private FlowLayoutPanel FeedPanel;
        private System.ComponentModel.IContainer components = null;

        public FoundFeeds(ArrayList foundFeeds)
        {
            InitializeComponent();

            foreach (foundFeed ff in foundFeeds)
            {
                LinkLabel linkLabel = new LinkLabel();
                linkLabel.AutoSize = true;

                if (String.IsNullOrEmpty(ff.feedTitle))
                {
                    linkLabel.Text = ff.feedURL;
                }
                else
                {
                    linkLabel.Text = ff.feedTitle;
                }

                // Links[0] exists because setting Text on a LinkLabel makes the whole text a
                // single link.
                linkLabel.Links[0].LinkData = ff.feedURL;
                linkLabel.MouseDown += new MouseEventHandler(this.LinkLabel_MouseDown);
                FeedPanel.Controls.Add(linkLabel);
            }
        }

        private void LinkLabel_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                LinkLabel linkLabel = (LinkLabel)sender;
                // Only the left button starts a drag; other buttons do nothing.
                DoDragDrop(linkLabel, DragDropEffects.Move);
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
            this.FeedPanel = new FlowLayoutPanel();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(240, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Drag a feed onto a folder of the tree to subscribe.";
            this.FeedPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.FeedPanel.AutoScroll = true;
            this.FeedPanel.FlowDirection = FlowDirection.TopDown;
            this.FeedPanel.WrapContents = false;
            this.FeedPanel.Location = new Point(12, 30);
            this.FeedPanel.Name = "FeedPanel";
            this.FeedPanel.Size = new Size(283, 150);
            this.FeedPanel.TabIndex = 1;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(307, 192);
            this.Controls.Add(this.FeedPanel);
            this.Controls.Add(this.label1);
            this.Name = "FoundFeeds";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Found Feeds";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
