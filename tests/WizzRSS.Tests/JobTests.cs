/*
 * Runs the main window's jobs against a store seeded by Ui.Store: adding folders and feeds,
 * refreshing, deleting, marking read, dropping, importing the public list and restoring expanded
 * folders. Dialog holds the shared pattern. It opens a menu dialog, lets the caller fill it,
 * presses OK and returns the "caption|text" of any message. Validation cases can therefore assert
 * on a message, and success cases on null. Jobs that finish later are awaited with Ui.WaitFor,
 * either on a tree label or on BusyButton becoming disabled.
 */
using System.Linq;
using System.Windows.Forms;
using Microsoft.Feeds.Interop;
using Xunit;

namespace WizzRSS.Tests
{
    /// <summary>
    /// The main window's jobs, run through its menus and tree.
    /// </summary>
    public class JobTests
    {
        static IFeed Feed(string path)
        {
            // The cast fails for a path that names a folder rather than a feed.
            return (IFeed)WizzRSS.feedsManager.GetFeed(path);
        }

        /// <summary>
        /// Opens a dialog through the menu item, fills it, presses OK and hands back the text of a
        /// message that OK brought up (null if none), closing the dialog if it stayed open.
        /// </summary>
        static string Dialog(WizzRSS w, string item, System.Action<Form> fill)
        {
            // Stays null when pressing OK raised no message.
            string message = null;
            Ui.Answer(() => Ui.Click(w, item), f =>
            {
                fill(f);
                message = Ui.Reply(() => Ui.Press(f, "OK"));
                // A refused OK leaves the dialog up. Closing it here lets the next call open a
                // fresh one.
                if (f.Visible)
                {
                    f.Close();
                }
            });
            return message;
        }

        [Fact]
        public void AddAFolderRefusingAnEmptyNameAndNumberingATakenOne()
        {
            Ui.Run(() =>
            {
                Ui.Store("<folder name=\"News\"/>");
                WizzRSS w = Ui.Open();
                // The root is selected, so a new folder or feed goes directly under Wizz RSS.
                w.FeedTree.SelectedNode = w.FeedTree.Nodes[0];
                Assert.Contains("Please supply a name", Dialog(w, "AddFolder", f => { }));
                // A taken name is not refused: the result is null and the new folder appears as
                // News1.
                Assert.Null(Dialog(w, "AddFolder", f => Ui.Get<TextBox>(f, "NewFolderName").Text = "News"));
                Ui.Node(w, "Wizz RSS\\News1");
            });
        }

        [Fact]
        public void AddAFeedByHandWithItsChecks()
        {
            Ui.Run(() =>
            {
                Ui.Store(Ui.Feed("World", "http://news.example.org/world.rss"));
                WizzRSS w = Ui.Open();
                w.FeedTree.SelectedNode = w.FeedTree.Nodes[0];
                // Builds a fill action for one URL and name pair. NameFromFeed is cleared so the
                // typed name is used rather than the feed's title.
                System.Func<string, string, System.Action<Form>> fill = (url, name) => f =>
                {
                    Ui.Get<CheckBox>(f, "NameFromFeed").Checked = false;
                    Ui.Get<TextBox>(f, "FeedURL").Text = url;
                    Ui.Get<TextBox>(f, "FeedName").Text = name;
                };
                // One refusal per check, as asserted: empty URL, URL without protocol, empty name,
                // URL already subscribed.
                Assert.Contains("Please supply a URL", Dialog(w, "AddFeed", fill("", "Sport")));
                Assert.Contains("must include the protocol", Dialog(w, "AddFeed", fill("news.example.org/sports.rss", "Sport")));
                Assert.Contains("Please supply a name", Dialog(w, "AddFeed", fill("http://news.example.org/sports.rss", "")));
                Assert.Contains("already subscribed", Dialog(w, "AddFeed", fill("http://news.example.org/world.rss", "Sport")));
                // A query string makes a different URL, so this subscribes. The taken name World
                // becomes World1.
                Assert.Null(Dialog(w, "AddFeed", fill("http://news.example.org/sports.rss?Edition=UK", "World")));
                Assert.Equal("http://news.example.org/sports.rss?Edition=UK", Feed("Wizz RSS\\World1").Url);
                // The new feed is downloaded after adding; its label reaching "World1 (2)" shows
                // two unread items.
                Ui.WaitFor(() => Ui.Node(w, "Wizz RSS\\World1").Text == "World1 (2)");
            });
        }

