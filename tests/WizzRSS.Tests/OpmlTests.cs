/*
 * Round-trips OPML through the main window's export and import menu items. Each test answers the
 * file or URL dialog with Choose or Url, then compares structure as a compact string.
 * Shape(XElement) renders exported outlines in document order. Shape(IFeedFolder) and
 * Shape(TreeNode) render the store and the tree with children sorted ordinally, so the two can be
 * compared regardless of insertion order. Import runs a menu item and waits for its worker,
 * returning the trail of dialog captions and messages that the assertions read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Feeds.Interop;
using Xunit;

namespace WizzRSS.Tests
{
    public class OpmlTests
    {
        /// <summary>
        /// The title "My.Picks" is expected to become a folder named "My Picks". Of the two Gadgets
        /// outlines under Tech, the expected shape keeps one. The titleless Empty outline becomes
        /// an empty folder, and the XML comment adds nothing.
        /// </summary>
        const string Picks = "<opml version=\"1.0\"><head><title>My.Picks</title></head><body>"
            + "<outline text=\"Reading\"><!-- mine --><outline text=\"Tech\"><outline text=\"Gadgets\" type=\"rss\" xmlUrl=\"http://tech.example.net/gadgets.rss\"/>"
            + "<outline text=\"Gadgets\" type=\"rss\" xmlUrl=\"http://tech.example.net/atom.xml\"/></outline></outline>"
            + "<outline text=\"World\" type=\"rss\" xmlUrl=\"http://news.example.org/world.rss\"/><outline text=\"Empty\"/></body></opml>";

        [Fact]
        public void ExportWritesEveryFolderAndFeedOfTheTree()
        {
            Ui.Run(() =>
            {
                Ui.Store(Ui.Feed("Tech", "http://tech.example.net/gadgets.rss") + "<folder name=\"News\"><folder name=\"Local\">"
                    + Ui.Feed("Town", "http://news.example.org/town.rss") + "</folder>" + Ui.Feed("World", "http://news.example.org/world.rss") + "</folder>");
                WizzRSS w = Ui.Open();
                string file = Path.Combine(Ui.Folder, "out.opml");
                // The Save As dialog is answered with Choose, then the success message with OK.
                // The returned trail joins each caption and text, separated by "\n".
                string said = Ui.Answer(() => Ui.Click(w, "OPMLExportMenuItem"), Choose(file), f => Ui.Press(f, "OK"));
                Assert.Equal("Save As|\nOPML Export|OPML exported successfully", said);
                // Within each folder, feeds come before subfolders: Tech before News, and World
                // before Local, all under one Wizz RSS outline.
                Assert.Equal("(Wizz RSS(Tech=http://tech.example.net/gadgets.rss,News(World=http://news.example.org/world.rss,Local(Town=http://news.example.org/town.rss))))",
                    Shape(XDocument.Load(file).Root.Element("body")));
            });
        }

        [Fact]
        public void ImportFromAFileMakesTheTitledFolderAndAgainAddsNothing()
        {
            Ui.Run(() =>
            {
                Ui.Store();
                WizzRSS w = Ui.Open();
                string file = Path.Combine(Ui.Folder, "picks.opml");
                File.WriteAllText(file, Picks);
                const string shape = "My Picks(Empty(),Reading(Tech(Gadgets)),World)";
                // The second pass must give the same shape in the store and in the tree, so a
                // repeated import duplicates nothing.
                for (int i = 0; i < 2; i++)
                {
                    Assert.Equal("Open|", Import(w, "importFromFileToolStripMenuItem", Choose(file)));
                    Assert.Equal(shape, Stored("Wizz RSS\\My Picks"));
                    Ui.Node(w, "Wizz RSS\\My Picks\\Reading\\Tech\\Gadgets");
                    // Lets pending window messages run before the tree is compared with the store.
                    Ui.Pump(500);
                    Assert.Equal("Wizz RSS(" + shape + ")", Shape(w.FeedTree.Nodes[0]));
                }
            });
        }

        [Fact]
        public void ImportFromAUrlMakesTheListsFolder()
        {
            Ui.Run(() =>
            {
                Ui.Store();
                WizzRSS w = Ui.Open();
                Assert.Equal("Import OPML from a URL|", Import(w, "importFromRemoteHostToolStripMenuItem", Url("http://www.newsreader-home.example/lists/starter.opml")));
                Assert.Equal("Starter List(Reading(Blogs(Tech Notes),Sports),World News)", Stored("Wizz RSS\\Starter List"));
                Ui.Node(w, "Wizz RSS\\Starter List\\Reading\\Blogs\\Tech Notes");
            });
        }

        [Fact]
        public void AnInvalidFileOrUrlIsReportedAndAddsNothing()
        {
            Ui.Run(() =>
            {
                Ui.Store();
                WizzRSS w = Ui.Open();
                string file = Path.Combine(Ui.Folder, "bad.opml");
                File.WriteAllText(file, "<opml version=\"1.0\"><head><title>Bad</title></head></opml>");
                // An OPML without a body and a string that is not a URL are each reported. Neither
                // leaves anything in the store or the tree.
                Assert.Equal("Open|\nOPML Import Error|The imported OPML appears to be invalid", Import(w, "importFromFileToolStripMenuItem", Choose(file)));
                Assert.Equal("Import OPML from a URL|\nOPML Url Error|The supplied OPML Url seems to be invalid", Import(w, "importFromRemoteHostToolStripMenuItem", Url("not a url")));
                Assert.Equal("Wizz RSS()", Stored("Wizz RSS"));
                Assert.Equal("Wizz RSS()", Shape(w.FeedTree.Nodes[0]));
            });
        }

        static string Import(WizzRSS w, string item, Action<Form> answer)
        {
            // A MessageBox, even from the import's worker, disables the window and so the button.
            return Ui.Answer(() => { Ui.Click(w, item); Ui.WaitFor(() => w.Enabled && !w.BusyButton.Enabled); }, answer);
        }

        /// <summary>
        /// Types the full path into Mono's managed file dialog and presses its Save or Open button.
        /// </summary>
        static Action<Form> Choose(string path)
        {
            return f =>
            {
                // The managed file dialog's editable combo box, the one with DropDown style, takes
                // the path. Its AcceptButton is then clicked.
                Ui.All<ComboBox>(f).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                ((Button)f.AcceptButton).PerformClick();
            };
        }

        static Action<Form> Url(string url)
        {
            // The form is cast to OPMLUrl to reach UrlText; any other form fails the cast.
            return f => { ((OPMLUrl)f).UrlText.Text = url; Ui.Press(f, "OK"); };
        }

        static string Shape(XElement e)
        {
            string url = (string)e.Attribute("xmlUrl");
            return (string)e.Attribute("text") + (url != null ? "=" + url : "(" + string.Join(",", e.Elements("outline").Select(Shape)) + ")");
        }

        static string Stored(string path) => Shape((IFeedFolder)WizzRSS.feedsManager.GetFolder(path));

        static string Shape(IFeedFolder f)
        {
            // Feed names and subfolder shapes are merged, then sorted ordinally. For example,
            // "Empty()" sorts before "Reading(...)" and "World".
            return f.Name + "(" + string.Join(",", ((IFeedsEnum)f.Feeds).Cast<IFeed>().Select(x => x.Name)
                .Concat(((IFeedsEnum)f.Subfolders).Cast<IFeedFolder>().Select(Shape)).OrderBy(x => x, StringComparer.Ordinal)) + ")";
        }

        static string Shape(TreeNode n)
        {
            // Only nodes with ImageIndex 0 are treated as folders and get parentheses, so an empty
            // folder gives "Empty()". Name is used rather than Text, which keeps unread counts out
            // of the shape.
            return n.Name + (n.ImageIndex != 0 ? "" : "(" + string.Join(",", n.Nodes.Cast<TreeNode>().Select(Shape).OrderBy(x => x, StringComparer.Ordinal)) + ")");
        }
    }
}
