using System; using System.Collections; using System.Windows.Forms; using Microsoft.Feeds.Interop;
// placeholder, to be written
namespace custcontrols { public class FeedControl : UserControl { public Label FeedDescription; public ToolStripButton BusyButton; public FeedControl(IFeed f, WizzRSS.WizzRSS w, Crownwood.Magic.Controls.TabPage t) {} public void cleanUp(){} public HtmlDocument GetDoc() { return null; } public void encDownloadComplete(){} } }
