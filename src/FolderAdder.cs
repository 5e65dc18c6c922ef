/*
 * Dialog that creates a subfolder in the feed store under the folder held in the given tree node's
 * Tag, picking a name no sibling folder already uses.
 */
using System;
using System.Windows.Forms;
using Microsoft.Feeds.Interop;

namespace WizzRSS
{
    public partial class FolderAdder : Form
    {
        private TreeNode treeNode;

        public FolderAdder(TreeNode treenode)
        {
            this.treeNode = treenode;
            InitializeComponent();
        }
        private void CanButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // Only an empty string is refused; a name of spaces passes, and after the warning the
            // dialog stays open for another try.
            if (this.NewFolderName.Text == "")
            {
                MessageBox.Show("Please supply a name for the new folder.", "No Name Supplied", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                string name = NewFolderName.Text;
                // The node passed to the constructor must carry an IFeedFolder in its Tag, or this
                // cast throws.
                IFeedFolder parent = (IFeedFolder)treeNode.Tag;

                //check if folder exists, increment until it doesn't
                for (int i = 1; parent.ExistsSubfolder(name); i++)
                {
                    // The counter is appended to the typed text, not to the last try: with News
                    // and News1 taken, the loop tries News1, then News2, and creates News2.
                    name = NewFolderName.Text + i.ToString();
                }
                parent.CreateSubfolder(name);
                this.Close();
            }
        }
    }
}
