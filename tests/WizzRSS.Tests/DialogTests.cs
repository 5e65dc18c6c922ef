/*
 * Drives the main window's dialogs end to end inside Ui.Run. Each test seeds a store with Ui.Store
 * and then opens the window with Ui.Open, so the window starts from that store. A dialog is opened
 * through a menu item or button, and Ui.Answer hands it to a callback that fills it and presses a
 * button. Results are read from the static WizzRSS.settings and WizzRSS.feedsManager and from the
 * tree. Where a message box comes up, they are read from the "caption|text" string that Ui.Reply
 * returns. The share test runs a one-connection SMTP responder on a loopback port so the mail the
 * program sends can be read back.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using custcontrols;
using Microsoft.Feeds.Interop;
using Xunit;

namespace WizzRSS.Tests
{
    public class DialogTests
    {
        [Fact]
        public void OptionsOkSetsAndSavesSettingsCancelDoesNot()
        {
            Ui.Run(() =>
            {
                Ui.Store();
                WizzRSS w = Ui.Open();
                // The read-dot image is kept from before OK, so the NotSame check below can prove
                // that choosing Blue replaced it.
                Image red = WizzRSS.readImage;
                int changed = 0;
                // Counts IconChanged raises. The assertions expect exactly 1 after OK and still 1
                // after Cancel.
                w.IconChanged += () => changed++;
                Ui.Answer(() => Ui.Click(w, "OptionsMenuItem"), f =>
                {
                    Ui.Get<ComboBox>(f, "ReadDot").SelectedItem = "Blue";
                    Ui.Get<CheckBox>(f, "OpenItemOnTab").Checked = true;
                    Ui.Get<TextBox>(f, "SmtpHost").Text = "mail.example.org";
                    Ui.Get<NumericUpDown>(f, "SmtpPort").Value = 2525;
                    Ui.Press(f, "OK");
                });
                Settings s = WizzRSS.settings;
                // The fields are joined into one string so a single assertion checks them all.
                // bool.ToString prints True with a capital letter, and the last number is the
                // IconChanged count.
                Assert.Equal("Blue True mail.example.org 2525 1", s.readDot + " " + s.openItemOnTab + " " + s.smtpHost + " " + s.smtpPort + " " + changed);
                Assert.NotSame(red, WizzRSS.readImage);

                // On Cancel, the Yellow choice must reach neither the settings nor IconChanged.
                Ui.Answer(() => Ui.Click(w, "OptionsMenuItem"), f =>
                {
                    Ui.Get<ComboBox>(f, "ReadDot").SelectedItem = "Yellow";
                    Ui.Press(f, "Cancel");
                });
                // Still Blue and still one raise, so Cancel changed nothing.
                Assert.Equal("Blue 1", s.readDot + " " + changed);

                // The file is read only after Ui.Close. The pattern requires the OK values in this
                // element order, and (?s) lets .* span line breaks. The XML writes the bool as
                // lower-case true, unlike the True above.
                Ui.Close(w);
                Assert.Matches("(?s)<readDot>Blue<.*<openItemOnTab>true<.*<smtpHost>mail.example.org<.*<smtpPort>2525<", File.ReadAllText("WizzRSSSettings.xml"));
            });
        }

        [Fact]
        public void PropertiesRenameFeedsAndFolders()
        {
            Ui.Run(() =>
            {
                // The store holds one folder News with one feed World, so the tree path is Wizz
                // RSS\News\World.
                Ui.Store("<folder name=\"News\">" + Ui.Feed("World", "http://news.example.org/x") + "</folder>");
                WizzRSS w = Ui.Open();
                w.FeedTree.SelectedNode = Ui.Node(w, "Wizz RSS\\News\\World");
                // Collects the refusal message, whether the form stayed visible, and the feed's
                // URL. One Equal then proves that a URL without a protocol left the form open and
                // the feed unchanged.
                string noProtocol = null;
                Ui.Answer(() => Ui.Click(w, "Properties"), f =>
                {
                    Ui.Get<TextBox>(f, "NameText").Text = "Earth";
                    Ui.Get<TextBox>(f, "UrlText").Text = "rivers";
                    noProtocol = Ui.Reply(() => Ui.Press(f, "OK")) + f.Visible + ((IFeed)WizzRSS.feedsManager.GetFeed("Wizz RSS\\News\\World")).Url;
                    // This second OK in the same still-open dialog supplies a full URL and is
                    // accepted.
                    Ui.Get<TextBox>(f, "UrlText").Text = "http://news.example.org/world.rss";
                    Ui.Press(f, "OK");
                });
                Assert.Equal("Invalid URL|The feed URL must include the protocol. e.g. http://.Truehttp://news.example.org/x", noProtocol);
                // Looking the node up under its new name checks that the rename reached the tree.
                Ui.Node(w, "Wizz RSS\\News\\Earth");
                Assert.Equal("http://news.example.org/world.rss", ((IFeed)WizzRSS.feedsManager.GetFeed("Wizz RSS\\News\\Earth")).Url);

                // Renaming the folder must carry its child along, so Earth is then found at Wizz
                // RSS\Headlines\Earth.
                w.FeedTree.SelectedNode = Ui.Node(w, "Wizz RSS\\News");
                Ui.Answer(() => Ui.Click(w, "Properties"), f =>
                {
                    Ui.Get<TextBox>(f, "NameText").Text = "Headlines";
                    Ui.Press(f, "OK");
                });
                w.FeedTree.SelectedNode = Ui.Node(w, "Wizz RSS\\Headlines");
                Ui.Node(w, "Wizz RSS\\Headlines\\Earth");

                string refused = null;
                Ui.Answer(() => Ui.Click(w, "Properties"), f =>
                {
                    Ui.Get<TextBox>(f, "NameText").Text = "";
                    // An empty name is refused with a message and the form stays visible; Cancel
                    // then closes it.
                    refused = Ui.Reply(() => Ui.Press(f, "OK")) + f.Visible;
                    Ui.Press(f, "Cancel");
                });
                Assert.Equal("No Name Supplied|Please supply a name.True", refused);
            });
        }

        [Fact]
        public void AFoundFeedDroppedOnAFolderIsSubscribed()
        {
            Ui.Run(() =>
            {
                Ui.Store("<folder name=\"News\">" + Ui.Feed("World", "http://news.example.org/x") + "</folder>");
                WizzRSS w = Ui.Open();
                // Two found feeds. The second has no title, so its node is expected to be named
                // after its URL.
                FoundFeeds found = new FoundFeeds(new ArrayList
                {
                    new foundFeed { feedURL = "http://news.example.org/world.rss", feedTitle = "World" },
                    new foundFeed { feedURL = "http://tech.example.net/atom.xml" }
                });
                found.Show();
                // The test takes links[0] as World and links[1] as the untitled Atom entry, in the
                // order of the list.
                LinkLabel[] links = Ui.All<LinkLabel>(found).ToArray();
                TreeNode news = Ui.Node(w, "Wizz RSS\\News");
                w.FeedTree.Nodes[0].Expand();
                // The LinkLabel itself is wrapped as the drag data and dropped on the News node.
                void Drop(LinkLabel l) => Ui.Drop(w, news, new DataObject(l));

                Drop(links[1]);
                Ui.Node(w, "Wizz RSS\\News\\http://tech.example.net/atom.xml");
                // A second World in News is given the name World1 rather than being refused.
                Drop(links[0]);
                Ui.Node(w, "Wizz RSS\\News\\World1");
                Assert.Equal("http://news.example.org/world.rss", ((IFeed)WizzRSS.feedsManager.GetFeed("Wizz RSS\\News\\World1")).Url);

                // Dropping the same URL a third time brings up "Already Subscribed". News keeps
                // three feeds: the original World, the Atom feed and World1.
                Assert.StartsWith("Already Subscribed|", Ui.Reply(() => Drop(links[0])));
                Assert.Equal(3, ((IFeedsEnum)((IFeedFolder)WizzRSS.feedsManager.GetFolder("Wizz RSS\\News")).Feeds).Count);
            });
        }

        [Fact]
        public void ShareMailsTheFeedsOfAFolderTree()
        {
            Ui.Run(() =>
            {
                // Port 0 lets the OS pick a free port, which is read back from LocalEndpoint and
                // put into smtpPort.
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                string mail = "";
                // Minimal SMTP responder. It sends a 220 greeting and replies 250 to each command,
                // 354 to DATA and 221 to QUIT. It appends every line it receives to mail.
                new Thread(() =>
                {
                    using (TcpClient c = listener.AcceptTcpClient())
                    using (StreamReader r = new StreamReader(c.GetStream()))
                    using (StreamWriter o = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
                    {
                        o.WriteLine("220 test");
                        bool data = false;
                        for (string line; (line = r.ReadLine()) != null;)
                        {
                            mail += line + "\n";
                            // While inside DATA, body lines get no reply until the lone "." line
                            // arrives. That line sets data back to false (it is not "DATA") and is
                            // answered 250.
                            if (!data || line == ".")
                            {
                                data = line == "DATA";
                                o.WriteLine(data ? "354 go" : line == "QUIT" ? "221 bye" : "250 ok");
                            }
                        }
                    }
                }) { IsBackground = true }.Start();

                Ui.Store("<folder name=\"News\">" + Ui.Feed("World", "http://news.example.org/world.rss")
                    + "<folder name=\"Sport\">" + Ui.Feed("Ball", "http://news.example.org/sports.rss") + "</folder></folder>");
                WizzRSS w = Ui.Open();
                WizzRSS.settings.smtpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
                WizzRSS.settings.smtpFromEmail = "me@example.org";
                w.FeedTree.SelectedNode = Ui.Node(w, "Wizz RSS\\News");
                // Before smtpHost is set in this test, sharing is refused with a message that
                // mentions Options. Nothing reaches the listener, so mail stays empty.
                Assert.Contains("Options", Ui.Reply(() => Ui.Click(w, "ShareViaEmail")));
                Assert.Equal("", mail);

                WizzRSS.settings.smtpHost = "127.0.0.1";
                Ui.Answer(() => Ui.Click(w, "ShareViaEmail"), f =>
                {
                    // The share dialog has exactly one TextBox, which takes the recipient.
                    Ui.All<TextBox>(f).Single().Text = "friend@example.org";
                    Ui.Press(f, "OK");
                });
                // The responder fills mail as lines arrive, so waiting for QUIT means the whole
                // conversation is in.
                Ui.WaitFor(() => mail.Contains("QUIT"));
                Assert.Contains("World: http://news.example.org/world.rss", mail);
                // Ball lives in the nested Sport folder, so the mail covers the whole folder tree,
                // not just direct feeds.
                Assert.Contains("Ball: http://news.example.org/sports.rss", mail);
                Assert.Contains("To: friend@example.org", mail);
                listener.Stop();
            });
        }

        [Fact]
        public void WeatherKeepsItsPlaceAndChoices()
        {
            Ui.Run(() =>
            {
                Ui.Store();
                WizzRSS w = Ui.Open();
                Settings s = WizzRSS.settings;
                // The window geometry and language are set before the Weather form opens, and the
                // form is expected to start from them.
                s.wWindowTop = 120; s.wWindowLeft = 140; s.wWindowWidth = 400; s.wWindowHeight = 450; s.language = 1;
                Ui.Click(w, "WeatherButton");
                Weather f = Application.OpenForms.OfType<Weather>().Single();
                // Rectangle takes (x, y, width, height), so left 140 comes before top 120.
                Assert.Equal(new Rectangle(140, 120, 400, 450), f.Bounds);

                // Choosing a country and then a city writes their indices straight into the
                // settings.
                Ui.Get<ComboBox>(f, "CountryBox").SelectedIndex = 1;
                Ui.Get<ComboBox>(f, "CityBox").SelectedIndex = 2;
                Assert.Equal("1 2", s.country + " " + s.city);
                // Reads the private "address" field of the browser. Country 1, city 2 and language
                // 1 give city=Los%20Angeles and lang=fr in the query, as asserted.
                Assert.Equal("http://www.newsreader-home.example/weather.php?city=Los%20Angeles&lang=fr",
                    Ui.Get<System.Uri>(Ui.Get<BrowserControl>(f, "browser"), "address").OriginalString);

                // After moving and closing, the settings hold the new top 70 and left 60, while
                // the size stays 400 by 450.
                f.Location = new Point(60, 70);
                f.Close();
                Assert.Equal("70 60 400 450", s.wWindowTop + " " + s.wWindowLeft + " " + s.wWindowWidth + " " + s.wWindowHeight);
            });
        }
    }
}
