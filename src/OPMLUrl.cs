using System; using System.Collections; using System.Windows.Forms; using Microsoft.Feeds.Interop;
// placeholder, to be written
namespace WizzRSS { class OPMLUrl : Form { public TextBox UrlText = new TextBox(); } }
