/*
 * Checks the tab strip of the main window. Home, Forum, Validate and the blog item must each open
 * a new tab and select it. The strip's one close button must close the selected tab, dispose the
 * browser in that tab, and stop tracking any feed opened in it. That button must leave the last
 * tab open. Address returns the address shown in the selected tab, so both tests assume the first
 * control in a tab holds that value.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using custcontrols;
using Xunit;
using TabControl = Crownwood.Magic.Controls.TabControl;

namespace WizzRSS.Tests
{
    public class TabTests
    {
        /// <summary>
        /// OriginalString gives back the string exactly as it was built, so the expected addresses
        /// below must match character for character, including the escapes.
        /// </summary>
        static string Address(TabControl tabs)
        {
            return Ui.Get<Uri>(tabs.SelectedTab.Controls[0], "address").OriginalString;
        }

        [Fact]
        public void HomeHelpAndValidateOpenTheirPagesInNewTabs()
        {
            Ui.Run(() =>
            {
                Ui.Store(Ui.Feed("World", "http://news.example.org/world.rss"));
                WizzRSS w = Ui.Open();
                TabControl tabs = Ui.Get<TabControl>(w, "tabControl1");
                // The start page is already showing before any click, so Home adds a second tab
                // with the same address rather than reusing the first.
                Assert.Equal("http://www.newsreader-home.example/CSharpWelcome.php", Address(tabs));
                Ui.Click(w, "HomeButton");
                Assert.Equal("Wizz RSS Home", tabs.SelectedTab.Title);
                Assert.Equal("http://www.newsreader-home.example/CSharpWelcome.php", Address(tabs));
                Ui.Click(w, "ForumMenuItem");
                Assert.Equal("Forum", tabs.SelectedTab.Title);
                Assert.Equal("http://www.newsreader-home.example/phpBB2/index.php", Address(tabs));
                w.FeedTree.SelectedNode = Ui.Node(w, "Wizz RSS\\World");
                Ui.Click(w, "ValidateFeed");
                Assert.Equal("Validate", tabs.SelectedTab.Title);
                // The selected feed's URL is percent-encoded into the validator query with
                // lowercase hex escapes.
                Assert.Equal("http://www.feedvalidator.org/check.cgi?url=http%3a%2f%2fnews.example.org%2fworld.rss", Address(tabs));
                // There are four tabs: the start page plus the three opened above.
                Assert.Equal(4, tabs.TabPages.Count);
            });
        }

        [Fact]
        public void TheCloseButtonClosesTheSelectedTabButNotTheLast()
        {
            Ui.Run(() =>
            {
                Ui.Store(Ui.Feed("World", "http://news.example.org/x"));
                WizzRSS w = Ui.Open();
                TabControl tabs = Ui.Get<TabControl>(w, "tabControl1");
                Ui.Click(w, "BlogMenuItem");
                WebBrowser browser = Ui.Get<WebBrowser>(tabs.SelectedTab.Controls[0], "webBrowser");
                TreeNode node = Ui.Node(w, "Wizz RSS\\World");
                // Clicking the feed node opens it in a third tab, and its URL is then tracked in
                // openFeeds.
                Ui.Call(w, "FeedTree_NodeMouseClick", w.FeedTree, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0));
                Assert.True(WizzRSS.openFeeds.ContainsKey("http://news.example.org/x"));
                Button close = tabs.Controls.OfType<Button>().Single();
                // Index 1 is the blog tab, since it was opened right after the start page. The
                // feed tab is at index 2.
                tabs.SelectedIndex = 1;
                close.PerformClick();
                // Closing a tab must dispose its browser, not just hide it.
                Assert.True(browser.IsDisposed);
                // Title and visibility are joined into one string, so a failure shows both at
                // once.
                Assert.Equal("World True", tabs.SelectedTab.Title + " " + tabs.SelectedTab.Visible);
                // Closing the feed tab must also remove its entry from openFeeds.
                close.PerformClick();
                Assert.Empty(WizzRSS.openFeeds);
                Assert.Equal("Wizz RSS Home True", tabs.SelectedTab.Title + " " + tabs.SelectedTab.Visible);
                // With only one tab left, a click must change nothing.
                close.PerformClick();
                Assert.Equal(1, tabs.TabPages.Count);
            });
        }
    }
}
