/*
 * Checks that the feed tree follows the system feed store. A first run offers sample feeds.
 * Folders and feeds created, renamed, moved or deleted through the feeds manager show up in the
 * tree, and so do items marked as read. Unread counts appear in parentheses and bold type. A
 * deleted root folder comes back. A feed's favicon is cached on disk and shown again at the next
 * start. Store changes reach the tree only after a delay, so most checks wait for the tree text
 * instead of asserting at once.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Feeds.Interop;
using Xunit;

namespace WizzRSS.Tests
{
    public class TreeTests
    {
        [Fact]
        public void FirstRunMakesTheFolderAndYesImportsTheSampleList()
        {
            Ui.Run(() =>
            {
                WizzRSS w = null;
                // The first-run prompt is answered Yes, and its text is kept for the check below.
                string asked = Ui.Reply(() => w = Ui.Open(), "Yes");
                Assert.Contains("import some sample feeds", asked);
                Assert.Equal("Gadgets & Gear", Ui.Node(w, "Wizz RSS\\Technology\\Gadgets & Gear").Name);
                TreeNode world = Ui.Node(w, "Wizz RSS\\News\\World News");
                // The root count of 9 is the total of unread items across the sample feeds, and
                // World News has 3 of them.
                Ui.WaitFor(() => w.FeedTree.Nodes[0].Text == "Wizz RSS (9)");
                Assert.Equal("World News (3)", world.Text);
                // A node with unread items is drawn bold.
                Assert.True(world.NodeFont.Bold);
                // A fresh FeedsManagerClass finds the imported folder, which shows the import also
                // wrote to the system store and not only to the tree.
                Assert.NotNull(new FeedsManagerClass().GetFolder("Wizz RSS\\Technology"));
            });
        }

        [Fact]
        public void StoreChangesAndCountsShowInTheTree()
        {
            Ui.Run(() =>
            {
                // Only World has unread items, so its 2 is also the root's total.
                Ui.Store("<folder name=\"News\"><folder name=\"Sport\">" + Ui.Feed("Earth", "http://news.example.org/y") + "</folder>" + Ui.Feed("World", "http://news.example.org/x", 3, 1) + "</folder>");
                WizzRSS w = Ui.Open();
                Assert.Equal("Wizz RSS (2)", w.FeedTree.Nodes[0].Text);
                Assert.Equal("World (2)", Ui.Node(w, "Wizz RSS\\News\\World").Text);

                IFeedFolder root = (IFeedFolder)WizzRSS.feedsManager.GetFolder("Wizz RSS");
                IFeedFolder sport = (IFeedFolder)root.CreateSubfolder("Sport");
                IFeed feed = (IFeed)WizzRSS.feedsManager.GetFeed("Wizz RSS\\News\\World");
                feed.Rename("Earth");
                Ui.Node(w, "Wizz RSS\\Sport");
                Ui.Node(w, "Wizz RSS\\News\\Earth");
                // After the move, Sport shows the moved feed's 2, and News keeps only its own
                // nested Sport folder.
                feed.Move("Wizz RSS\\Sport");
                Assert.Equal("Earth (2)", Ui.Node(w, "Wizz RSS\\Sport\\Earth").Text);
                Ui.WaitFor(() => Ui.Node(w, "Wizz RSS\\News").Nodes.Count == 1);
                Assert.Equal("Sport (2)", Ui.Node(w, "Wizz RSS\\Sport").Text);

                ((IFeedsEnum)feed.Items).Cast<IFeedItem>().Last().IsRead = true;
                // Marking one more item read drops the feed, its folder and the root from 2 to 1.
                Ui.WaitFor(() => w.FeedTree.Nodes[0].Text == "Wizz RSS (1)");
                Assert.Equal("Earth (1)", Ui.Node(w, "Wizz RSS\\Sport\\Earth").Text);
                // Renaming the folder must update the paths of its children, so Earth is found
                // under Sports.
                sport.Rename("Sports");
                Ui.Node(w, "Wizz RSS\\Sports\\Earth");
                ((IFeedFolder)WizzRSS.feedsManager.GetFolder("Wizz RSS\\News")).Delete();
                // Deleting News also removes its nested Sport folder, which leaves only Sports
                // under the root.
                Ui.WaitFor(() => w.FeedTree.Nodes[0].Nodes.Count == 1);
                feed.Delete();
                // With no feeds left, the root shows no count at all rather than (0).
                Ui.WaitFor(() => w.FeedTree.Nodes[0].Text == "Wizz RSS");
                Assert.Empty(Ui.Node(w, "Wizz RSS\\Sports").Nodes);
            });
        }

        [Fact]
        public void TheRootFolderDeletedComesBack()
        {
            Ui.Run(() =>
            {
                Ui.Store(Ui.Feed("World", "http://news.example.org/x"));
                WizzRSS w = Ui.Open();
                ((IFeedFolder)WizzRSS.feedsManager.GetFolder("Wizz RSS")).Delete();
                Ui.WaitFor(() => w.FeedTree.Nodes[0].Nodes.Count == 0);
                // The root folder exists again right after the delete, and subfolders created in
                // it still reach the tree.
                Assert.NotNull(WizzRSS.feedsManager.GetFolder("Wizz RSS"));
                ((IFeedFolder)WizzRSS.feedsManager.GetFolder("Wizz RSS")).CreateSubfolder("New");
                Ui.Node(w, "Wizz RSS\\New");
            });
        }

        [Fact]
        public void AFeedsFaviconShowsOnItsNodeAndAtTheNextStart()
        {
            Ui.Run(() =>
            {
                Ui.Store(Ui.Feed("World", "http://news.example.org/world.rss"));
                WizzRSS w = Ui.Open();
                TreeNode node = Ui.Node(w, "Wizz RSS\\World");
                Ui.Call(w, "FeedTree_NodeMouseClick", w.FeedTree, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0));
                // The icon key is the MD5 hash of the favicon address at the root of the feed's
                // host, and the cached file is named after it.
                string key = FaviconGetter.CalculateMD5Hash("http://news.example.org/favicon.ico");
                Ui.WaitFor(() => node.ImageKey == key);
                // The feed's tab gets an icon as well.
                Assert.True(Ui.Get<Crownwood.Magic.Controls.TabControl>(w, "tabControl1").SelectedTab.ImageIndex >= 0);
                Assert.True(File.Exists(Path.Combine("favicons", key + ".ico")));
                Ui.Close(w);

                w = Ui.Open();
                Assert.Equal(key, Ui.Node(w, "Wizz RSS\\World").ImageKey);
                // The reopened window shows the key on the node before any click, and the shared
                // image list holds that key.
                Assert.True(FaviconGetter.TreeImageList.Images.ContainsKey(key));
            });
        }
    }
}
