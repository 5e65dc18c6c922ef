/*
 * Hosts a WebBrowser under a toolbar whose Back and Forward buttons step through the browser's own
 * history and whose Home button navigates to the address stored by SetHomeURL. Callers set the
 * home address first and then drive navigation through GotoUrl. GetDoc exposes the loaded page,
 * and browserDispose releases the browser.
 */
using System;
using System.Windows.Forms;
using WizzRSS;
using TabPage = Crownwood.Magic.Controls.TabPage;

namespace custcontrols
{
    /// <summary>
    /// A web page in a tab: Back, Forward and Home above a WebBrowser.
    /// </summary>
    public class BrowserControl : UserControl
    {
        private ToolStrip toolStrip;
        private ToolStripButton BackButton;
        private ToolStripButton ForwardButton;
        private ToolStripButton HomeButton;
        private WebBrowser webBrowser;
        private string homeURL;
        private Uri address;

        public BrowserControl()
        {
            toolStrip = new ToolStrip();
            BackButton = new ToolStripButton("Back");
            ForwardButton = new ToolStripButton("Forward");
            HomeButton = new ToolStripButton("Home");
            webBrowser = new WebBrowser();

            BackButton.Click += delegate { webBrowser.GoBack(); };
            ForwardButton.Click += delegate { webBrowser.GoForward(); };
            // The Uri is built from homeURL only when Home is clicked, so SetHomeURL must have
            // stored an absolute address by then, or the Uri constructor throws.
            HomeButton.Click += delegate { GotoUrl(new Uri(homeURL)); };
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip.Items.AddRange(new ToolStripItem[] { BackButton, ForwardButton, HomeButton });
            webBrowser.Dock = DockStyle.Fill;

            // The browser is added before the toolbar. WinForms docks the last added control
            // first, so the toolbar takes the top edge and the Fill-docked browser gets the rest.
            Controls.Add(webBrowser);
            Controls.Add(toolStrip);
        }

        public void SetToolTip(string text)
        {
            HomeButton.ToolTipText = text;
        }

        public void SetHomeURL(string url)
        {
            homeURL = url;
        }

        public void GotoUrl(Uri url)
        {
            // Kept as well, since WebBrowser.Url stays empty where there is no browser engine.
            address = url;
            webBrowser.Navigate(url);
        }

        public void GetFavicon(string url, TabPage tab)
        {
            FaviconGetter fav = new FaviconGetter();
            fav.GetFavicon(url, null, tab);
        }

        public HtmlDocument GetDoc()
        {
            return webBrowser.Document;
        }

        public void browserDispose()
        {
            webBrowser.Dispose();
        }
    }
}