        [Fact]
        public void AddAFeedNamedFromItsTitleOrTellWhyNot()
        {
            Ui.Run(() =>
            {
                Ui.Store();
                WizzRSS w = Ui.Open();
                w.FeedTree.SelectedNode = w.FeedTree.Nodes[0];
                // Returns whatever follows "Add a Feed|" in the string Ui.Answer returns. It is
                // empty when no message came up, and the message text otherwise.
                System.Func<string, string> add = url => Ui.Answer(() =>
                {
                    Ui.Click(w, "AddFeed");
                    // The feed is read before the dialog's result is known. A message box left up
                    // would keep the window disabled, so this waits for the window to be enabled
                    // with BusyButton off.
                    Ui.WaitFor(() => w.Enabled && !w.BusyButton.Enabled);
                }, f =>
                {
                    Ui.Get<CheckBox>(f, "NameFromFeed").Checked = true;
                    Ui.Get<TextBox>(f, "FeedURL").Text = url;
                    Ui.Press(f, "OK");
                }).Substring("Add a Feed|".Length);
                Assert.Equal("", add("http://tech.example.net/gadgets.rss"));
                // The node is named from the feed's title, with its ampersand shown as a single &.
                Ui.Node(w, "Wizz RSS\\Gadgets & Gear");
                Assert.Contains("valid XML", add("http://news.example.org/page.html"));
                Assert.Contains("doesn't contain a title", add("http://news.example.org/notitle.xml"));
                Assert.Contains("error occurred while trying to read", add("http://news.example.org/missing.rss"));
                // A URL missing the colon after http gives the same read error, not the protocol
                // message.
                Assert.Contains("error occurred while trying to read", add("http//news.example.org/world.rss"));
                // Of the five attempts, only the first subscribed, so the root holds one feed.
                Assert.Equal(1, ((IFeedsEnum)((IFeedFolder)WizzRSS.feedsManager.GetFolder("Wizz RSS")).Feeds).Count);
            });
        }

        [Fact]
        public void RefreshDownloadsTheFeed()
        {
            Ui.Run(() =>
            {
                Ui.Store(Ui.Feed("World", "http://news.example.org/world.rss"));
                WizzRSS w = Ui.Open();
                w.FeedTree.SelectedNode = Ui.Node(w, "Wizz RSS\\World");
                Ui.Click(w, "RefreshFeed");
                // A refresh downloads the feed. Its Title becomes "World News" while the node
                // keeps the name World.
                Ui.WaitFor(() => w.FeedTree.SelectedNode.Text == "World (3)");
                Assert.Equal("World News", Feed("Wizz RSS\\World").Title);
            });
        }

        [Fact]
        public void DeleteAFeedAndAFolderAfterAskingFirst()
        {
            Ui.Run(() =>
            {
                Ui.Store("<folder name=\"News\">" + Ui.Feed("World", "http://news.example.org/x") + "</folder>" + Ui.Feed("Sport", "http://news.example.org/y"));
                WizzRSS w = Ui.Open();
                w.FeedTree.SelectedNode = Ui.Node(w, "Wizz RSS\\Sport");
                // The second argument answers the confirmation. "No" leaves the feed subscribed.
                Ui.Reply(() => Ui.Click(w, "Delete"), "No");
                Assert.True(WizzRSS.feedsManager.IsSubscribed("http://news.example.org/y"));
                Assert.Contains("delete this feed", Ui.Reply(() => Ui.Click(w, "Delete"), "Yes"));
                w.FeedTree.SelectedNode = Ui.Node(w, "Wizz RSS\\News");
                // Deleting a folder also unsubscribes the feeds inside it; the root's emptied
                // children show when it is done.
                Assert.Contains("delete this folder", Ui.Reply(() => Ui.Click(w, "Delete"), "Yes"));
                Ui.WaitFor(() => w.FeedTree.Nodes[0].Nodes.Count == 0);
                Assert.False(WizzRSS.feedsManager.IsSubscribed("http://news.example.org/x"));
            });
        }

