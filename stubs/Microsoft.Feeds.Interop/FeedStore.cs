// Stand-in for the Windows RSS Platform's feed store (Microsoft.Feeds.Interop, a COM server that
// exists only on Windows). A small working store with only the members the program calls: one tree
// of folders and feeds under a root folder, kept in FeedStore.xml in the current folder, feeds
// downloaded with WebRequest and read with System.ServiceModel.Syndication, and the store's events
// posted in order to the thread that asked for the watcher.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel.Syndication;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Feeds.Interop
{
    public enum FEEDS_EVENTS_SCOPE { FES_ALL = 0, FES_SELF_ONLY = 1 }
    public enum FEEDS_EVENTS_MASK { FEM_FOLDEREVENTS = 1, FEM_FEEDEVENTS = 2 }

    public delegate void IFeedFolderEvents_FolderAddedEventHandler(string Path);
    public delegate void IFeedFolderEvents_FolderDeletedEventHandler(string Path);
    public delegate void IFeedFolderEvents_FolderRenamedEventHandler(string Path, string oldPath);
    public delegate void IFeedFolderEvents_FolderMovedFromEventHandler(string Path, string oldPath);
    public delegate void IFeedFolderEvents_FolderMovedToEventHandler(string Path, string oldPath);
    public delegate void IFeedFolderEvents_FeedAddedEventHandler(string Path);
    public delegate void IFeedFolderEvents_FeedDeletedEventHandler(string Path);
    public delegate void IFeedFolderEvents_FeedRenamedEventHandler(string Path, string oldPath);
    public delegate void IFeedFolderEvents_FeedUrlChangedEventHandler(string Path);
    public delegate void IFeedFolderEvents_FeedMovedFromEventHandler(string Path, string oldPath);
    public delegate void IFeedFolderEvents_FeedMovedToEventHandler(string Path, string oldPath);
    public delegate void IFeedFolderEvents_FeedItemCountChangedEventHandler(string Path, int itemCountType);
    public delegate void IFeedEvents_FeedDeletedEventHandler(string Path);
    public delegate void IFeedEvents_FeedItemCountChangedEventHandler(string Path, int itemCountType);

    public interface IFeedFolderEvents_Event
    {
        event IFeedFolderEvents_FolderAddedEventHandler FolderAdded;
        event IFeedFolderEvents_FolderDeletedEventHandler FolderDeleted;
        event IFeedFolderEvents_FolderRenamedEventHandler FolderRenamed;
        event IFeedFolderEvents_FolderMovedFromEventHandler FolderMovedFrom;
        event IFeedFolderEvents_FolderMovedToEventHandler FolderMovedTo;
        event IFeedFolderEvents_FeedAddedEventHandler FeedAdded;
        event IFeedFolderEvents_FeedDeletedEventHandler FeedDeleted;
        event IFeedFolderEvents_FeedRenamedEventHandler FeedRenamed;
        event IFeedFolderEvents_FeedUrlChangedEventHandler FeedUrlChanged;
        event IFeedFolderEvents_FeedMovedFromEventHandler FeedMovedFrom;
        event IFeedFolderEvents_FeedMovedToEventHandler FeedMovedTo;
        event IFeedFolderEvents_FeedItemCountChangedEventHandler FeedItemCountChanged;
    }

    public interface IFeedEvents_Event
    {
        event IFeedEvents_FeedDeletedEventHandler FeedDeleted;
        event IFeedEvents_FeedItemCountChangedEventHandler FeedItemCountChanged;
    }

    public interface IFeedsManager
    {
        object RootFolder { get; }
        object GetFolder(string path);
        object GetFeed(string path);
        bool IsSubscribed(string url);
    }

    public interface IFeedsEnum : IEnumerable
    {
        int Count { get; }
    }

    public interface IFeedFolder
    {
        string Name { get; }
        string Path { get; }
        object Subfolders { get; }
        object Feeds { get; }
        int TotalUnreadItemCount { get; }
        object CreateSubfolder(string name);
        object CreateFeed(string name, string url);
        bool ExistsSubfolder(string name);
        bool ExistsFeed(string name);
        object GetSubfolder(string name);
        void Rename(string name);
        void Move(string newParentPath);
        void Delete();
        object GetWatcher(FEEDS_EVENTS_SCOPE scope, FEEDS_EVENTS_MASK mask);
    }

    public interface IFeed
    {
        string Name { get; }
        string Path { get; }
        string Url { get; set; }
        string Title { get; }
        string Link { get; }
        string Description { get; }
        object Items { get; }
        int ItemCount { get; }
        int UnreadItemCount { get; }
        void MarkAllItemsRead();
        void AsyncDownload();
        void Rename(string name);
        void Move(string newParentPath);
        void Delete();
        object GetWatcher(FEEDS_EVENTS_SCOPE scope, FEEDS_EVENTS_MASK mask);
    }

    public interface IFeedItem
    {
        string Title { get; }
        string Link { get; }
        string Description { get; }
        DateTime PubDate { get; }
        string Author { get; }
        bool IsRead { get; set; }
        object Enclosure { get; }
    }

    public interface IFeedEnclosure
    {
        string Url { get; }
        int Length { get; }
    }

    /// <summary>
    /// Each manager reads the store from FeedStore.xml in the current folder when it is made.
    /// </summary>
    public class FeedsManagerClass : IFeedsManager
    {
        /// <summary>
        /// Each manager reads its own copy of the store from FeedStore.xml in the current folder,
        /// so two managers do not see each other's changes until the file is read again. The
        /// Windows RSS Platform keeps one store per user, and every manager sees it.
        /// </summary>
        readonly Store store = new Store(System.IO.Path.GetFullPath("FeedStore.xml"));

        public object RootFolder { get { return store.Root; } }

        public object GetFolder(string path)
        {
            // A missing folder or feed throws ArgumentException in this stub. The Windows RSS
            // Platform reports such failures through COM, and they reach .NET as COMException.
            return store.Find(path, true) ?? throw new ArgumentException("No folder at " + path);
        }

        public object GetFeed(string path)
        {
            return store.Find(path, false) ?? throw new ArgumentException("No feed at " + path);
        }

        public bool IsSubscribed(string url)
        {
            lock (store) return store.Root.AllFeeds().Any(f => f.url == url);
        }
    }

    class Store
    {
        readonly string file;
        readonly List<Watcher> watchers = new List<Watcher>();
        internal readonly FeedFolder Root;

        internal Store(string file)
        {
            this.file = file;
            Root = new FeedFolder(this, null, "");
            if (System.IO.File.Exists(file))
            {
                Root.Load(XElement.Load(file));
            }
        }

        /// <summary>
        /// A path is the names below the root joined by backslashes; "" is the root folder.
        /// </summary>
        internal StoreNode Find(string path, bool folder)
        {
            lock (this)
            {
                if (path == "")
                {
                    return folder ? Root : null;
                }
                string[] names = path.Split('\\');
                FeedFolder parent = Root;
                for (int i = 0; i < names.Length - 1 && parent != null; i++)
                {
                    parent = parent.folders.Find(f => f.name == names[i]);
                }
                string last = names[names.Length - 1];
                if (parent == null)
                {
                    return null;
                }
                return folder ? (StoreNode)parent.folders.Find(f => f.name == last) : parent.feeds.Find(f => f.name == last);
            }
        }

        internal object Watch(Watcher w)
        {
            lock (this) watchers.Add(w);
            return w;
        }

        /// <summary>
        /// Called under the store's lock after every change: writes the file, then raises the event.
        /// </summary>
        internal void Changed(string ev, string path, string oldPath = null)
        {
            Root.Save().Save(file);
            foreach (Watcher w in watchers)
            {
                w.Raise(ev, path, oldPath);
            }
        }

        internal static XAttribute Attr(string name, object value)
        {
            return value == null ? null : new XAttribute(name, value);
        }
    }

    public abstract class StoreNode
    {
        internal readonly Store store;
        internal FeedFolder parent;
        internal string name;

        internal StoreNode(Store store, FeedFolder parent, string name)
        {
            this.store = store;
            this.parent = parent;
            this.name = name;
        }

        protected abstract string Kind { get; }
        internal abstract bool Taken(FeedFolder folder, string name);
        internal abstract IList Siblings(FeedFolder folder);

        public string Name { get { return name; } }

        public string Path
        {
            get
            {
                lock (store)
                {
                    return parent == null ? "" : parent.parent == null ? name : parent.Path + "\\" + name;
                }
            }
        }

        internal void CheckName(FeedFolder folder, string newName)
        {
            if (string.IsNullOrEmpty(newName) || newName.Contains("\\") || Taken(folder, newName))
            {
                throw new ArgumentException("The name \"" + newName + "\" is not valid or is taken in " + folder.Path);
            }
        }

        public void Rename(string newName)
        {
            lock (store)
            {
                if (newName == name)
                {
                    return;
                }
                CheckName(parent, newName);
                string oldPath = Path;
                name = newName;
                store.Changed(Kind + "Renamed", Path, oldPath);
            }
        }

        public void Move(string newParentPath)
        {
            lock (store)
            {
                FeedFolder target = (FeedFolder)store.Find(newParentPath, true) ?? throw new ArgumentException("No folder at " + newParentPath);
                for (FeedFolder f = target; f != null; f = f.parent)
                {
                    if (f == this)
                    {
                        throw new ArgumentException("A folder cannot move into itself");
                    }
                }
                if (target == parent)
                {
                    return;
                }
                CheckName(target, name);
                string oldPath = Path;
                Siblings(parent).Remove(this);
                parent = target;
                Siblings(target).Add(this);
                store.Changed(Kind + "MovedFrom", Path, oldPath);
                store.Changed(Kind + "MovedTo", Path, oldPath);
            }
        }

        public void Delete()
        {
            lock (store)
            {
                string oldPath = Path;
                Siblings(parent).Remove(this);
                parent = null;
                store.Changed(Kind + "Deleted", oldPath);
            }
        }
    }

    public class FeedFolder : StoreNode, IFeedFolder
    {
        internal readonly List<FeedFolder> folders = new List<FeedFolder>();
        internal readonly List<Feed> feeds = new List<Feed>();

        internal FeedFolder(Store store, FeedFolder parent, string name) : base(store, parent, name) { }

        protected override string Kind { get { return "Folder"; } }
        internal override bool Taken(FeedFolder folder, string name) { return folder.ExistsSubfolder(name); }
        internal override IList Siblings(FeedFolder folder) { return folder.folders; }

        public object Subfolders { get { lock (store) return new FeedsEnum(folders.ToArray()); } }
        public object Feeds { get { lock (store) return new FeedsEnum(feeds.ToArray()); } }

        public int TotalUnreadItemCount
        {
            get { lock (store) return AllFeeds().Sum(f => f.UnreadItemCount); }
        }

        internal IEnumerable<Feed> AllFeeds()
        {
            return feeds.Concat(folders.SelectMany(f => f.AllFeeds()));
        }

        public bool ExistsSubfolder(string name)
        {
            lock (store) return folders.Exists(f => f.name == name);
        }

        public bool ExistsFeed(string name)
        {
            lock (store) return feeds.Exists(f => f.name == name);
        }

        public object GetSubfolder(string name)
        {
            lock (store) return folders.Find(f => f.name == name) ?? throw new ArgumentException("No folder " + name + " in " + Path);
        }

        public object CreateSubfolder(string name)
        {
            lock (store)
            {
                CheckName(this, name);
                FeedFolder folder = new FeedFolder(store, this, name);
                folders.Add(folder);
                store.Changed("FolderAdded", folder.Path);
                return folder;
            }
        }

        public object CreateFeed(string name, string url)
        {
            Feed feed;
            lock (store)
            {
                feed = new Feed(store, this, name) { url = url };
                feed.CheckName(this, name);
                if (store.Root.AllFeeds().Any(f => f.url == url))
                {
                    throw new ArgumentException("Already subscribed to " + url);
                }
                feeds.Add(feed);
                store.Changed("FeedAdded", feed.Path);
            }
            feed.AsyncDownload();
            return feed;
        }

        public object GetWatcher(FEEDS_EVENTS_SCOPE scope, FEEDS_EVENTS_MASK mask)
        {
            // The mask argument is ignored, so this watcher gets both folder and feed events
            // whatever is asked. The Windows RSS Platform raises only the kinds of events the mask
            // selects.
            return store.Watch(new FolderWatcher(Path, scope == FEEDS_EVENTS_SCOPE.FES_ALL));
        }

        internal XElement Save()
        {
            return new XElement("folder", Store.Attr("name", name), folders.Select(f => f.Save()), feeds.Select(f => f.Save()));
        }

        internal void Load(XElement e)
        {
            foreach (XElement f in e.Elements("folder"))
            {
                FeedFolder folder = new FeedFolder(store, this, (string)f.Attribute("name"));
                folder.Load(f);
                folders.Add(folder);
            }
            foreach (XElement f in e.Elements("feed"))
            {
                feeds.Add(new Feed(store, this, f));
            }
        }
    }

    public class Feed : StoreNode, IFeed
    {
        internal string url, title, link, description;
        List<FeedItem> items = new List<FeedItem>();

        internal Feed(Store store, FeedFolder parent, string name) : base(store, parent, name) { }

        internal Feed(Store store, FeedFolder parent, XElement e) : base(store, parent, (string)e.Attribute("name"))
        {
            url = (string)e.Attribute("url");
            title = (string)e.Attribute("title");
            link = (string)e.Attribute("link");
            description = (string)e.Attribute("description");
            items = e.Elements("item").Select(i => new FeedItem(this, i)).ToList();
        }

        protected override string Kind { get { return "Feed"; } }
        internal override bool Taken(FeedFolder folder, string name) { return folder.ExistsFeed(name); }
        internal override IList Siblings(FeedFolder folder) { return folder.feeds; }

        public string Url
        {
            get { return url; }
            set
            {
                lock (store)
                {
                    url = value;
                    store.Changed("FeedUrlChanged", Path);
                }
            }
        }

        public string Title { get { return title; } }
        public string Link { get { return link; } }
        public string Description { get { return description; } }
        public object Items { get { lock (store) return new FeedsEnum(items.ToArray()); } }
        public int ItemCount { get { lock (store) return items.Count; } }
        public int UnreadItemCount { get { lock (store) return items.Count(i => !i.isRead); } }

        public void MarkAllItemsRead()
        {
            lock (store)
            {
                items.ForEach(i => i.isRead = true);
                CountChanged();
            }
        }

        internal void CountChanged()
        {
            if (parent != null)
            {
                store.Changed("FeedItemCountChanged", Path);
            }
        }

        public void AsyncDownload()
        {
            // The download runs on the thread pool with a 15-second timeout, and a failure is
            // dropped without a trace. The Windows RSS Platform downloads through its own engine
            // and records the outcome on the feed in its download status and last download error.
            ThreadPool.QueueUserWorkItem(delegate { Download(); });
        }

        /// <summary>
        /// Items already held keep their read state; new ones are added unread. A failed download
        /// leaves the feed as it was.
        /// </summary>
        void Download()
        {
            SyndicationFeed sf;
            try
            {
                WebRequest request = WebRequest.Create(url);
                request.Timeout = 15000;
                using (WebResponse response = request.GetResponse())
                using (XmlReader reader = XmlReader.Create(response.GetResponseStream()))
                {
                    sf = SyndicationFeed.Load(reader);
                }
            }
            catch (Exception)
            {
                return;
            }

            lock (store)
            {
                title = sf.Title?.Text;
                link = sf.Links.Select(l => l.Uri.ToString()).FirstOrDefault();
                description = sf.Description?.Text;
                List<FeedItem> merged = new List<FeedItem>();
                foreach (SyndicationItem si in sf.Items)
                {
                    FeedItem item = new FeedItem(this, si);
                    FeedItem held = items.Find(i => i.id == item.id);
                    if (held != null)
                    {
                        held.Copy(item);
                        item = held;
                    }
                    merged.Add(item);
                }
                merged.AddRange(items.Where(i => !merged.Contains(i)));
                items = merged;
                CountChanged();
            }
        }

        public object GetWatcher(FEEDS_EVENTS_SCOPE scope, FEEDS_EVENTS_MASK mask)
        {
            // Both scope and mask are ignored here. The watcher always covers only this feed and
            // delivers only its delete and item-count events.
            return store.Watch(new FeedWatcher(Path));
        }

        internal XElement Save()
        {
            return new XElement("feed", Store.Attr("name", name), Store.Attr("url", url), Store.Attr("title", title),
                Store.Attr("link", link), Store.Attr("description", description), items.Select(i => i.Save()));
        }
    }

    public class FeedItem : IFeedItem
    {
        readonly Feed feed;
        internal string id, title, link, description, author;
        internal DateTime pubDate;
        internal bool isRead;
        internal FeedEnclosure enclosure;

        internal FeedItem(Feed feed, SyndicationItem si)
        {
            this.feed = feed;
            link = si.Links.Where(l => l.RelationshipType != "enclosure").Select(l => l.Uri.ToString()).FirstOrDefault();
            title = si.Title?.Text;
            id = si.Id ?? link ?? title;
            description = si.Summary?.Text ?? (si.Content as TextSyndicationContent)?.Text;
            author = si.Authors.Select(a => a.Name ?? a.Email).FirstOrDefault();
            pubDate = (si.PublishDate != DateTimeOffset.MinValue ? si.PublishDate : si.LastUpdatedTime).UtcDateTime;
            SyndicationLink enc = si.Links.FirstOrDefault(l => l.RelationshipType == "enclosure");
            if (enc != null)
            {
                enclosure = new FeedEnclosure { url = enc.Uri.ToString(), length = (int)enc.Length };
            }
        }

        internal FeedItem(Feed feed, XElement e)
        {
            this.feed = feed;
            id = (string)e.Attribute("id");
            title = (string)e.Attribute("title");
            link = (string)e.Attribute("link");
            description = (string)e.Attribute("description");
            author = (string)e.Attribute("author");
            pubDate = (DateTime)e.Attribute("pubDate");
            isRead = (bool)e.Attribute("read");
            XElement enc = e.Element("enclosure");
            if (enc != null)
            {
                enclosure = new FeedEnclosure { url = (string)enc.Attribute("url"), length = (int)enc.Attribute("length") };
            }
        }

        internal void Copy(FeedItem from)
        {
            title = from.title;
            link = from.link;
            description = from.description;
            author = from.author;
            pubDate = from.pubDate;
            enclosure = from.enclosure;
        }

        public string Title { get { return title; } }
        public string Link { get { return link; } }
        public string Description { get { return description; } }
        public DateTime PubDate { get { return pubDate; } }
        public string Author { get { return author; } }
        public object Enclosure { get { return enclosure; } }

        public bool IsRead
        {
            get { return isRead; }
            set
            {
                lock (feed.store)
                {
                    if (isRead != value)
                    {
                        isRead = value;
                        feed.CountChanged();
                    }
                }
            }
        }

        internal XElement Save()
        {
            return new XElement("item", Store.Attr("id", id), Store.Attr("title", title), Store.Attr("link", link),
                Store.Attr("description", description), Store.Attr("author", author), new XAttribute("pubDate", pubDate),
                new XAttribute("read", isRead), enclosure == null ? null : new XElement("enclosure",
                    Store.Attr("url", enclosure.url), new XAttribute("length", enclosure.length)));
        }
    }

    public class FeedEnclosure : IFeedEnclosure
    {
        internal string url;
        internal int length;

        public string Url { get { return url; } }
        public int Length { get { return length; } }
    }

    class FeedsEnum : IFeedsEnum
    {
        readonly Array list;

        internal FeedsEnum(Array list) { this.list = list; }

        public int Count { get { return list.Length; } }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>
    /// Events reach a watcher when they concern its path (and, with FES_ALL, anything below it), in
    /// order, on the SynchronizationContext of the thread that asked for it. A watcher follows its
    /// own item when that is renamed or moved, and falls silent when it is deleted.
    /// </summary>
    abstract class Watcher
    {
        readonly SynchronizationContext context = SynchronizationContext.Current ?? new SynchronizationContext();
        readonly bool below;
        string watched;

        protected Watcher(string path, bool below)
        {
            watched = path;
            this.below = below;
        }

        internal void Raise(string ev, string path, string oldPath)
        {
            if (watched == null)
            {
                return;
            }
            string about = ev.EndsWith("MovedFrom") ? oldPath : path;
            if (about == watched || below && (watched == "" || about.StartsWith(watched + "\\")))
            {
                context.Post(delegate { Fire(ev, path, oldPath); }, null);
            }
            if ((ev.EndsWith("Renamed") || ev.EndsWith("MovedFrom")) && oldPath == watched)
            {
                watched = path;
            }
            else if (ev.EndsWith("Deleted") && path == watched)
            {
                watched = null;
            }
        }

        protected abstract void Fire(string ev, string path, string oldPath);
    }

    class FolderWatcher : Watcher, IFeedFolderEvents_Event
    {
        internal FolderWatcher(string path, bool below) : base(path, below) { }

        public event IFeedFolderEvents_FolderAddedEventHandler FolderAdded;
        public event IFeedFolderEvents_FolderDeletedEventHandler FolderDeleted;
        public event IFeedFolderEvents_FolderRenamedEventHandler FolderRenamed;
        public event IFeedFolderEvents_FolderMovedFromEventHandler FolderMovedFrom;
        public event IFeedFolderEvents_FolderMovedToEventHandler FolderMovedTo;
        public event IFeedFolderEvents_FeedAddedEventHandler FeedAdded;
        public event IFeedFolderEvents_FeedDeletedEventHandler FeedDeleted;
        public event IFeedFolderEvents_FeedRenamedEventHandler FeedRenamed;
        public event IFeedFolderEvents_FeedUrlChangedEventHandler FeedUrlChanged;
        public event IFeedFolderEvents_FeedMovedFromEventHandler FeedMovedFrom;
        public event IFeedFolderEvents_FeedMovedToEventHandler FeedMovedTo;
        public event IFeedFolderEvents_FeedItemCountChangedEventHandler FeedItemCountChanged;

        protected override void Fire(string ev, string path, string oldPath)
        {
            switch (ev)
            {
                case "FolderAdded": FolderAdded?.Invoke(path); break;
                case "FolderDeleted": FolderDeleted?.Invoke(path); break;
                case "FolderRenamed": FolderRenamed?.Invoke(path, oldPath); break;
                case "FolderMovedFrom": FolderMovedFrom?.Invoke(path, oldPath); break;
                case "FolderMovedTo": FolderMovedTo?.Invoke(path, oldPath); break;
                case "FeedAdded": FeedAdded?.Invoke(path); break;
                case "FeedDeleted": FeedDeleted?.Invoke(path); break;
                case "FeedRenamed": FeedRenamed?.Invoke(path, oldPath); break;
                case "FeedUrlChanged": FeedUrlChanged?.Invoke(path); break;
                case "FeedMovedFrom": FeedMovedFrom?.Invoke(path, oldPath); break;
                case "FeedMovedTo": FeedMovedTo?.Invoke(path, oldPath); break;
                case "FeedItemCountChanged": FeedItemCountChanged?.Invoke(path, 3); break;
            }
        }
    }

    class FeedWatcher : Watcher, IFeedEvents_Event
    {
        internal FeedWatcher(string path) : base(path, false) { }

        public event IFeedEvents_FeedDeletedEventHandler FeedDeleted;
        public event IFeedEvents_FeedItemCountChangedEventHandler FeedItemCountChanged;

        protected override void Fire(string ev, string path, string oldPath)
        {
            switch (ev)
            {
                case "FeedDeleted": FeedDeleted?.Invoke(path); break;
                case "FeedItemCountChanged": FeedItemCountChanged?.Invoke(path, 3); break;
            }
        }
    }
}
