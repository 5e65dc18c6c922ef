/*
 * Shows one feed's items in a tab: a list filtered by the typed text and sorted by the column and
 * order saved in the shared settings, above a browser pane that renders the selected item. The
 * constructor restores the feed's saved filter while loading is set. It then subscribes to the
 * feed's store watcher and to the main window's IconChanged event, and each of those, like any
 * filter or sort change, rebuilds the list through loadItems. Selecting an item renders it and
 * marks it read, which makes the store report a count change and refresh the list again. cleanUp
 * must run before the tab goes away, to drop those subscriptions and abort any enclosure download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Feeds.Interop;
using WizzRSS;
using MainWindow = WizzRSS.WizzRSS;
using TabPage = Crownwood.Magic.Controls.TabPage;

namespace custcontrols
{
    /// <summary>
    /// The content of a feed tab: the feed's description, a filter strip, the list of the feed's
    /// items and, below it, the selected item's text. The list follows the store through the
    /// feed's own watcher.
    /// </summary>
    public class FeedControl : UserControl
    {
        private IFeed feed;
        private MainWindow mainWindow;
        private TabPage tabPage;
        private IFeedEvents_Event watcher;
        private EncDownloader encDownloader;
        // True while the list or the filter strip is filled in code, so their change events are ignored
        private bool loading;

        public Label FeedDescription;
        public ToolStripButton BusyButton;

        private Panel FilterPanel;
        private Label FilterLabel;
        private TextBox FilterText;
        private CheckBox ShowCheck;
        private Button EncButton;
        private SplitContainer splitContainer;
        private ListView ItemList;
        private ColumnHeader DotColumn;
        private ColumnHeader TitleColumn;
        private ColumnHeader DateColumn;
        private ColumnHeader AuthorColumn;
        private ColumnHeader EnclosureColumn;
        private ImageList DotImages;
        private WebBrowser webBrowser;

        public FeedControl(IFeed feed, MainWindow mainWindow, TabPage tabPage)
        {
            this.feed = feed;
            this.mainWindow = mainWindow;
            this.tabPage = tabPage;
            BusyButton = mainWindow.BusyButton;

            // Setting FilterText and ShowCheck below would otherwise run Filter_Changed. That
            // would write the values straight back to the settings and refill the list before the
            // images are loaded.
            loading = true;
            InitializeComponent();
            FeedDescription.Text = feed.Description;
            feedSetting fs = MainWindow.settings.getFeedSetting(feed.Url);
            if (fs != null)
            {
                FilterText.Text = fs.filter;
                ShowCheck.Checked = fs.showFlag;
            }
            loading = false;

            // The watcher is kept in a field so the same object can be unsubscribed in cleanUp.
            watcher = (IFeedEvents_Event)feed.GetWatcher(FEEDS_EVENTS_SCOPE.FES_SELF_ONLY, FEEDS_EVENTS_MASK.FEM_FEEDEVENTS);
            watcher.FeedItemCountChanged += new IFeedEvents_FeedItemCountChangedEventHandler(this.watcher_FeedItemCountChanged);
            watcher.FeedDeleted += new IFeedEvents_FeedDeletedEventHandler(this.watcher_FeedDeleted);
            mainWindow.IconChanged += new MainWindow.IconChangeHandler(this.mainWindow_IconChanged);

            loadImages();
            loadItems();
        }

        public HtmlDocument GetDoc()
        {
            return webBrowser.Document;
        }

        /// <summary>
        /// Detaches from the store and the main window and stops a running enclosure download.
        /// Called when the tab closes.
        /// </summary>
        public void cleanUp()
        {
            // Removing with a new delegate works because delegates for the same method and target
            // compare equal. Detaching stops the store and the main window from calling into a
            // closed tab.
            watcher.FeedItemCountChanged -= new IFeedEvents_FeedItemCountChangedEventHandler(this.watcher_FeedItemCountChanged);
            watcher.FeedDeleted -= new IFeedEvents_FeedDeletedEventHandler(this.watcher_FeedDeleted);
            mainWindow.IconChanged -= new MainWindow.IconChangeHandler(this.mainWindow_IconChanged);

            if (encDownloader != null)
            {
                encDownloader.abortDownload();
            }
        }

        // Called by EncDownloader when its list is done or aborted
        public void encDownloadComplete()
        {
            encDownloader = null;
            EncButton.Enabled = true;
        }

        private void loadImages()
        {
            // Clearing first means reloading never leaves two entries. When there is no image the
            // list stays empty, and rows given image 0 show nothing.
            DotImages.Images.Clear();
            if (MainWindow.readImage != null)
            {
                DotImages.Images.Add(MainWindow.readImage);
            }
        }

        /// <summary>
        /// Refills the list from the store with the filter and the saved sort applied, keeping the
        /// selected item selected and the same first visible row.
        /// </summary>
        private void loadItems()
        {
            // Selection and scroll position are captured before the list is cleared. The selection
            // is matched later through sameItem, not by reference.
            IFeedItem selected = ItemList.SelectedItems.Count > 0 ? (IFeedItem)ItemList.SelectedItems[0].Tag : null;
            int top = ItemList.TopItem != null ? ItemList.TopItem.Index : 0;
            string filter = FilterText.Text;

            // With an empty filter every item passes. Otherwise an item passes when "title
            // contains the filter" equals ShowCheck: checked keeps matching titles, unchecked
            // hides them. For example, filter "sale" unchecked drops "Big Sale" and keeps "News".
            // A null title never contains the filter.
            IEnumerable<IFeedItem> items = ((IFeedsEnum)feed.Items).Cast<IFeedItem>()
                .Where(fi => filter == "" || containsText(fi.Title, filter) == ShowCheck.Checked);

            // OrderBy is stable, so equal keys keep the feed's own order
            IComparer<IFeedItem> comparer = Comparer<IFeedItem>.Create(compareItems);
            // Any sortOrder other than these two strings leaves the items in the feed's own order.
            if (MainWindow.settings.sortOrder == "ascending")
            {
                items = items.OrderBy(fi => fi, comparer);
            }
            else if (MainWindow.settings.sortOrder == "descending")
            {
                items = items.OrderByDescending(fi => fi, comparer);
            }

            loading = true;
            ItemList.BeginUpdate();
            ItemList.Items.Clear();
            bool enclosures = false;
            foreach (IFeedItem fi in items)
            {
                // Unread items get image 0, the only image DotImages holds. Read items get -1,
                // which shows none.
                ListViewItem lvi = new ListViewItem(itemText(fi), fi.IsRead ? -1 : 0);
                lvi.Tag = fi;
                ItemList.Items.Add(lvi);
                enclosures |= fi.Enclosure != null;

                if (selected != null && sameItem(fi, selected))
                {
                    lvi.Selected = true;
                }
            }
            ItemList.EndUpdate();

            if (ItemList.Items.Count > 0)
            {
                // The old top row is clamped to the new count. For example, top 40 with 25 rows
                // left scrolls to row 24.
                ItemList.TopItem = ItemList.Items[Math.Min(top, ItemList.Items.Count - 1)];
            }
            // loading is cleared only after the selection and scroll position are restored.
            // Otherwise the SelectedIndexChanged raised by lvi.Selected would re-render the item
            // and set IsRead again, setting off another refill.
            loading = false;

            // The button is enabled only when a listed row has an enclosure and no download is
            // running.
            EncButton.Enabled = enclosures && encDownloader == null;
        }

        private static bool containsText(string text, string part)
        {
            return text != null && text.IndexOf(part, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        private static bool sameItem(IFeedItem a, IFeedItem b)
        {
            // Items are matched by link when the saved item has one, otherwise by title. Two rows
            // with the same link, or the same title and no link, both match.
            return string.IsNullOrEmpty(b.Link) ? a.Title == b.Title : a.Link == b.Link;
        }

        // The five column texts of an item
        private static string[] itemText(IFeedItem fi)
        {
            DateTime date = fi.PubDate.ToLocalTime();
            IFeedEnclosure enc = fi.Enclosure as IFeedEnclosure;
            // The column shows the text after the last slash. A URL with no slash is shown whole,
            // because LastIndexOf returns -1 and Substring then starts at 0.
            string encName = enc == null ? "" : enc.Url.Substring(enc.Url.LastIndexOf("/") + 1);
            // The order is dot, title, date, author and enclosure name, matching the column
            // indexes that sortCol and compareItems use.
            return new string[] { "", fi.Title ?? "", date.ToShortDateString() + " " + date.ToShortTimeString(), fi.Author ?? "", encName };
        }

        private static int compareItems(IFeedItem a, IFeedItem b)
        {
            // Column 0 sorts by read state, unread first since false sorts before true. Column 2
            // sorts by the real date, not its text. Any other column sorts by its shown text,
            // ignoring case. sortCol outside 0 to 4 makes the array index throw.
            int col = MainWindow.settings.sortCol;
            if (col == 0)
            {
                return a.IsRead.CompareTo(b.IsRead);
            }
            if (col == 2)
            {
                return a.PubDate.CompareTo(b.PubDate);
            }
            return string.Compare(itemText(a)[col], itemText(b)[col], StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Shows the item's title and description; with highlighting on, each occurrence of the
        /// filter text in the description is marked.
        /// </summary>
        private void showItem(IFeedItem fi)
        {
            string description = fi.Description ?? "";
            if (MainWindow.settings.highlightFiltered && FilterText.Text != "")
            {
                // The filter is escaped so characters such as . or * match literally, and m.Value
                // keeps each match's own case.
                description = Regex.Replace(description, Regex.Escape(FilterText.Text),
                    m => "<span style=\"background:yellow\">" + m.Value + "</span>", RegexOptions.IgnoreCase);
            }
            // The title is HTML-encoded, while the description goes in as the feed's own HTML.
            webBrowser.DocumentText = "<html><body><h3>" + WebUtility.HtmlEncode(fi.Title) + "</h3>" + description + "</body></html>";
        }

        private void ItemList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While loadItems restores the selection, nothing is rendered or marked read.
            if (loading || ItemList.SelectedItems.Count == 0)
            {
                return;
            }

            ListViewItem lvi = ItemList.SelectedItems[0];
            IFeedItem fi = (IFeedItem)lvi.Tag;
            showItem(fi);

            // The store then raises FeedItemCountChanged, which updates the tree and this list
            lvi.ImageIndex = -1;
            fi.IsRead = true;
        }

        private void ItemList_DoubleClick(object sender, EventArgs e)
        {
            if (ItemList.SelectedItems.Count == 0)
            {
                return;
            }

            IFeedItem fi = (IFeedItem)ItemList.SelectedItems[0].Tag;
            // An item with no link cannot be opened, so the double click does nothing.
            if (string.IsNullOrEmpty(fi.Link))
            {
                return;
            }

            if (MainWindow.settings.openItemOnTab)
            {
                mainWindow.OpenTabPage(fi.Title, fi.Link, feed.Link);
            }
            else
            {
                Form form = new Form();
                form.Text = fi.Title;
                form.Size = new Size(800, 600);
                BrowserControl browserControl = new BrowserControl();
                browserControl.Dock = DockStyle.Fill;
                // The feed's link becomes the Home address. The form is shown before navigation
                // starts, and new Uri requires the item link to be absolute.
                browserControl.SetHomeURL(feed.Link);
                form.Controls.Add(browserControl);
                form.Show();
                browserControl.GotoUrl(new Uri(fi.Link));
            }
        }

        /// <summary>
        /// The column already sorted ascending turns descending; any other click sorts ascending.
        /// </summary>
        private void ItemList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // For example, with Date sorted ascending, clicking Date gives descending. Clicking
            // Title then gives Title ascending, and clicking a descending column again returns it
            // to ascending.
            bool descending = MainWindow.settings.sortCol == e.Column && MainWindow.settings.sortOrder == "ascending";
            MainWindow.settings.sortCol = e.Column;
            MainWindow.settings.sortOrder = descending ? "descending" : "ascending";
            loadItems();
        }

        private void ItemList_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            // All five widths are saved on any single change, so the shared settings hold this
            // list's current layout. Tabs built later read them in InitializeComponent.
            MainWindow.settings.col1Width = DotColumn.Width;
            MainWindow.settings.col2Width = TitleColumn.Width;
            MainWindow.settings.col3Width = DateColumn.Width;
            MainWindow.settings.col4Width = AuthorColumn.Width;
            MainWindow.settings.col5Width = EnclosureColumn.Width;
        }

        private void splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // The saved height becomes the SplitterDistance of feed tabs built afterwards.
            MainWindow.settings.gridHeight = splitContainer.SplitterDistance;
        }

        // The filter text or the Show box changed: store them for this feed and refilter
        private void Filter_Changed(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            // A feed with no saved entry gets one on its first change; later changes edit that
            // entry in place.
            feedSetting fs = MainWindow.settings.getFeedSetting(feed.Url);
            if (fs == null)
            {
                MainWindow.settings.addFeedSetting(feed.Url, FilterText.Text, ShowCheck.Checked);
            }
            else
            {
                fs.filter = FilterText.Text;
                fs.showFlag = ShowCheck.Checked;
            }
            loadItems();
        }

        private void EncButton_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            // The last chosen folder is offered first and is replaced by the new choice on OK.
            folderDialog.SelectedPath = MainWindow.settings.lastDownloadPath;

            if (folderDialog.ShowDialog() == DialogResult.OK)
            {
                MainWindow.settings.lastDownloadPath = folderDialog.SelectedPath;

                ArrayList list = new ArrayList();
                // Only rows currently listed are collected, so the filter decides which enclosures
                // are downloaded.
                foreach (ListViewItem lvi in ItemList.Items)
                {
                    object enc = ((IFeedItem)lvi.Tag).Enclosure;
                    if (enc != null)
                    {
                        list.Add(enc);
                    }
                }

                // The button stays off until encDownloadComplete runs; loadItems also keeps it off
                // while encDownloader is set.
                EncButton.Enabled = false;
                encDownloader = new EncDownloader(list, folderDialog.SelectedPath, this);
            }
            folderDialog.Dispose();
        }

        private void watcher_FeedItemCountChanged(string path, int itemCountType)
        {
            loadItems();
        }

        private void watcher_FeedDeleted(string path)
        {
            // Handlers are detached before the tab closes, since the feed they watch no longer
            // exists.
            cleanUp();
            mainWindow.closeTabPage(tabPage);
        }

        // Mark as read/unread or a new dot colour: read states and the image may have changed
        private void mainWindow_IconChanged()
        {
            // Images are reloaded before the items, so the rebuilt rows use the new picture.
            loadImages();
            loadItems();
        }

        private void InitializeComponent()
        {
            this.FeedDescription = new Label();
            this.FilterPanel = new Panel();
            this.FilterLabel = new Label();
            this.FilterText = new TextBox();
            this.ShowCheck = new CheckBox();
            this.EncButton = new Button();
            this.splitContainer = new SplitContainer();
            this.ItemList = new ListView();
            this.DotColumn = new ColumnHeader();
            this.TitleColumn = new ColumnHeader();
            this.DateColumn = new ColumnHeader();
            this.AuthorColumn = new ColumnHeader();
            this.EnclosureColumn = new ColumnHeader();
            this.DotImages = new ImageList();
            this.webBrowser = new WebBrowser();
            this.FilterPanel.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            this.FeedDescription.Dock = DockStyle.Top;
            this.FeedDescription.Padding = new Padding(3, 0, 3, 0);
            this.FeedDescription.Size = new Size(800, 20);
            this.FeedDescription.TextAlign = ContentAlignment.MiddleLeft;
            this.FilterLabel.AutoSize = true;
            this.FilterLabel.Location = new Point(3, 7);
            this.FilterLabel.Text = "Filter:";
            this.FilterText.Location = new Point(45, 4);
            this.FilterText.Size = new Size(200, 20);
            this.FilterText.TextChanged += new EventHandler(this.Filter_Changed);
            this.ShowCheck.AutoSize = true;
            this.ShowCheck.Checked = true;
            this.ShowCheck.Location = new Point(255, 6);
            this.ShowCheck.Text = "Show";
            this.ShowCheck.CheckedChanged += new EventHandler(this.Filter_Changed);
            this.EncButton.Enabled = false;
            this.EncButton.Location = new Point(320, 3);
            this.EncButton.Size = new Size(80, 23);
            this.EncButton.Text = "Enclosures";
            this.EncButton.Click += new EventHandler(this.EncButton_Click);
            this.FilterPanel.Controls.Add(this.FilterLabel);
            this.FilterPanel.Controls.Add(this.FilterText);
            this.FilterPanel.Controls.Add(this.ShowCheck);
            this.FilterPanel.Controls.Add(this.EncButton);
            this.FilterPanel.Dock = DockStyle.Top;
            this.FilterPanel.Size = new Size(800, 29);
            this.DotColumn.Text = "";
            this.DotColumn.Width = MainWindow.settings.col1Width;
            this.TitleColumn.Text = "Title";
            this.TitleColumn.Width = MainWindow.settings.col2Width;
            this.DateColumn.Text = "Date";
            this.DateColumn.Width = MainWindow.settings.col3Width;
            this.AuthorColumn.Text = "Author";
            this.AuthorColumn.Width = MainWindow.settings.col4Width;
            this.EnclosureColumn.Text = "Enclosure";
            this.EnclosureColumn.Width = MainWindow.settings.col5Width;
            this.DotImages.ColorDepth = ColorDepth.Depth32Bit;
            this.ItemList.Columns.AddRange(new ColumnHeader[] { this.DotColumn, this.TitleColumn, this.DateColumn, this.AuthorColumn, this.EnclosureColumn });
            this.ItemList.Dock = DockStyle.Fill;
            this.ItemList.FullRowSelect = true;
            this.ItemList.HideSelection = false;
            this.ItemList.MultiSelect = false;
            this.ItemList.SmallImageList = this.DotImages;
            this.ItemList.View = View.Details;
            this.ItemList.SelectedIndexChanged += new EventHandler(this.ItemList_SelectedIndexChanged);
            this.ItemList.DoubleClick += new EventHandler(this.ItemList_DoubleClick);
            this.ItemList.ColumnClick += new ColumnClickEventHandler(this.ItemList_ColumnClick);
            this.ItemList.ColumnWidthChanged += new ColumnWidthChangedEventHandler(this.ItemList_ColumnWidthChanged);
            this.webBrowser.Dock = DockStyle.Fill;
            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.FixedPanel = FixedPanel.Panel1;
            this.splitContainer.Orientation = Orientation.Horizontal;
            this.splitContainer.Panel1.Controls.Add(this.ItemList);
            this.splitContainer.Panel2.Controls.Add(this.webBrowser);
            this.splitContainer.Size = new Size(800, 551);
            this.splitContainer.SplitterDistance = MainWindow.settings.gridHeight;
            this.splitContainer.SplitterMoved += new SplitterEventHandler(this.splitContainer_SplitterMoved);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.FilterPanel);
            this.Controls.Add(this.FeedDescription);
            this.Name = "FeedControl";
            this.Size = new Size(800, 600);
            this.FilterPanel.ResumeLayout(false);
            this.FilterPanel.PerformLayout();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
