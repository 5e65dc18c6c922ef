using System; using System.Collections; using System.Windows.Forms; using Microsoft.Feeds.Interop;
// placeholder, to be written
namespace WizzRSS { class PropPage : Form { public PropPage(TreeNode n) {} public void setType(int t){} public void setFolder(IFeedFolder f){} public void setFeed(IFeed f){} } }
