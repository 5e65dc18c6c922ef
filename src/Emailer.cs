using System; using System.Collections; using System.Windows.Forms; using Microsoft.Feeds.Interop;
// placeholder, to be written
namespace WizzRSS { class Emailer { public Emailer(IFeedFolder f) {} public Emailer(IFeed f) {} } }
