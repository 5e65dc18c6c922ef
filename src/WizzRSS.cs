/*
 * A feed reader's main window, built over the Windows feed store. The constructor loads saved
 * settings, restores the window layout and opens the home page in the first tab. WizzRSS_Load then
 * gets the feeds manager and the app's root folder, and WizzRSS_Shown builds the tree. Each tree
 * node holds its IFeedFolder or IFeed in Tag, marks folders with ImageIndex 0, and uses the store
 * name as its Name, so getNodePath can rebuild a store path from a node. A watcher on the root
 * keeps the tree in step with the store, and feed tabs are tracked by URL in openFeeds; closing
 * the form writes the settings back, including which folders are expanded.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Web;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.IO;

using Microsoft.Feeds.Interop;
using Crownwood.Magic.Controls;
using custcontrols;
using WizzRSS.Properties;
using TabPage = Crownwood.Magic.Controls.TabPage;

namespace WizzRSS
{
    public partial class WizzRSS : Form
    {
        /// <summary>
        /// Read in the constructor and written back in WizzRSS_FormClosed. Being public and static,
        /// it is visible to any code in the program, not only to this form.
        /// </summary>
        public static Settings   settings;
        /// <summary>
        /// Chosen in the constructor from settings.readDot. If readDot matches none of the five
        /// names in the switch, the constructor leaves this field as it was.
        /// </summary>
        public static System.Drawing.Image readImage;
        /// <summary>
        /// Signature for the handlers that IconChanged collects. They take no arguments and return
        /// nothing.
        /// </summary>
        public delegate void IconChangeHandler();
        /// <summary>
        /// Backing list for the IconChanged event. It is invoked by OnIconChanged and by markDone,
        /// and is null while nobody is subscribed.
        /// </summary>
        IconChangeHandler iconChangedHandler;
       
        /// <summary>
        /// Event source returned by GetWatcher in attachWatchers. All twelve store handlers are
        /// attached to it, and it is replaced only when attachWatchers runs again.
        /// </summary>
        private IFeedFolderEvents_Event watcher;
        /// <summary>
        /// Direction for markItems and markFeed: true marks items read, false marks them unread.
        /// The two menu handlers set it before they start the worker, which reads it while it runs.
        /// </summary>
        public bool markFlag;
        /// <summary>
        /// Maps a feed URL to the TabPage showing that feed. openFeed and the folder click use it
        /// to select an existing tab instead of opening a second one. closeTabPage and
        /// tabControl1_ClosePressed remove entries, using the tab's Tag as the key.
        /// </summary>
        public static Hashtable openFeeds;
        /// <summary>
        /// The app's top folder in the store. It stays null if WizzRSS_Load cannot find it, and
        /// PopulateTreeWithFeeds then creates it.
        /// </summary>
        IFeedFolder rootFolder = null;
        /// <summary>
        /// Folder that ImportFeedData adds feeds to. Each category line in the import switches it
        /// to that category's subfolder.
        /// </summary>
        IFeedFolder currentFolder = null;
        /// <summary>
        /// Page shown in the first tab. It is also the home URL that GetStockTabPage gives every
        /// stock tab.
        /// </summary>
        string welcomeURL = "http://www.newsreader-home.example/CSharpWelcome.php";
        /// <summary>
        /// prevNode is the node last highlighted during a drag, so FeedTree_DragOver can restore
        /// its colours once the pointer leaves it. currentNode is set by the mark handlers.
        /// </summary>
        TreeNode prevNode, currentNode;
        /// <summary>
        /// Created in WizzRSS_Load and released in WizzRSS_FormClosed. It is static and public, so
        /// other classes can reach it.
        /// </summary>
        public static IFeedsManager feedsManager;
        /// <summary>
        /// Stops attachWatchers from running twice for the same root. watcher_FolderDeleted clears
        /// it so that a recreated root gets a watcher of its own.
        /// </summary>
        private bool watchersAttached = false;

                
        /// <summary>
        /// Constructor. The order matters: designer controls first, then settings, then the layout
        /// and the home tab, all of which depend on what came before.
        /// </summary>
        public WizzRSS()
        {
            // Creates every control used below, so it must run before anything touches FeedTree,
            // splitContainer1 or browserControl1.
            InitializeComponent();

            // Override the TreeView's default node sorting algorithm
            FeedTree.TreeViewNodeSorter = new NodeSorter();

            // HashTable of open feeds, used to prevent duplicate tabs
            openFeeds = new Hashtable();

            // Deserialize settings file
            try
            {
                // The settings file is found by a relative name, so it is read from and written to
                // the process's current directory.
                XmlSerializer x = new XmlSerializer(typeof(Settings));
                using (FileStream myFile = new FileStream("WizzRSSSettings.xml", FileMode.Open))
                {
                    // A reader over the open file stream. It is not disposed on its own, but the
                    // using block closes the stream beneath it.
                    System.Xml.XmlTextReader myReader = new System.Xml.XmlTextReader(myFile);
                    // A settings file that contains a DTD makes the reader throw. That lands in
                    // the catch below and the defaults are used.
                    myReader.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                    // Settings is deserialized from XML. Any fields missing from the file keep
                    // whatever values the Settings constructor gives them.
                    settings = (Settings)x.Deserialize(myReader);
                }
            }
            catch (Exception)
            {
                // A missing, unreadable or malformed file gives a fresh Settings object, so the
                // rest of the constructor always has settings to read.
                settings = new Settings();
            }

            // Set the icon appropriately
            switch (settings.readDot)
            {
                // Maps the saved colour name to one of the bundled dot images. The match is exact
                // and case-sensitive, so "red" selects nothing.
                case "Red":
                    WizzRSS.readImage = global::WizzRSS.Properties.Resources.Red;
                    break;
                case "Blue":
                    WizzRSS.readImage = global::WizzRSS.Properties.Resources.Blue;
                    break;
                case "Purple":
                    WizzRSS.readImage = global::WizzRSS.Properties.Resources.Purple;
                    break;
                case "Yellow":
                    WizzRSS.readImage = global::WizzRSS.Properties.Resources.Yellow;
                    break;
                case "None":
                    WizzRSS.readImage = global::WizzRSS.Properties.Resources.None;
                    break;
            }

            // Set window position and splitter distance
            this.Top = settings.windowTop;
            // The designer sets StartPosition to Manual, so these saved coordinates are kept
            // rather than replaced by a default placement.
            this.Left = settings.windowLeft;
            this.Width = settings.windowWidth;
            this.Height = settings.windowHeight;
            // Restores the sidebar width. The designer fixes Panel1, so this width holds when the
            // window is resized.
            splitContainer1.SplitterDistance = settings.sidebarWidth;
            // Restores whether the sidebar is hidden. WizzRSS_FormClosed saves this state from
            // ToggleButton.Checked, not from the panel itself.
            splitContainer1.Panel1Collapsed = settings.sidebarHidden;
            // ToggleButton.Checked always mirrors Panel1Collapsed; ToggleButton_Click keeps the
            // two in step.
            ToggleButton.Checked = settings.sidebarHidden;

            // Initialise internal favicon code
            FeedTree.ImageList = FaviconGetter.TreeImageList;
            // The tree is pointed at the shared favicon image list before the list is initialised.
            FaviconGetter.InitImageList();

            // Sets up the first, designer-made tab. Its browser gets the same tooltip and home URL
            // that GetStockTabPage gives every stock tab.
            browserControl1.SetToolTip("Wizz RSS Home Page");
            browserControl1.GetFavicon(welcomeURL, tabPage1);
            browserControl1.SetHomeURL(welcomeURL);
            // Starts navigation last, once the favicon request and the home URL are in place.
            browserControl1.GotoUrl(new Uri(welcomeURL));
        }

        /// <summary>
        /// Opens a new tab every time it is clicked. GetStockTabPage does not look at openFeeds, so
        /// repeated clicks add more home tabs.
        /// </summary>
        private void HomeButton_Click(object sender, EventArgs e)
        {
            GetStockTabPage("Wizz RSS Home", welcomeURL);
        }

        /// <summary>
        /// Flips the sidebar and sets the button's checked state to match. WizzRSS_FormClosed saves
        /// that state as sidebarHidden.
        /// </summary>
        private void ToggleButton_Click(object sender, EventArgs e)
        {
            if (splitContainer1.Panel1Collapsed)
            {
                splitContainer1.Panel1Collapsed = false;
                ToggleButton.Checked = false;
            }
            else
            {
                splitContainer1.Panel1Collapsed = true;
                ToggleButton.Checked = true;
            }
        }

        #region Toolbar handling
        /// <summary>
        /// Each menu item here opens its page in a fresh stock tab through GetStockTabPage.
        /// </summary>
        private void DonationMenuItem_Click(object sender, EventArgs e)
        {
            GetStockTabPage("Donation", "http://www.newsreader-home.example/donate.php");
        }

        private void FeedbackMenuItem_Click(object sender, EventArgs e)
        {
            GetStockTabPage("Feedback", "http://www.newsreader-home.example/feedback.php");
        }

        private void ForumMenuItem_Click(object sender, EventArgs e)
        {
            GetStockTabPage("Forum", "http://www.newsreader-home.example/phpBB2/index.php");
        }

        private void HelpMenuItem_Click(object sender, EventArgs e)
        {
            GetStockTabPage("Help", "http://www.newsreader-home.example/feedback.php");
        }

        private void BlogMenuItem_Click(object sender, EventArgs e)
        {
            GetStockTabPage("Blog", "http://blog.newsreader-home.example/");
        }

        /// <summary>
        /// The Options dialog gets this form as its owner argument.
        /// </summary>
        private void OptionsMenuItem_Click(object sender, EventArgs e)
        {
            Options o = new Options(this);
            // Modal dialog. The call returns only after the user closes it.
            o.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
            o.Dispose();
        }
        #endregion

        /// <summary>
        /// Points currentFolder at the root before importing, so any feed lines that come before
        /// the first category line go straight into the root.
        /// </summary>
        private void ImportPublicMenuItem_Click(object sender, EventArgs e)
        {
            currentFolder = rootFolder;
            ImportFeeds();
        }
        
        /// <summary>
        /// Removes the tab's openFeeds entry, using the tab's Tag as the key, and then removes the
        /// tab. Feed tabs carry their URL in Tag, and Hashtable.Remove throws on a null key.
        /// </summary>
        public void closeTabPage(TabPage tabPage)
        {
            openFeeds.Remove(tabPage.Tag);
            tabControl1.TabPages.Remove(tabPage);
        }

        /// <summary>
        /// Opens a page in a new browser tab. It is not recorded in openFeeds, so the same page can
        /// be opened more than once. homeurl can differ from the first page loaded.
        /// </summary>
        public void OpenTabPage(string title, string url, string homeurl)
        {
            TabPage tabPage = new TabPage();
            // Need to HtmlDecode the title because WinForms just uses it as
            // plain text to be set onto the window caption.
            tabPage.Title = HttpUtility.HtmlDecode(title);
            
            BrowserControl browserControl = new BrowserControl();
            browserControl.Dock = DockStyle.Fill;
            browserControl.GetFavicon(url, tabPage);
            browserControl.SetHomeURL(homeurl);
            // The tab is marked selected before it is added, so it comes to the front when added.
            tabPage.Selected = true;
            tabPage.Controls.Add(browserControl);
            tabControl1.TabPages.Add(tabPage);
            // Navigation starts only after the tab is in the control.
            browserControl.GotoUrl(new Uri(url));
        }

        /// <summary>
        /// Updates a folder node's label and font from its unread count, then repeats for each
        /// ancestor up to the root. For example, a folder named "News" with 3 unread items shows
        /// "News (3)" in bold.
        /// </summary>
        public void setFolderText(TreeNode tn)
        {
            // The node's Tag must be an IFeedFolder. Calling this on a feed node throws on the
            // cast.
            IFeedFolder ifd = (IFeedFolder)tn.Tag;

            if (ifd.TotalUnreadItemCount == 0)
            {
                tn.NodeFont = new Font(FeedTree.Font, FontStyle.Regular);
                tn.Text = tn.Name;
            }
            else
            {
                tn.NodeFont = new Font(FeedTree.Font, FontStyle.Bold);
                tn.Text = tn.Name + " (" + ifd.TotalUnreadItemCount + ")";
            }

            if (tn.Parent != null)
            {
                // Parents are refreshed because their totals include this folder's items. The
                // recursion stops at the root, which has no Parent.
                setFolderText(tn.Parent);
            }
        }

        // Icon change event
        public event IconChangeHandler IconChanged
        {
            // Custom accessors add and remove handlers on the private delegate field, which
            // OnIconChanged and markDone invoke.
            add
            {
                iconChangedHandler += value;
            }
	        remove
            {
                iconChangedHandler -= value;
            }
        }

        /// <summary>
        /// Runs every IconChanged subscriber. If there are none, it does nothing.
        /// </summary>
        public void OnIconChanged()
        {
            if (iconChangedHandler != null)
            {
                iconChangedHandler();
            }
        }

        /// <summary>
        /// Closes the selected tab, but only when more than one tab is open, so the last tab can
        /// never be closed. A non-null Tag marks a feed tab, whose first control is a FeedControl;
        /// any other tab holds a BrowserControl.
        /// </summary>
        private void tabControl1_ClosePressed(object sender, EventArgs e)
        {
            if (tabControl1.TabPages.Count > 1)
            {
                if (tabControl1.TabPages[tabControl1.SelectedIndex].Tag != null)
                {
                    FeedControl fc = (FeedControl)tabControl1.TabPages[tabControl1.SelectedIndex].Controls[0];
                    // The feed control cleans up, and its URL is dropped from openFeeds, so a
                    // later click on that feed opens a fresh tab.
                    fc.cleanUp();
                    openFeeds.Remove(tabControl1.TabPages[tabControl1.SelectedIndex].Tag);
                }
                else
                {
                    BrowserControl bc = (BrowserControl)tabControl1.TabPages[tabControl1.SelectedIndex].Controls[0];
                    // Browser tabs release their browser before the tab is removed.
                    bc.browserDispose();
                }
                // SelectedIndex is read again here, still pointing at the tab handled above,
                // because nothing has changed the selection yet.
                tabControl1.TabPages.RemoveAt(tabControl1.SelectedIndex);
            }
        }

        /// <summary>
        /// Opens a fixed page in a new browser tab with no duplicate check. The tooltip and home
        /// URL are always those of the welcome page, whatever url is.
        /// </summary>
        private void GetStockTabPage(string title, string url)
        {
            TabPage tabPage = new TabPage();
            tabPage.Title = title;
            BrowserControl browserControl = new BrowserControl();
            browserControl.Dock = DockStyle.Fill;
            browserControl.SetToolTip("Wizz RSS Home Page");
            browserControl.GetFavicon(url, tabPage);
            browserControl.SetHomeURL(welcomeURL);
            tabPage.Selected = true;
            tabPage.Controls.Add(browserControl);
            tabControl1.TabPages.Add(tabPage);
            browserControl.GotoUrl(new Uri(url));
        }

        /// <summary>
        /// Runs before Shown, so feedsManager exists by the time PopulateTreeWithFeeds runs.
        /// </summary>
        private void WizzRSS_Load(object sender, EventArgs e)
        {
            // Initialise the feed manager 
            feedsManager = new FeedsManagerClass();
            
            try
            {
                // If the root folder is missing, the store throws. The exception is ignored and
                // rootFolder stays null, which makes PopulateTreeWithFeeds create the folder.
                rootFolder = (IFeedFolder) feedsManager.GetFolder("Wizz RSS");
            }
            catch (Exception)
            {
            }
        }

        #region Change handlers

        /// <summary>
        /// A feed was renamed in the store. The node still carries the old name, so it is found by
        /// the old path's last segment. For example, oldPath "R\News\Tech" gives "Tech".
        /// </summary>
        private void watcher_FeedRenamed(string path, string oldPath)
        {
            // Get the filename
            string xname = oldPath.Substring(oldPath.LastIndexOf("\\") + 1);

            // Now find all nodes that could be formerly (or currently) bound to it
            TreeNode[] foundNodes = FeedTree.Nodes.Find(xname, true);
            // Nodes.Find with true searches every level by Name. Folders and feeds can share a
            // name, so more than one node can match.
            TreeNode realNode = null;

            // If there's only one found node then we can safely assume that's the correct one
            if (foundNodes.Length == 1)
            {
                // When there is exactly one match, it is used without checking whether it is a
                // feed.
                realNode = foundNodes[0];
            }
            else
            {
                // Look for the node that is bound to this feed
                foreach (TreeNode n in foundNodes)
                {
                    // Skips folders, which always have ImageIndex 0.
                    if (n.ImageIndex != 0)
                    {
                        // The node's Name is still the old name, so its rebuilt path is compared
                        // with oldPath.
                        if (getNodePath(n) == oldPath)
                        {
                            realNode = n;
                            break;
                        }
                    }
                }
            }

            // If no node matches, the event changes nothing in the tree.
            if (realNode != null)
            {
                // Fix the tag
                IFeed f = (IFeed) feedsManager.GetFeed(path);
                // The Tag is swapped for the object at the new path, because the old one refers to
                // the old path.
                realNode.Tag = f;

                // Fix the name
                realNode.Name = f.Name;

                // Set the text appropriately
                setNodeText(realNode);

                // And of course re-sort the tree
                FeedTree.Sort();
            }
        }

        /// <summary>
        /// Each of these handlers passes the event to a handler class. The last argument is false
        /// for feeds and true for folders.
        /// </summary>
        private void watcher_FeedDeleted(string path)
        {
            new DeleteWatcherHandler(path, this, false);
        }

        /// <summary>
        /// The tree change for a new feed is made by AddWatcherHandler, not here.
        /// </summary>
        private void watcher_FeedAdded(string path)
        {
            new AddWatcherHandler(path, this, false);
        }

        private void watcher_FeedMovedFrom(string path, string oldPath)
        {
            // Handles a feed leaving a folder under the root, with its new and old paths.
            new MoveWatcherHandler(path, oldPath, this, false);
        }

        /// <summary>
        /// Moves whose old path starts with the root folder's name are skipped here and left to
        /// watcher_FeedMovedFrom, so a move inside the tree is handled only once. Only feeds
        /// arriving from elsewhere in the store are handled here.
        /// </summary>
        private void watcher_FeedMovedTo(string path, string oldPath)
        {
            // Local folders are managed by the MoveTo event
            if (!oldPath.StartsWith("Wizz RSS"))
            {
                new MoveWatcherHandler(path, oldPath, this, false);
            }
        }

        /// <summary>
        /// The feed's URL changed but its path did not, so nodes are matched on the path stored in
        /// their current Tag.
        /// </summary>
        private void watcher_FeedUrlChanged(string path)
        {
            // Get the filename
            string xname = path.Substring(path.LastIndexOf("\\") + 1);

            // Now find all nodes that could be formerly (or currently) bound to it
            TreeNode[] foundNodes = FeedTree.Nodes.Find(xname, true);
            TreeNode realNode = null;

            // If there's only one found node then we can safely assume that's the correct one
            if (foundNodes.Length == 1)
            {
                realNode = foundNodes[0];
            }
            else
            {
                // Look for the node that is bound to this feed
                foreach (TreeNode n in foundNodes)
                {
                    // Skips folders, whose Tag is an IFeedFolder and would fail the IFeed cast
                    // below.
                    if (n.ImageIndex != 0)
                    {
                        // Get the feed object stored in the tag
                        IFeed f = (IFeed) n.Tag;
                        // Check if the path strings match
                        if (f.Path == path)
                        {
                            realNode = n;
                            break;
                        }
                    }
                }
            }

            // Only the Tag is replaced. The node's name and text stay as they are.
            if (realNode != null)
            {
                // Set the new tag
                realNode.Tag = feedsManager.GetFeed(path);
            }
        }

        /// <summary>
        /// itemCountType is not read. Every count change is passed to CountChangeWatcherHandler.
        /// </summary>
        public void watcher_FeedItemCountChanged(string path, int itemCountType)
        {
            new CountChangeWatcherHandler(path, this, false);
        }

        /// <summary>
        /// If the root folder itself was deleted, a new one is created and the whole tree is
        /// rebuilt. Any other folder is left to DeleteWatcherHandler.
        /// </summary>
        private void watcher_FolderDeleted(string path)
        {
            if (path == "Wizz RSS")
            {
                // The root folder was deleted so rebuild it
                IFeedFolder ff = (IFeedFolder)feedsManager.RootFolder;
                // The new root replaces the old one. The old watcher came from the deleted folder.
                rootFolder = (IFeedFolder)ff.CreateSubfolder("Wizz RSS");
                // Clearing the guard makes PopulateTreeWithFeeds attach a watcher to the new root.
                watchersAttached = false;
                PopulateTreeWithFeeds();
            }
            else
            {
                new DeleteWatcherHandler(path, this, true);
            }
        }

        /// <summary>
        /// Same matching as watcher_FeedRenamed, but limited to folder nodes. A rename changes the
        /// path of everything below the folder, so the nodes under it are rebound as well.
        /// </summary>
        private void watcher_FolderRenamed(string path, string oldPath)
        {
            // Get the folder name
            string xname = oldPath.Substring(oldPath.LastIndexOf("\\") + 1);

            // Find all nodes that could be bound to this
            TreeNode[] foundNodes = FeedTree.Nodes.Find(xname, true);
            TreeNode realNode = null;

            // If there's only one result then we can safely assume that it's the right one
            if (foundNodes.Length == 1)
            {
                realNode = foundNodes[0];
            }
            else
            {
                // Find the folder that's bound to this event
                foreach (TreeNode n in foundNodes)
                {
                    // Only folder nodes, with ImageIndex 0, can match a folder rename.
                    if (n.ImageIndex == 0)
                    {
                        if (getNodePath(n) == oldPath)
                        {
                            realNode = n;
                            break;
                        }
                    }
                }
            }

            if (realNode != null)
            {
                // Attach the correct tag
                IFeedFolder ff = (IFeedFolder)feedsManager.GetFolder(path);
                // Rebinds the node before the rename is applied, so setFolderText reads counts
                // from the current folder object.
                realNode.Tag = ff;
                // Correct the folder name
                realNode.Name = ff.Name;
                // Set the folder text
                setFolderText(realNode);
                // Attach the correct tags to all the subfolders
                fixSubNodes(realNode);
                // And re-sort the tree
                FeedTree.Sort();
            }
        }

        /// <summary>
        /// Handles a folder leaving a parent under the root.
        /// </summary>
        private void watcher_FolderMovedFrom(string path, string oldPath)
        {
            new MoveWatcherHandler(path, oldPath, this, true);
        }

        /// <summary>
        /// Skips moves whose old path lies under the root, as watcher_FeedMovedTo does, so only
        /// folders arriving from outside are handled here.
        /// </summary>
        private void watcher_FolderMovedTo(string path, string oldPath)
        {
            // This is managing only the local folders so we don't want a double event
            if (!oldPath.StartsWith("Wizz RSS"))
            {
                new MoveWatcherHandler(path, oldPath, this, true);
            }
        }

        /// <summary>
        /// The tree change for a new folder is made by AddWatcherHandler.
        /// </summary>
        private void watcher_FolderAdded(string path)
        {
            new AddWatcherHandler(path, this, true);
        }

        /// <summary>
        /// Builds a store path by walking from the node up to the root and joining each Name with a
        /// backslash. For example, "Tech" under "News" under root "R" gives "R\News\Tech".
        /// </summary>
        internal string getNodePath(TreeNode node)
        {
            string ret = node.Name;

            while (node.Parent != null)
            {
                node = node.Parent;
                ret = node.Name + "\\" + ret;
            }

            return ret;
        }

        /// <summary>
        /// Walks every node below the given one and re-fetches its store object by its current
        /// path. Folder nodes recurse into their children. Each node's Name must already hold the
        /// current name, or the lookup uses a stale path.
        /// </summary>
        private void fixSubNodes(TreeNode node)
        {
            foreach (TreeNode n in node.Nodes)
            {
                // If it's a folder then set the node tag and then call itself to fix subnodes
                if (n.ImageIndex == 0)
                {
                    n.Tag = feedsManager.GetFolder(getNodePath(n));
                    fixSubNodes(n);
                }
                else
                {
                    n.Tag = feedsManager.GetFeed(getNodePath(n));
                }
            }
        }
        #endregion

        /// <summary>
        /// Follows the store's events for the root folder and everything below it.
        /// </summary>
        private void attachWatchers()
        {
            watcher = (IFeedFolderEvents_Event)rootFolder.GetWatcher(FEEDS_EVENTS_SCOPE.FES_ALL, FEEDS_EVENTS_MASK.FEM_FOLDEREVENTS | FEEDS_EVENTS_MASK.FEM_FEEDEVENTS);
            watcher.FolderAdded += watcher_FolderAdded;
            watcher.FolderDeleted += watcher_FolderDeleted;
            watcher.FolderRenamed += watcher_FolderRenamed;
            watcher.FolderMovedFrom += watcher_FolderMovedFrom;
            watcher.FolderMovedTo += watcher_FolderMovedTo;
            watcher.FeedAdded += watcher_FeedAdded;
            watcher.FeedDeleted += watcher_FeedDeleted;
            watcher.FeedRenamed += watcher_FeedRenamed;
            watcher.FeedUrlChanged += watcher_FeedUrlChanged;
            watcher.FeedMovedFrom += watcher_FeedMovedFrom;
            watcher.FeedMovedTo += watcher_FeedMovedTo;
            watcher.FeedItemCountChanged += watcher_FeedItemCountChanged;
            // The flag is set only after every handler is attached.
            watchersAttached = true;
        }

        /// <summary>
        /// Fills the tree from the store. If the root is known, the tree is rebuilt from scratch.
        /// If not, an empty root folder is created and the user is offered the public list.
        /// </summary>
        public void PopulateTreeWithFeeds()
        {
            if (rootFolder != null)
            {
                // Clearing first means a rebuild never leaves nodes from an earlier build behind.
                FeedTree.Nodes.Clear();
                TreeNode tn;

                if (rootFolder.TotalUnreadItemCount == 0)
                {
                    // The root node uses folder image 0 and selected image 1, as every folder node
                    // does.
                    tn = FeedTree.Nodes.Add("Wizz RSS", "Wizz RSS", 0, 1);
                    tn.NodeFont = new Font(FeedTree.Font, FontStyle.Regular);
                }
                else
                {
                    // When there are unread items, the node keeps the tree's bold font and shows
                    // the count, for example "(12)".
                    tn = FeedTree.Nodes.Add("Wizz RSS", "Wizz RSS (" + rootFolder.TotalUnreadItemCount + ")", 0, 1);
                }
                tn.Tag = rootFolder;

                // Build the feed tree from this folder's contents
                BuildTreeContent(tn, rootFolder, -1);

                if (!watchersAttached)
                {
                    attachWatchers();
                }
            }
            else
            {
                IFeedFolder ff = (IFeedFolder)feedsManager.RootFolder;
                // The new root is a subfolder of the store's top folder.
                rootFolder = (IFeedFolder)ff.CreateSubfolder("Wizz RSS");
                
                TreeNode tn = FeedTree.Nodes.Add(rootFolder.Name, rootFolder.Name, 0, 1);
                tn.Tag = rootFolder;
                tn.NodeFont = new Font(FeedTree.Font, FontStyle.Regular);
                // An import started from the prompt below adds its feeds to the root until it
                // reaches a category line.
                currentFolder = rootFolder;

                if (!watchersAttached)
                {
                    // The watcher is attached before any import, so feeds the import creates reach
                    // the tree through the store events.
                    attachWatchers();
                }

                DialogResult result = MessageBox.Show("Would you like to import some sample feeds?", "Wizz RSS News Reader", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (result == DialogResult.Yes)
                {
                    ImportFeeds();
                }
            }
        }

        /// <summary>
        /// Runs the public-list import on a background worker. BusyButton stays enabled until
        /// ImportDone runs. The argument passed to RunWorkerAsync is not read by ImportFeedData.
        /// </summary>
        private void ImportFeeds()
        {
            BusyButton.Enabled = true;

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += ImportFeedData;
            bw.RunWorkerCompleted += ImportDone;

            bw.RunWorkerAsync(BusyButton);
        }

        /// <summary>
        /// Downloads the public list and adds it to the store one line at a time. A line starting
        /// "&lt;cat&gt;" picks or creates a category subfolder under the root. A line starting
        /// "&lt;nam&gt;" names a feed, and the next line is that feed's URL.
        /// </summary>
        private void ImportFeedData(object sender, DoWorkEventArgs e)
        {
            // Get the public feed tree
            System.Net.WebRequest r = System.Net.WebRequest.Create("http://www.newsreader-home.example/reader2/GetPublicTree.php");
            // The system proxy is used with the current user's default credentials whenever one is
            // returned.
            System.Net.IWebProxy p = System.Net.WebRequest.GetSystemWebProxy();
            if (p != null)
            {
                p.Credentials = System.Net.CredentialCache.DefaultCredentials;
                r.Proxy = p;
            }
            // A 15000 ms (15 second) timeout; a failure here throws inside the worker, ends the
            // import, and ImportDone reports it.
            r.Timeout = 15000;
            using System.Net.WebResponse s = r.GetResponse();
            // The response stream is closed when the response is disposed at the end of the
            // method.
            Stream receiveStream = s.GetResponseStream();
            using StreamReader sr = new StreamReader(receiveStream);

            // Read the content into a list of folders
            string c;

            // Lines that match neither tag are skipped. Feeds read before any "<cat>" line go to
            // whatever currentFolder held at the start.
            while ((c = sr.ReadLine()) != null)
            {
                if (c.StartsWith("<cat>"))
                {
                    // Substring(5) removes the five-character tag. Decoding then removing "amp;"
                    // turns "A &amp;amp; B" first into "A &amp; B" and then into "A & B".
                    string catName = HttpUtility.HtmlDecode(c.Substring(5));
                    // Now remove artifacts created from proper use of & instead of the correct &amp; notation.
                    catName = catName.Replace("amp;", "");
                    // Check if this category already exists
                    if (rootFolder.ExistsSubfolder(catName))
                    {
                        // An existing category folder is reused, so importing twice does not
                        // create duplicate folders.
                        currentFolder = (IFeedFolder)rootFolder.GetSubfolder(catName);
                    }
                    else
                    {
                        currentFolder = (IFeedFolder)rootFolder.CreateSubfolder(catName);
                    }
                }
                else if (c.StartsWith("<nam>"))
                {
                    // Reads the URL line that follows the name line. At the end of the stream this
                    // is null.
                    string u = sr.ReadLine();
                    string n = HttpUtility.HtmlDecode(c.Substring(5));
                    // Now remove artifacts created from proper use of & instead of the correct &amp; notation.
                    n = n.Replace("amp;", "");
                    // A feed is skipped if rootFolder.ExistsFeed reports its name or if its URL is
                    // already subscribed anywhere in the store.
                    if (!(rootFolder.ExistsFeed(n) || feedsManager.IsSubscribed(u)))
                    {
                        currentFolder.CreateFeed(n, u);
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the worker finishes, with or without an error. e.Error holds any exception
        /// thrown in ImportFeedData, such as a timeout.
        /// </summary>
        private void ImportDone(object sender, RunWorkerCompletedEventArgs e)
        {
            BusyButton.Enabled = false;

            if (e.Error != null)
            {
                MessageBox.Show("An error occurred importing the public feed list", "Import Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Adds a folder's subfolders and then its feeds under parentNode, recursing into each
        /// subfolder. A flag of -1 means "look up parentNode's saved expansion state". Otherwise 0
        /// or 1 is that state, already looked up by the caller.
        /// </summary>
        public void BuildTreeContent(TreeNode parentNode, IFeedFolder folder, int flag)
        {
            // Decide whether to expand this folder
            bool thisExpandSetting;

            if (flag == -1)
            {
                thisExpandSetting = settings.getFolderSetting(getNodePath(parentNode));
            }
            else
            {
                // For example, a flag of 1 gives true and expands the node.
                thisExpandSetting = Convert.ToBoolean(flag);
            }

            // Add the subfolders first
            if (folder.Subfolders != null)
            {
                foreach (IFeedFolder subFolder in (IFeedsEnum)folder.Subfolders)
                {
                    // Lets the window handle pending messages between folders, so a large tree
                    // does not freeze the UI while it loads.
                    System.Windows.Forms.Application.DoEvents();

                    // Show the number of unread items for this folder (or not)
                    TreeNode tn;
                    if (subFolder.TotalUnreadItemCount == 0)
                    {
                        // Folders with no unread items get a regular font. The rest keep the bold
                        // tree font and show their count.
                        tn = parentNode.Nodes.Add(subFolder.Name, subFolder.Name, 0, 1);
                        tn.NodeFont = new Font(FeedTree.Font, FontStyle.Regular);
                    }
                    else
                    {
                        tn = parentNode.Nodes.Add(subFolder.Name, subFolder.Name + " (" + subFolder.TotalUnreadItemCount + ")", 0, 1);
                    }

                    // Now decide whether to expand this folder
                    bool folderExpandSetting = settings.getFolderSetting(getNodePath(tn));

                    if (folderExpandSetting)
                    {
                        tn.Expand();
                    }

                    tn.Tag = subFolder;
                    // Call this function on the subfolder
                    BuildTreeContent(tn, subFolder, Convert.ToInt32(folderExpandSetting));
                }

                if (thisExpandSetting)
                {
                    // Expanding after the children are added means the node has something to show.
                    parentNode.Expand();
                }
            }

            // Now add the feeds
            if (folder.Feeds != null)
            {
                foreach (IFeed feed in (IFeedsEnum)folder.Feeds)
                {
                    System.Windows.Forms.Application.DoEvents();

                    TreeNode tn;

                    // Attach the favicon
                    if (feed.Url != null)
                    {
                        // The favicon key is the MD5 of the feed's scheme and host plus
                        // "/favicon.ico". Feeds on the same host therefore share one image.
                        Uri feedURI = new Uri(feed.Url);
                        String faviconURL = feedURI.Scheme + "://" + feedURI.Host + "/favicon.ico";
                        String md5URL = FaviconGetter.CalculateMD5Hash(faviconURL);

                        // If the icon is already in the image list, it is used by key. Otherwise
                        // addNode falls back to the generic feed image.
                        if (FaviconGetter.TreeImageList.Images.Keys.Contains(md5URL))
                        {
                            tn = addNode(feed, parentNode, md5URL);
                        }
                        else
                        {
                            tn = addNode(feed, parentNode, null);
                        }
                    }
                    else {
                        tn = addNode(feed, parentNode, null);
                    }

                    // Binds the node to its IFeed. Every handler that casts a feed node's Tag
                    // depends on this.
                    tn.Tag = feed;
                }
                // The folder is expanded again after its feeds are added, for folders that hold
                // feeds but no subfolders.
                if (thisExpandSetting)
                {
                    parentNode.Expand();
                }
            }
        }

        /// <summary>
        /// Adds one feed node. With no image key it uses image index 2. With a key it uses the
        /// image list entry, which leaves ImageIndex not equal to 0, so the node still counts as a
        /// feed.
        /// </summary>
        private TreeNode addNode(IFeed feed, TreeNode parentNode, string imageKey)
        {
            TreeNode tn = null;

            if (imageKey == null)
            {
                if (feed.UnreadItemCount == 0)
                {
                    tn = parentNode.Nodes.Add(feed.Name, feed.Name, 2, 2);
                    tn.NodeFont = new Font(FeedTree.Font, FontStyle.Regular);
                }
                else
                {
                    // For example, "Tech (5)", left in the tree's bold font.
                    tn = parentNode.Nodes.Add(feed.Name, feed.Name + " (" + feed.UnreadItemCount + ")", 2, 2);
                }
            }
            else
            {
                if (feed.UnreadItemCount == 0)
                {
                    tn = parentNode.Nodes.Add(feed.Name, feed.Name, imageKey, imageKey);
                    tn.NodeFont = new Font(FeedTree.Font, FontStyle.Regular);
                }
                else
                {
                    tn = parentNode.Nodes.Add(feed.Name, feed.Name + " (" + feed.UnreadItemCount + ")", imageKey, imageKey);
                }
            }

            return tn;
        }

        /// <summary>
        /// Saves the window layout, the sidebar state and every folder's expansion state to the
        /// settings file, then releases the feeds manager.
        /// </summary>
        private void WizzRSS_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Save the screen position of the window and the setting for the sidebar
            settings.windowTop = this.Top;
            settings.windowLeft = this.Left;
            settings.windowWidth = this.Width;
            settings.windowHeight = this.Height;
            settings.sidebarHidden = ToggleButton.Checked;
            settings.sidebarWidth = splitContainer1.SplitterDistance;

            // Now recursively iterate through the feed tree and record the state of all the folders
            // (for use next time the app starts)
            settings.clearFolderSettings();
            // Nodes[0] is the root node, so this needs the tree to have been populated.
            settings.addFolderSetting(getNodePath(FeedTree.Nodes[0]), FeedTree.Nodes[0].IsExpanded);
            getFolders(FeedTree.Nodes[0]);

            // Now serialize the config file
            XmlSerializer x = new XmlSerializer(typeof(Settings));
            // This overwrites the settings file in the current directory that the constructor
            // read.
            TextWriter writer = new StreamWriter("WizzRSSSettings.xml");
            x.Serialize(writer, settings);
            writer.Close();

            // Releases the COM feeds manager last, after everything that used it.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(feedsManager);
        }

        /// <summary>
        /// Records the expansion state of every folder below the node, depth first, keyed by its
        /// store path. Feed nodes are skipped.
        /// </summary>
        private void getFolders(TreeNode treeNode)
        {
            foreach (TreeNode tn in treeNode.Nodes)
            {
                if (tn.ImageIndex == 0)
                {
                    settings.addFolderSetting(getNodePath(tn), tn.IsExpanded);
                    getFolders(tn);
                }
            }
        }

        /// <summary>
        /// A right-click shows the context menu with only the items that apply to the clicked node.
        /// A left-click opens a feed, or, when readAllFeeds is set, opens the feeds directly inside
        /// a clicked folder.
        /// </summary>
        private void FeedTree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                //Show the menu items that are relevant for the selected tree item.
                FeedTree.SelectedNode = e.Node;

                // The root folder can't be deleted or edited
                if (e.Node.Parent == null)
                {
                    // The menu items are looked up by their designer Name, so these strings must
                    // match the designer's item names.
                    TreeMenuStrip.Items["Delete"].Visible = false;
                    TreeMenuStrip.Items["Properties"].Visible = false;
                }
                else
                {
                    TreeMenuStrip.Items["Delete"].Visible = true;
                    TreeMenuStrip.Items["Properties"].Visible = true;
                }
                
                if (e.Node.ImageIndex == 0)
                {
                    //We are dealing with a folder so disable the options that are inappropriate (Refresh and ValidateFeed)
                    TreeMenuStrip.Items["AddFolder"].Visible = true;
                    TreeMenuStrip.Items["AddFeed"].Visible = true;
                    TreeMenuStrip.Items["RefreshFeed"].Visible = false;
                    TreeMenuStrip.Items["ValidateFeed"].Visible = false;
                    
                    // An empty folder has nothing to share or mark, so those items are hidden.
                    if (e.Node.Nodes.Count == 0)
                    {
                        // hide sharing and marking if the folder is empty
                        TreeMenuStrip.Items["ShareViaEmail"].Visible = false;
                        TreeMenuStrip.Items["MarkRead"].Visible = false;
                        TreeMenuStrip.Items["MarkUnread"].Visible = false;
                    }
                    else
                    {
                        TreeMenuStrip.Items["ShareViaEmail"].Visible = true;
                        TreeMenuStrip.Items["MarkRead"].Visible = true;
                        TreeMenuStrip.Items["MarkUnread"].Visible = true;
                    }
                }
                else
                {
                    // We are dealing with a feed so disable the folder options
                    TreeMenuStrip.Items["AddFolder"].Visible = false;
                    TreeMenuStrip.Items["AddFeed"].Visible = false;
                    
                    //Show the the feed specific options
                    TreeMenuStrip.Items["RefreshFeed"].Visible = true;
                    TreeMenuStrip.Items["ValidateFeed"].Visible = true;
                    TreeMenuStrip.Items["ShareViaEmail"].Visible = true;
                    TreeMenuStrip.Items["MarkRead"].Visible = true;
                    TreeMenuStrip.Items["MarkUnread"].Visible = true;
                }
                // The menu appears at the click point, in tree coordinates.
                TreeMenuStrip.Show(FeedTree, e.Location);
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (e.Node.ImageIndex != 0)
                {
                    openFeed(e.Node);
                }
                else
                {
                    // A folder was clicked. Open all its children if the option is set
                    if (settings.readAllFeeds)
                    {
                        // Only the folder's direct feed children are opened. Subfolders are not
                        // entered, and feeds already open are skipped without being selected.
                        foreach (TreeNode tn in e.Node.Nodes)
                        {
                            if (tn.ImageIndex != 0)
                            {
                                IFeed f = (IFeed)tn.Tag;

                                // Same URL-keyed duplicate check as openFeed.
                                if (!openFeeds.ContainsKey(f.Url))
                                {
                                    TabPage t = new TabPage();
                                    openFeeds.Add(f.Url, t);
                                    // Each "&" in the name is doubled before it becomes the tab
                                    // title. For example, "Q&A" becomes "Q&&A".
                                    t.Title = tn.Name.Replace("&", "&&");
                                    t.Tag = f.Url;
                                    FaviconGetter fav = new FaviconGetter();
                                    fav.GetFavicon(f.Url, tn, t);

                                    FeedControl feedControl1 = new custcontrols.FeedControl(f, this, t);
                                    feedControl1.Dock = DockStyle.Fill;

                                    t.Selected = true;

                                    t.Controls.Add(feedControl1);
                                    tabControl1.TabPages.Add(t);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens a feed in a new tab, or selects its existing tab if the URL is already in
        /// openFeeds.
        /// </summary>
        private void openFeed(TreeNode node)
        {
            IFeed f = (IFeed)node.Tag;

            if (!openFeeds.ContainsKey(f.Url))
            {
                TabPage t = new TabPage();
                // The URL is registered before the tab is filled, and it is also stored in Tag so
                // the close handlers can remove the entry.
                openFeeds.Add(f.Url, t);
                t.Title = node.Name.Replace("&", "&&");
                t.Tag = f.Url;
                FaviconGetter fav = new  FaviconGetter();
                fav.GetFavicon(f.Url, node, t);

                // The feed control gets the feed, this form and its tab page.
                FeedControl feedControl1 = new FeedControl(f, this, t);
                feedControl1.Dock = DockStyle.Fill;

                t.Selected = true;

                t.Controls.Add(feedControl1);
                tabControl1.TabPages.Add(t);
            }
            else
            {
                TabPage t = (TabPage)openFeeds[f.Url];
                t.Selected = true;
            }
        }

        /// <summary>
        /// Sets a feed node's text and font from its unread count, the same way setFolderText does
        /// for a folder, but without touching parent nodes.
        /// </summary>
        public void setNodeText(TreeNode node)
        {
            IFeed f = (IFeed)node.Tag;

            if (f.UnreadItemCount == 0)
            {
                node.NodeFont = new Font(FeedTree.Font, FontStyle.Regular);
                node.Text = node.Name;
            }
            else
            {
                node.NodeFont = new Font(FeedTree.Font, FontStyle.Bold);
                node.Text = node.Name + " (" + f.UnreadItemCount + ")";
            }
        }

        /// <summary>
        /// Static, so code outside this form can show the same warning.
        /// </summary>
        public static void showFeedAlreadySubscribed(string text)
        {
            MessageBox.Show("You are already subscribed to the feed at " + text, "Already Subscribed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Asks for confirmation, then deletes the selected folder or feed from the store. The tree
        /// is not changed here; the watcher's delete events handle that.
        /// </summary>
        private void Delete_Click(object sender, EventArgs e)
        {
            string itemType;

            if (FeedTree.SelectedNode.ImageIndex == 0)
            {
                itemType = "folder";
            }
            else
            {
                itemType = "feed";
            }

            DialogResult result = MessageBox.Show("Are you sure you want to delete this " + itemType + "?", "Delete", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (result == DialogResult.Yes)
            {
                if (itemType.Equals("folder"))
                {
                    IFeedFolder ff = (IFeedFolder) FeedTree.SelectedNode.Tag;
                    ff.Delete();
                }
                else
                {
                    IFeed f = (IFeed) FeedTree.SelectedNode.Tag;
                    f.Delete();
                }
            }
        }

        /// <summary>
        /// The feed URL is URL-encoded into the query string of an online feed validator, which
        /// opens in a stock tab.
        /// </summary>
        private void ValidateFeed_Click(object sender, EventArgs e)
        {
            IFeed feed = (IFeed)FeedTree.SelectedNode.Tag;
            GetStockTabPage("Validate", "http://www.feedvalidator.org/check.cgi?url=" + HttpUtility.UrlEncode(feed.Url));
        }

        /// <summary>
        /// Marks the selected feed, or everything under the selected folder, as read on a
        /// background worker.
        /// </summary>
        private void MarkRead_Click(object sender, EventArgs e)
        {
            BusyButton.Enabled = true;
            // Set before the worker starts, because markFeed reads it while it runs.
            markFlag = true;
            currentNode = FeedTree.SelectedNode;
            
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += markItems;
            bw.RunWorkerCompleted += markDone;

            // The node is passed in as the worker's argument, so the worker does not read
            // SelectedNode itself.
            bw.RunWorkerAsync(FeedTree.SelectedNode);
        }

        /// <summary>
        /// Same as MarkRead_Click, but with markFlag false, so items become unread.
        /// </summary>
        private void MarkUnread_Click(object sender, EventArgs e)
        {
            BusyButton.Enabled = true;
            markFlag = false;
            currentNode = FeedTree.SelectedNode;

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += markItems;
            bw.RunWorkerCompleted += markDone;

            bw.RunWorkerAsync(FeedTree.SelectedNode);
        }

        /// <summary>
        /// A feed node is marked directly. A folder node has each of its children marked, with
        /// subfolders handled through markFolder at every depth.
        /// </summary>
        private void markItems(object sender, DoWorkEventArgs e)
        {
            TreeNode node = (TreeNode)e.Argument;
            
            if (node.ImageIndex != 0)
            {
                // Mark the feed as read or unread
                markFeed(node);
            }
            else
            {
                // Mark all feeds in this folder
                foreach (TreeNode n in node.Nodes)
                {
                    if (n.ImageIndex != 0)
                    {
                        markFeed(n);
                    }
                    else
                    {
                        markFolder(n);
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the marking ends, calls the IconChanged subscribers, and turns the busy
        /// indicator off.
        /// </summary>
        private void markDone(object sender, RunWorkerCompletedEventArgs e)
        {
            if (iconChangedHandler != null)
            {
                iconChangedHandler();
            }

            BusyButton.Enabled = false;
        }

        /// <summary>
        /// Marks every feed below the node, descending into subfolders.
        /// </summary>
        private void markFolder(TreeNode node)
        {
            foreach (TreeNode n in node.Nodes)
            {
                if (n.ImageIndex != 0)
                {
                    markFeed(n);
                }
                else
                {
                    markFolder(n);
                }
            }
        }

        /// <summary>
        /// To mark read, it calls MarkAllItemsRead, but only when the feed has unread items. To
        /// mark unread, it sets IsRead on each item to markFlag, which is false in that branch.
        /// </summary>
        private void markFeed(TreeNode node)
        {
            IFeed f = (IFeed)node.Tag;
            
            if (markFlag)
            {
                if (f.UnreadItemCount > 0)
                {
                    f.MarkAllItemsRead();
                }
            }
            else
            {
                foreach (IFeedItem fi in (IFeedsEnum)f.Items)
                {
                    fi.IsRead = markFlag;
                }
            }
        }

        /// <summary>
        /// Opens the property dialog for the selected node. setType(0) is passed for a folder and
        /// setType(1) for a feed, followed by the matching store object.
        /// </summary>
        private void Properties_Click(object sender, EventArgs e)
        {
            PropPage p = new PropPage(FeedTree.SelectedNode);

            if (FeedTree.SelectedNode.ImageIndex == 0)
            {
                p.setType(0);
                p.setFolder((IFeedFolder)FeedTree.SelectedNode.Tag);
            }
            else
            {
                p.setType(1);
                p.setFeed((IFeed)FeedTree.SelectedNode.Tag);
            }

            p.ShowDialog();
            p.Dispose();
        }

        /// <summary>
        /// The dialog gets the selected node, which the right-click menu allows only for folders.
        /// </summary>
        private void AddFolder_Click(object sender, EventArgs e)
        {
            FolderAdder f = new FolderAdder(FeedTree.SelectedNode);
            f.ShowDialog();
            f.Dispose();
        }

        private void AddFeed_Click(object sender, EventArgs e)
        {
            // The Tag is cast to IFeedFolder, which holds because AddFeed is shown only for folder
            // nodes.
            NewFeed n = new NewFeed((IFeedFolder)FeedTree.SelectedNode.Tag, BusyButton);
            n.ShowDialog();
            n.Dispose();
        }

        #region Unified Drag/Drop function
        // Manages both internal and external drag/drop

        private void FeedTree_DragOver(object sender, DragEventArgs e)
        {
            // Each drag event starts from no effect, so dropping is refused unless a folder under
            // the pointer accepts the data.
            e.Effect = DragDropEffects.None;
            TreeNode tn = FeedTree.GetNodeAt(FeedTree.PointToClient(new Point(e.X, e.Y)));

            if (tn != null)
            {
                // Only folder nodes accept drops. A dropped URL is shown as a link, and a dragged
                // tree node or LinkLabel is shown as a move.
                if (tn.ImageIndex == 0 && (e.Data.GetDataPresent("UniformResourceLocator")
                    || e.Data.GetDataPresent("System.Windows.Forms.TreeNode")
                    || e.Data.GetDataPresent("System.Windows.Forms.LinkLabel")))
                {
                    if (e.Data.GetDataPresent("UniformResourceLocator"))
                    {
                        e.Effect = DragDropEffects.Link;
                    }
                    else
                    {
                        e.Effect = DragDropEffects.Move;
                    }
                    tn.BackColor = Color.DarkBlue;
                    tn.ForeColor = Color.White;
                }

                // Restores the colours of the node highlighted earlier once the pointer reaches a
                // different node.
                if ((prevNode != null) && (prevNode != tn))
                {
                    prevNode.BackColor = Color.White;
                    prevNode.ForeColor = Color.Black;
                }

                prevNode = tn;
            }
        }

        /// <summary>
        /// Clears the highlight on the target node, then, if the target is a folder, handles one of
        /// three data kinds: a URL, a tree node, or a LinkLabel.
        /// </summary>
        private void FeedTree_DragDrop(object sender, DragEventArgs e)
        {
            TreeNode tn = FeedTree.GetNodeAt(FeedTree.PointToClient(new Point(e.X, e.Y)));
            if (tn != null)
            {
                tn.BackColor = Color.White;
                tn.ForeColor = Color.Black;
            }

            if (tn != null && tn.ImageIndex == 0 && (e.Data.GetDataPresent("UniformResourceLocator")
                || e.Data.GetDataPresent("System.Windows.Forms.TreeNode")
                || e.Data.GetDataPresent("System.Windows.Forms.LinkLabel")))
            {
                if (e.Data.GetDataPresent("UniformResourceLocator"))
                {
                    // A URL has been dropped
                    string feedURL = (string)e.Data.GetData(typeof(System.String));

                    // A URL that is already subscribed anywhere in the store is rejected with a
                    // warning.
                    if (feedsManager.IsSubscribed(feedURL))
                    {
                        showFeedAlreadySubscribed(feedURL);
                    }
                    else
                    {
                        BusyButton.Enabled = true;

                        // FeedAdder adds the feed to the target folder and is given BusyButton.
                        FeedAdder f = new FeedAdder();
                        f.AddFeed(feedURL, (IFeedFolder)tn.Tag, BusyButton);
                    }
                }
                else if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode"))
                {
                    // An internal TreeNode has been selected and dragged onto another node
                    TreeNode dragNode = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
                    // The store performs the move. The tree follows through the watcher's move
                    // events.
                    IFeedFolder target = (IFeedFolder)tn.Tag;

                    // Is it a folder or a feed?
                    if (dragNode.ImageIndex == 0)
                    {
                        IFeedFolder source = (IFeedFolder)dragNode.Tag;
                        source.Move(target.Path);
                    }
                    else
                    {
                        IFeed source = (IFeed)dragNode.Tag;
                        source.Move(target.Path);
                    }
                }
                else
                {
                    // A LinkLabel has been selected and dragged
                    LinkLabel linkLabel = (LinkLabel)e.Data.GetData("System.Windows.Forms.LinkLabel");
                    IFeedFolder target = (IFeedFolder)tn.Tag;
                    // The feed URL comes from the label's first link data, and the label text
                    // becomes the feed name.
                    string feedURL = linkLabel.Links[0].LinkData.ToString();
                    
                    if (feedsManager.IsSubscribed(feedURL))
                    {
                        showFeedAlreadySubscribed(feedURL);
                    }
                    else
                    {
                        string feedName = linkLabel.Text;

                        // Check that there isn't already a feed in this location with this name
                        int count = 1;

                        while (target.ExistsFeed(feedName))
                        {
                            feedName = linkLabel.Text + count;
                            count += 1;
                        }

                        target.CreateFeed(feedName, feedURL);
                    }
                }
            }
        }
        #endregion

        private void FeedTree_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // Required for the Treeview to generate a drag event
            DoDragDrop(e.Item, System.Windows.Forms.DragDropEffects.Move);
        }
        #region Search v.Next
        /// <summary>
        /// Looks for feed links in the active tab's page. The tab's first control is a
        /// BrowserControl or, failing that exact type, is treated as a FeedControl.
        /// </summary>
        private void FeedSearchButton_Click(object sender, EventArgs e)
        {
            TabPage selectedPage = tabControl1.TabPages[tabControl1.SelectedIndex];
            HtmlDocument htmlDocument = null;

            if (selectedPage.Controls[0].GetType() == typeof(BrowserControl))
            {
                BrowserControl browserControl = (BrowserControl)selectedPage.Controls[0];
                htmlDocument = browserControl.GetDoc();
            }
            else
            {
                FeedControl feedcontrol = (FeedControl)selectedPage.Controls[0];
                htmlDocument = feedcontrol.GetDoc();
            }

            try
            {
                // Only link elements whose type is exactly the RSS or Atom media type are
                // collected, together with their href and title.
                HtmlElementCollection links = htmlDocument.GetElementsByTagName("link");

                // Hold the discovered feeds
                ArrayList foundFeeds = new ArrayList();

                foreach (HtmlElement l in links)
                {
                    if (l.GetAttribute("type") == "application/rss+xml")
                    {
                        // Each match becomes a foundFeed, marked "rss" or "atom" by its media
                        // type.
                        foundFeed ff = new foundFeed();
                        ff.feedURL = l.GetAttribute("href");
                        ff.feedType = "rss";
                        ff.feedTitle = l.GetAttribute("title");
                        foundFeeds.Add(ff);
                    }
                    else if (l.GetAttribute("type") == "application/atom+xml")
                    {
                        foundFeed ff = new foundFeed();
                        ff.feedURL = l.GetAttribute("href");
                        ff.feedType = "atom";
                        ff.feedTitle = l.GetAttribute("title");
                        foundFeeds.Add(ff);
                    }
                }

                if (foundFeeds.Count == 0)
                {
                    MessageBox.Show("No feeds were found.", "No Feeds", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    // The dialog is modeless, so the main window stays usable while it is open.
                    FoundFeeds f = new FoundFeeds(foundFeeds);
                    f.Show();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Builds an Emailer for the selected folder or feed, using the constructor that matches
        /// the node's kind.
        /// </summary>
        private void ShareViaEmail_Click(object sender, EventArgs e)
        {
            Emailer em;

            if (FeedTree.SelectedNode.ImageIndex == 0)
            {
                em = new Emailer((IFeedFolder)FeedTree.SelectedNode.Tag);
            }
            else
            {
                em = new Emailer((IFeed)FeedTree.SelectedNode.Tag);
            }
        }

        /// <summary>
        /// Starts a download of the selected feed. The menu item is shown only for feed nodes, and
        /// the call returns without waiting for the download.
        /// </summary>
        private void Refresh_Click(object sender, EventArgs e)
        {
            IFeed f = (IFeed)FeedTree.SelectedNode.Tag;
            f.AsyncDownload();
        }

        /// <summary>
        /// The Enter key toggles a selected folder open or closed, or opens a selected feed as a
        /// left-click does.
        /// </summary>
        private void FeedTree_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                if (FeedTree.SelectedNode.ImageIndex == 0)
                {
                    FeedTree.SelectedNode.Toggle();
                }
                else
                {
                    openFeed(FeedTree.SelectedNode);
                }
            }
        }

        /// <summary>
        /// The OPML handlers each work on the whole root folder. The two imports also receive this
        /// form.
        /// </summary>
        private void OPMLExportMenuItem_Click(object sender, EventArgs e)
        {
            OPML o = new OPML();
            o.export(rootFolder);
        }

        private void importFromFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OPML o = new OPML();
            o.importFile(rootFolder, this);
        }

        private void importFromRemoteHostToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OPML o = new OPML();
            o.importURL(rootFolder, this);
        }

        /// <summary>
        /// Shown fires after Load, so the feeds manager and the root lookup are ready when the tree
        /// is built, and any sample-import prompt appears over a visible window.
        /// </summary>
        private void WizzRSS_Shown(object sender, EventArgs e)
        {
            PopulateTreeWithFeeds();
        }

        /// <summary>
        /// Opens a weather window at its saved position and size. It is modeless, so each click
        /// opens another window.
        /// </summary>
        private void WeatherButton_Click(object sender, EventArgs e)
        {
            Weather w = new Weather();
            w.Top = settings.wWindowTop;
            w.Left = settings.wWindowLeft;
            w.Width = settings.wWindowWidth;
            w.Height = settings.wWindowHeight;
            w.Show();
        }
    }
}