        [Fact]
        public void MarkAFolderDeeplyReadThenUnread()
        {
            Ui.Run(() =>
            {
                Ui.Store("<folder name=\"News\"><folder name=\"Deep\">" + Ui.Feed("World", "http://news.example.org/x", 3) + "</folder>"
                    + Ui.Feed("Sport", "http://news.example.org/y", 2) + "</folder>");
                WizzRSS w = Ui.Open();
                w.FeedTree.SelectedNode = Ui.Node(w, "Wizz RSS\\News");
                // Marking News read reaches the feed in Deep too. The root label loses its count
                // once no item is unread.
                Ui.Click(w, "MarkRead");
                Ui.WaitFor(() => w.FeedTree.Nodes[0].Text == "Wizz RSS");
                Assert.Equal(0, Feed("Wizz RSS\\News\\Deep\\World").UnreadItemCount);
                Ui.Click(w, "MarkUnread");
                // Marking unread restores every item: 3 in World plus 2 in Sport gives the root
                // "(5)".
                Ui.WaitFor(() => w.FeedTree.Nodes[0].Text == "Wizz RSS (5)");
                Assert.Equal("World (3)", Ui.Node(w, "Wizz RSS\\News\\Deep\\World").Text);
            });
        }

        [Fact]
        public void DropAUrlOrANodeOnAFolder()
        {
            Ui.Run(() =>
            {
                Ui.Store("<folder name=\"News\"/>" + Ui.Feed("World", "http://news.example.org/x"));
                WizzRSS w = Ui.Open();
                w.FeedTree.Nodes[0].Expand();
                TreeNode news = Ui.Node(w, "Wizz RSS\\News");
                // Drag data in the "UniformResourceLocator" format, with the same URL also set as
                // plain text.
                DataObject url = new DataObject("UniformResourceLocator", "http://news.example.org/sports.rss");
                url.SetData("http://news.example.org/sports.rss");
                Ui.Drop(w, news, url);
                Ui.Node(w, "Wizz RSS\\News\\Sports");
                // Dropping an existing node moves that feed into News and keeps its URL.
                Ui.Drop(w, news, new DataObject(Ui.Node(w, "Wizz RSS\\World")));
                Ui.Node(w, "Wizz RSS\\News\\World");
                Assert.Equal("http://news.example.org/x", Feed("Wizz RSS\\News\\World").Url);
            });
        }

        [Fact]
        public void ImportThePublicListTwiceAddsNothingTwice()
        {
            Ui.Run(() =>
            {
                Ui.Store();
                WizzRSS w = Ui.Open();
                Ui.Click(w, "ImportPublicMenuItem");
                Ui.WaitFor(() => !w.BusyButton.Enabled);
                Ui.Click(w, "ImportPublicMenuItem");
                Ui.WaitFor(() => !w.BusyButton.Enabled);
                // After both imports, the root shows nine unread and each folder has two feeds, so
                // the second import added nothing.
                Ui.WaitFor(() => w.FeedTree.Nodes[0].Text == "Wizz RSS (9)");
                Assert.Equal(2, Ui.Node(w, "Wizz RSS\\News").Nodes.Count);
                Assert.Equal(2, Ui.Node(w, "Wizz RSS\\Technology").Nodes.Count);
            });
        }

        [Fact]
        public void FoldersOpenAgainAsTheyWereLeft()
        {
            Ui.Run(() =>
            {
                // Shut is an empty folder that stays collapsed and must come back collapsed.
                Ui.Store("<folder name=\"News\"><folder name=\"Deep\">" + Ui.Feed("World", "http://news.example.org/x") + "</folder></folder><folder name=\"Shut\"/>");
                WizzRSS w = Ui.Open();
                w.FeedTree.Nodes[0].Expand();
                Ui.Node(w, "Wizz RSS\\News").Expand();
                Ui.Node(w, "Wizz RSS\\News\\Deep").Expand();
                // The expanded state of each folder must survive closing and reopening the window.
                Ui.Close(w);
                w = Ui.Open();
                Assert.True(Ui.Node(w, "Wizz RSS\\News\\Deep").IsExpanded);
                Assert.True(Ui.Node(w, "Wizz RSS\\News").IsExpanded);
                Assert.True(w.FeedTree.Nodes[0].IsExpanded);
                Assert.False(Ui.Node(w, "Wizz RSS\\Shut").IsExpanded);
            });
        }
    }
}
