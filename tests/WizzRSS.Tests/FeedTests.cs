/*
 * Checks what a feed's tab shows and how it reacts. Open imitates a left click on a tree node by
 * calling the window's FeedTree_NodeMouseClick handler through Ui.Call, then returns the
 * FeedControl filling the selected tab. Titles flattens that control's ItemList into title
 * strings, with * marking unread. The tests then select, filter, sort, double-click or download,
 * and check the list together with the settings or feed store it writes to.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using custcontrols;
using Microsoft.Feeds.Interop;
using Xunit;
using TabControl = Crownwood.Magic.Controls.TabControl;

namespace WizzRSS.Tests
{
    /// <summary>
    /// A feed read in its tab: opened from the tree, listed, marked, filtered, sorted, followed.
    /// </summary>
    public class FeedTests
    {
        static FeedControl Open(WizzRSS w, string path)
        {
            TreeNode node = Ui.Node(w, path);
            Ui.Call(w, "FeedTree_NodeMouseClick", w.FeedTree, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0));
            // The first control on the selected tab is taken to be the FeedControl; any other
            // control fails the cast.
            return (FeedControl)Ui.Get<TabControl>(w, "tabControl1").SelectedTab.Controls[0];
        }

        static string[] Titles(FeedControl fc)
        {
            // SubItems[1] is the title column, and ImageIndex 0 appends *, so "Item 1*" reads as
            // an unread Item 1.
            return Ui.Get<ListView>(fc, "ItemList").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text + (i.ImageIndex == 0 ? "*" : "")).ToArray();
        }

        [Fact]
        public void AFeedOpensInItsTabAndSelectingAnItemMarksItRead()
        {
            Ui.Run(() =>
            {
                // The seeded feed World shows three items, of which, by the first Titles check,
                // only Item 0 is read.
                Ui.Store("<folder name=\"News\">" + Ui.Feed("World", "http://news.example.org/x", 3, 1) + "</folder>");
                WizzRSS w = Ui.Open();
                TabControl tabs = Ui.Get<TabControl>(w, "tabControl1");
                FeedControl fc = Open(w, "Wizz RSS\\News\\World");
                Assert.Equal("World", tabs.SelectedTab.Title);
                Assert.Equal(new[] { "Item 0", "Item 1*", "Item 2*" }, Titles(fc));
                // After switching to tab 0, opening World again must return the same FeedControl
                // without a third tab. The two pages are the first tab plus World.
                tabs.SelectedIndex = 0;
                Assert.Same(fc, Open(w, "Wizz RSS\\News\\World"));
                Assert.Equal(2, tabs.TabPages.Count);

                Ui.Get<ListView>(fc, "ItemList").Items[2].Selected = true;
                // Marking an item read is not instant, so the test waits for the folder label to
                // drop from two unread to "News (1)".
                Ui.WaitFor(() => Ui.Node(w, "Wizz RSS\\News").Text == "News (1)");
                Assert.Equal(new[] { "Item 0", "Item 1*", "Item 2" }, Titles(fc));
                // The selection survives the list being refreshed.
                Assert.True(Ui.Get<ListView>(fc, "ItemList").Items[2].Selected);

                ((IFeed)WizzRSS.feedsManager.GetFeed("Wizz RSS\\News\\World")).Delete();
                // Deleting the feed in the store closes its tab, leaving only the first tab.
                Ui.WaitFor(() => tabs.TabPages.Count == 1);
            });
        }

        [Fact]
        public void AFolderOpensAllItsFeedsWhenSetAndEnterTogglesIt()
        {
            Ui.Run(() =>
            {
                Ui.Store("<folder name=\"News\">" + Ui.Feed("World", "http://news.example.org/x") + Ui.Feed("Nuts &amp; Seeds", "http://news.example.org/y") + "</folder>");
                WizzRSS w = Ui.Open();
                TreeNode news = Ui.Node(w, "Wizz RSS\\News");
                w.FeedTree.SelectedNode = news;
                // Return on a folder toggles its expansion through the private KeyUp handler.
                Ui.Call(w, "FeedTree_KeyUp", w.FeedTree, new KeyEventArgs(Keys.Return));
                Assert.True(news.IsExpanded);
                TreeNodeMouseClickEventArgs click = new TreeNodeMouseClickEventArgs(news, MouseButtons.Left, 1, 0, 0);
                Ui.Call(w, "FeedTree_NodeMouseClick", w.FeedTree, click);
                // With readAllFeeds off, clicking a folder opens no tab. With it on, one tab opens
                // per feed: 1 + 2 = 3 pages.
                Assert.Equal(1, Ui.Get<TabControl>(w, "tabControl1").TabPages.Count);
                WizzRSS.settings.readAllFeeds = true;
                Ui.Call(w, "FeedTree_NodeMouseClick", w.FeedTree, click);
                Assert.Equal(3, Ui.Get<TabControl>(w, "tabControl1").TabPages.Count);
                // The stored "Nuts &amp; Seeds" reads back as "Nuts & Seeds". The tab title
                // doubles the ampersand, which in Windows Forms shows a literal & instead of an
                // access-key mark.
                Assert.Equal("Nuts && Seeds", Ui.Get<TabControl>(w, "tabControl1").TabPages[1].Title);
            });
        }

        [Fact]
        public void TheFilterWorksBothWaysAndAHeaderClickSortsAndTurns()
        {
            Ui.Run(() =>
            {
                Ui.Store(Ui.Feed("World", "http://news.example.org/x", 3));
                WizzRSS w = Ui.Open();
                FeedControl fc = Open(w, "Wizz RSS\\World");
                // The filter "item 1" matches "Item 1" regardless of case. Unchecking ShowCheck
                // turns it round to show only the non-matching items.
                Ui.Get<TextBox>(fc, "FilterText").Text = "item 1";
                Assert.Equal(new[] { "Item 1*" }, Titles(fc));
                Ui.Get<CheckBox>(fc, "ShowCheck").Checked = false;
                Assert.Equal(new[] { "Item 0*", "Item 2*" }, Titles(fc));
                // Filter text and show flag are saved per feed, keyed by the feed's URL.
                feedSetting fs = WizzRSS.settings.getFeedSetting("http://news.example.org/x");
                Assert.Equal("item 1", fs.filter);
                Assert.False(fs.showFlag);

                Ui.Get<CheckBox>(fc, "ShowCheck").Checked = true;
                // The filter is cleared first so all three items take part in the sort.
                Ui.Get<TextBox>(fc, "FilterText").Text = "";
                ListView list = Ui.Get<ListView>(fc, "ItemList");
                // The first click on column 2 sorts ascending and a second click turns it to
                // descending. The order is kept globally in settings.sortOrder, not per feed.
                Ui.Call(fc, "ItemList_ColumnClick", list, new ColumnClickEventArgs(2));
                Assert.Equal(new[] { "Item 0*", "Item 1*", "Item 2*" }, Titles(fc));
                Ui.Call(fc, "ItemList_ColumnClick", list, new ColumnClickEventArgs(2));
                Assert.Equal(new[] { "Item 2*", "Item 1*", "Item 0*" }, Titles(fc));
                Assert.Equal("descending", WizzRSS.settings.sortOrder);
            });
        }

        [Fact]
        public void AnItemOpensInATabOrAWindow()
        {
            Ui.Run(() =>
            {
                Ui.Store(Ui.Feed("World", "http://news.example.org/x", 1));
                WizzRSS w = Ui.Open();
                FeedControl fc = Open(w, "Wizz RSS\\World");
                ListView list = Ui.Get<ListView>(fc, "ItemList");
                list.Items[0].Selected = true;
                // By default a double-click opens the selected item in its own Form titled with
                // the item title. The address is the feed URL plus "/0".
                Ui.Call(fc, "ItemList_DoubleClick", list, System.EventArgs.Empty);
                Form window = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Item 0");
                Assert.Equal("http://news.example.org/x/0", Ui.Get<System.Uri>(window.Controls[0], "address").OriginalString);
                // With openItemOnTab set, the same double-click opens a tab in the main window
                // instead.
                WizzRSS.settings.openItemOnTab = true;
                Ui.Call(fc, "ItemList_DoubleClick", list, System.EventArgs.Empty);
                TabControl tabs = Ui.Get<TabControl>(w, "tabControl1");
                Assert.Equal("Item 0", tabs.SelectedTab.Title);
                Assert.Equal("http://news.example.org/x/0", Ui.Get<System.Uri>(tabs.SelectedTab.Controls[0], "address").OriginalString);
            });
        }

        [Fact]
        public void EnclosuresDownloadIntoTheChosenFolder()
        {
            Ui.Run(() =>
            {
                Ui.Store(Ui.Feed("World", "http://news.example.org/world.rss"));
                WizzRSS w = Ui.Open();
                ((IFeed)WizzRSS.feedsManager.GetFeed("Wizz RSS\\World")).AsyncDownload();
                // AsyncDownload returns before the items arrive, so the test waits for the tree
                // label to show three unread.
                Ui.WaitFor(() => Ui.Node(w, "Wizz RSS\\World").Text == "World (3)");
                FeedControl fc = Open(w, "Wizz RSS\\World");
                // The media folder is created under Ui.Folder and made the last download path, so
                // pressing OK in the enclosure dialog downloads there.
                string folder = Directory.CreateDirectory(Path.Combine(Ui.Folder, "media")).FullName;
                WizzRSS.settings.lastDownloadPath = folder;
                Button enc = Ui.Get<Button>(fc, "EncButton");
                Ui.Answer(() => enc.PerformClick(), f => Ui.Press(f, "OK"));
                // The enclosure button stays disabled while the download runs, so waiting for it
                // to be enabled again waits for the file.
                Assert.False(enc.Enabled);
                Ui.WaitFor(() => enc.Enabled);
                Assert.Equal(3000, new FileInfo(Path.Combine(folder, "storm.mp3")).Length);
                // The description shown comes from the downloaded feed, not from the seeded store.
                Assert.Equal("Headlines from around the world", fc.FeedDescription.Text);
            });
        }
    }
}
