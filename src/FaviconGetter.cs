using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using TabPage = Crownwood.Magic.Controls.TabPage;

namespace WizzRSS
{
    /// <summary>
    /// Keeps the feed tree's images: 0 folder, 1 open folder, 2 feed, then each site's favicon
    /// keyed by the MD5 hash of its "scheme://host/favicon.ico" address. Favicons are saved in a
    /// favicons folder beside the settings file, so they are there at the next start.
    /// </summary>
    public class FaviconGetter
    {
        public static ImageList TreeImageList = new ImageList();
        static string faviconFolder = "favicons";

        TreeNode node;
        TabPage tab;
        string key;

        public static void InitImageList()
        {
            TreeImageList.ColorDepth = ColorDepth.Depth32Bit;
            TreeImageList.Images.Clear();
            TreeImageList.Images.Add(Properties.Resources.folder);
            TreeImageList.Images.Add(Properties.Resources.folderopen);
            TreeImageList.Images.Add(Properties.Resources.feed);

            if (Directory.Exists(faviconFolder))
            {
                foreach (string file in Directory.GetFiles(faviconFolder, "*.ico"))
                {
                    AddIcon(file);
                }
            }
        }

        public static string CalculateMD5Hash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(input)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        static Icon AddIcon(string file)
        {
            try
            {
                Icon icon = new Icon(file, 16, 16);
                string key = Path.GetFileNameWithoutExtension(file);
                if (!TreeImageList.Images.ContainsKey(key))
                {
                    TreeImageList.Images.Add(key, icon);
                }
                return icon;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches the favicon of the url's host in the background (once; later calls use the
        /// saved file) and sets it on the node, when there is one, and on the tab.
        /// </summary>
        public void GetFavicon(string url, TreeNode node, TabPage tab)
        {
            this.node = node;
            this.tab = tab;
            Uri u = new Uri(url);
            string faviconURL = u.Scheme + "://" + u.Host + "/favicon.ico";
            key = CalculateMD5Hash(faviconURL);

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(DownloadFavicon);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(FaviconDownloaded);
            bw.RunWorkerAsync(faviconURL);
        }

        private void DownloadFavicon(object sender, DoWorkEventArgs e)
        {
            string file = Path.Combine(faviconFolder, key + ".ico");

            if (!File.Exists(file))
            {
                WebRequest req = WebRequest.Create(e.Argument.ToString());
                IWebProxy iwp = WebRequest.GetSystemWebProxy();

                if (iwp != null)
                {
                    iwp.Credentials = CredentialCache.DefaultCredentials;
                    req.Proxy = iwp;
                }
                req.Timeout = 15000;

                using (WebResponse resp = req.GetResponse())
                using (MemoryStream ms = new MemoryStream())
                {
                    resp.GetResponseStream().CopyTo(ms);
                    Directory.CreateDirectory(faviconFolder);
                    File.WriteAllBytes(file, ms.ToArray());
                }
            }
            e.Result = file;
        }

        private void FaviconDownloaded(object sender, RunWorkerCompletedEventArgs e)
        {
            // A failed download leaves the node and tab with their images.
            Icon icon = e.Error == null ? AddIcon((string)e.Result) : null;

            if (icon != null)
            {
                if (node != null)
                {
                    node.ImageKey = key;
                    node.SelectedImageKey = key;
                }
                tab.Icon = icon;
            }
        }
    }
}
