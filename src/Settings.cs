/*
 * Holds the user's window layout, list columns, search defaults, mail options and per-feed and
 * per-folder entries as public fields that XmlSerializer writes to and reads from a Settings
 * element. The field initializers are the defaults, and they stay in place for any element missing
 * from the XML. Feed and folder entries live in untyped ArrayLists and are found by a linear
 * search on key.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace WizzRSS
{
    [XmlRoot("Settings")]
    public class Settings
    {
        //last co-ordinates of the main window
        public int windowTop = 0;
        public int windowLeft = 0;
        public int windowWidth = 800;
        public int windowHeight = 600;

        //size and folded state of the folder treeview
        public bool sidebarHidden = false;
        public int sidebarWidth = 178;

        //which dot the user wants to use
        public string readDot = "Red";

        //open items in a window or tab
        public bool openItemOnTab = false;

        //read all feeds at start of application
        public bool readAllFeeds = false;

        //height of the feed listview
        public int gridHeight = 163;

        //sort column and order
        public int sortCol = 0;
        public string sortOrder = "none";

        //column widths
        public int col1Width = 25;
        public int col2Width = 100;
        public int col3Width = 100;
        public int col4Width = 100;
        public int col5Width = 100;

        //use feed alias in UI
        public bool nameFromFeed = true;

        //Highlight the filtered terms when viewing the article
        public bool highlightFiltered = true;

        //Default Search Country
        public int country = 0;
        public int city = 0;
        public int language = 0;

        //co-ordinates of the search window
        public int wWindowTop = 0;
        public int wWindowLeft = 0;
        public int wWindowWidth = 346;
        public int wWindowHeight = 432;

        //last path used to save an item
        public string lastDownloadPath = "";
        /// <summary>
        /// Mail fields; smtpPort defaults to 25, the standard SMTP port.
        /// </summary>
        public string smtpHost = "";
        public int smtpPort = 25;
        public string smtpFromName = "";
        public string smtpFromEmail = "";
        public string smtpSig = "";
        public bool smtpAuthFlag = false;
        public string smtpUsername = "";
        public string smtpPassword = "";
        public string lastEmailAddress = "";

        /// <summary>
        /// The XmlArrayItem type is what lets XmlSerializer read an untyped ArrayList back, turning
        /// each feed element into a feedSetting; folders below work the same way with
        /// folderSetting.
        /// </summary>
        [XmlArray("feeds"), XmlArrayItem(typeof(feedSetting), ElementName="feed")]
        public ArrayList feeds = new ArrayList();

        [XmlArray("folders"), XmlArrayItem(typeof(folderSetting), ElementName="folder")]
        public ArrayList folders = new ArrayList();

        /// <summary>
        /// Appends without checking the key, so a key added twice leaves two entries, and
        /// getFeedSetting only ever returns the first of them.
        /// </summary>
        public feedSetting addFeedSetting(string key)
        {
            feedSetting f = new feedSetting();
            f.key = key;
            feeds.Add(f);
            return f;
        }

        /// <summary>
        /// Same as the one-argument overload, but the filter and show flag are set before the entry
        /// is added.
        /// </summary>
        public feedSetting addFeedSetting(string key, string filter, bool showFlag)
        {
            feedSetting f = new feedSetting();
            f.key = key;
            f.filter = filter;
            f.showFlag = showFlag;
            feeds.Add(f);
            return f;
        }

        /// <summary>
        /// Exact, case-sensitive match on key, returning the first hit, or null when no entry has
        /// the key, so callers must check for null.
        /// </summary>
        public feedSetting getFeedSetting(string key)
        {
            feedSetting f = null;
            foreach (feedSetting s in feeds)
            {
                if (s.key.Equals(key))
                {
                    f = s; break;
                }
            }
            return f;
        }

        /// <summary>
        /// Empties the folder list so that a full run of addFolderSetting calls can write it
        /// afresh.
        /// </summary>
        public void clearFolderSettings()
        {
            folders.Clear();
        }

        public void addFolderSetting(string key, bool expanded)
        {
            folderSetting f = new folderSetting();
            f.key = key;
            f.expanded = expanded;
            folders.Add(f);
        }

        /// <summary>
        /// Returns the expanded flag of the first entry with the key, and false for an unknown key,
        /// so a folder with no entry reads as collapsed.
        /// </summary>
        public bool getFolderSetting(string key)
        {
            bool b = false;
            foreach (folderSetting s in folders)
            {
                if (s.key.Equals(key))
                {
                    b = s.expanded; break;
                }
            }
            return b;
        }

    }

    /// <summary>
    /// One feed's entry, written as attributes of a feed element; showFlag stays true when its
    /// attribute is absent.
    /// </summary>
    public class feedSetting
    {
        [XmlAttribute("key")]
        public string key = "";
        [XmlAttribute("filter")]
        public string filter = "";
        [XmlAttribute("showFlag")]
        public bool showFlag = true;
    }
    /// <summary>
    /// One folder's entry, written as attributes of a folder element; expanded stays false when its
    /// attribute is absent.
    /// </summary>
    public class folderSetting
    {
        [XmlAttribute("key")]
        public string key = "";
        [XmlAttribute("expanded")]
        public bool expanded = false;
    }
}
