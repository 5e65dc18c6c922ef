using System; using System.Collections; using System.Windows.Forms; using Microsoft.Feeds.Interop;
namespace WizzRSS {
 class Options : Form { public Options(WizzRSS w) {} }
 class PropPage : Form { public PropPage(TreeNode n) {} public void setType(int t){} public void setFolder(IFeedFolder f){} public void setFeed(IFeed f){} }
 class OPMLUrl : Form { public TextBox UrlText = new TextBox(); }
 class FoundFeeds : Form { public FoundFeeds(ArrayList a) {} }
 class Emailer { public Emailer(IFeedFolder f) {} public Emailer(IFeed f) {} }
 class Weather : Form { }
}
namespace custcontrols {
 public class FeedControl : UserControl { public Label FeedDescription; public ToolStripButton BusyButton; public FeedControl(IFeed f, WizzRSS.WizzRSS w, Crownwood.Magic.Controls.TabPage t) {} public void cleanUp(){} public HtmlDocument GetDoc() { return null; } public void encDownloadComplete(){} }
}
