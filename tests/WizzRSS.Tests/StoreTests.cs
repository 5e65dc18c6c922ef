using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Feeds.Interop;
using Xunit;

namespace WizzRSS.Tests
{
    public class StoreTests
    {
        [Fact]
        public void PathsNamesAndUrlsFollowTheTreeAndATakenOneThrows()
        {
            Ui.Run(() =>
            {
                IFeedsManager m = new FeedsManagerClass();
                Assert.Throws<ArgumentException>(() => m.GetFolder("Wizz RSS"));
                IFeedFolder root = (IFeedFolder)((IFeedFolder)m.RootFolder).CreateSubfolder("Wizz RSS");
                IFeedFolder news = (IFeedFolder)root.CreateSubfolder("News");
                IFeed feed = (IFeed)news.CreateFeed("BBC", "http://news.example.org/world.rss");
                Assert.Equal("Wizz RSS\\News\\BBC", feed.Path);
                Assert.Equal("Wizz RSS\\News", ((IFeedFolder)m.GetFolder("Wizz RSS\\News")).Path);
                Assert.True(m.IsSubscribed("http://news.example.org/world.rss"));
                Assert.Throws<ArgumentException>(() => news.CreateFeed("Other", "http://news.example.org/world.rss"));
                Assert.Throws<ArgumentException>(() => news.CreateFeed("BBC", "http://news.example.org/sports.rss"));
                Assert.Throws<ArgumentException>(() => root.CreateSubfolder("News"));
                Assert.Throws<ArgumentException>(() => news.Move("Wizz RSS\\News"));
                Assert.Throws<ArgumentException>(() => m.GetFeed("Wizz RSS\\BBC"));

                feed.Move("Wizz RSS");
                news.Rename("World");
                Assert.Equal("Wizz RSS\\BBC", ((IFeed)m.GetFeed("Wizz RSS\\BBC")).Path);
                Assert.True(new FeedsManagerClass().ExistsFolder("Wizz RSS\\World"));
            });
        }

        [Fact]
        public void ADownloadKeepsTheReadStateAndTheStoreLasts()
        {
            Ui.Run(() =>
            {
                IFeedFolder root = (IFeedFolder)((IFeedFolder)new FeedsManagerClass().RootFolder).CreateSubfolder("Wizz RSS");
                IFeed feed = (IFeed)root.CreateFeed("World", "http://news.example.org/world.rss");
                Ui.WaitFor(() => feed.ItemCount == 3);
                Assert.Equal("World News", feed.Title);
                IFeedItem first = ((IFeedsEnum)feed.Items).Cast<IFeedItem>().First();
                Assert.Equal("Summit opens in Geneva", first.Title);
                first.IsRead = true;
                IFeedItem storm = ((IFeedsEnum)feed.Items).Cast<IFeedItem>().Last();
                Assert.Equal(3000, ((IFeedEnclosure)storm.Enclosure).Length);

                feed.AsyncDownload();
                Ui.Pump(1000);
                Assert.Equal(3, feed.ItemCount);
                Assert.Equal(2, feed.UnreadItemCount);

                IFeed again = (IFeed)new FeedsManagerClass().GetFeed("Wizz RSS\\World");
                Assert.Equal(2, again.UnreadItemCount);
                Assert.True(((IFeedsEnum)again.Items).Cast<IFeedItem>().First().IsRead);
                again.Url = "http://news.example.org/missing.rss";
                again.AsyncDownload();
                Ui.Pump(1000);
                Assert.Equal(3, again.ItemCount);
            });
        }

        [Fact]
        public void EventsArriveInOrderWithTheirPaths()
        {
            Ui.Run(() =>
            {
                IFeedsManager m = new FeedsManagerClass();
                IFeedFolder root = (IFeedFolder)((IFeedFolder)m.RootFolder).CreateSubfolder("Wizz RSS");
                IFeedFolderEvents_Event w = (IFeedFolderEvents_Event)root.GetWatcher(FEEDS_EVENTS_SCOPE.FES_ALL, FEEDS_EVENTS_MASK.FEM_FOLDEREVENTS);
                List<string> seen = new List<string>();
                w.FolderAdded += p => seen.Add("FolderAdded " + p);
                w.FolderRenamed += (p, o) => seen.Add("FolderRenamed " + p + " " + o);
                w.FeedMovedFrom += (p, o) => seen.Add("FeedMovedFrom " + p + " " + o);
                w.FeedMovedTo += (p, o) => seen.Add("FeedMovedTo " + p + " " + o);
                w.FeedDeleted += p => seen.Add("FeedDeleted " + p);
                w.FolderDeleted += p => seen.Add("FolderDeleted " + p);
                IFeedFolder a = (IFeedFolder)root.CreateSubfolder("A");
                IFeed f = (IFeed)root.CreateFeed("F", "http://news.example.org/none.rss");
                a.Rename("B");
                f.Move("Wizz RSS\\B");
                f.Delete();
                root.Delete();
                Ui.WaitFor(() => seen.Count == 6);
                Assert.Equal(new[] { "FolderAdded Wizz RSS\\A", "FolderRenamed Wizz RSS\\B Wizz RSS\\A",
                    "FeedMovedFrom Wizz RSS\\B\\F Wizz RSS\\F", "FeedMovedTo Wizz RSS\\B\\F Wizz RSS\\F",
                    "FeedDeleted Wizz RSS\\B\\F", "FolderDeleted Wizz RSS" }, seen);
            });
        }
    }
}
