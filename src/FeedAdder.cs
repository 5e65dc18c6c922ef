/*
 * Fetches a feed URL on a background worker and reads the first chunk of the response to find the
 * feed's title. It then creates a feed under that title in the given folder. GetFeed hands back
 * through e.Result either the title text or one of two marker strings. GotFeed turns null and the
 * markers into error boxes and otherwise picks a free name and calls CreateFeed. The fields carry
 * the URL, folder and button from AddFeed to the completion handler.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.IO;
using System.Text;
using System.Web;
using Microsoft.Feeds.Interop;
using System.Windows.Forms;

namespace WizzRSS
{
    class FeedAdder
    {
        string feedURL;
        IFeedFolder folder;
        ToolStripButton busyButton;

        /// <summary>
        /// Nothing here enables busyButton. GotFeed disables it once the fetch ends.
        /// </summary>
        public void AddFeed(string URL, IFeedFolder folder, ToolStripButton busybutton)
        {
            feedURL = URL;
            this.folder = folder;
            busyButton = busybutton;

            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(GetFeed);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(GotFeed);

            bw.RunWorkerAsync(URL);
        }

        private void GetFeed(object sender, DoWorkEventArgs e)
        {
            try
            {
                WebRequest request = WebRequest.Create(e.Argument.ToString());

                IWebProxy iwp = WebRequest.GetSystemWebProxy();

                if (iwp != null)
                {
                    iwp.Credentials = CredentialCache.DefaultCredentials;
                    request.Proxy = iwp; 
                }

                request.Timeout = 15000;

                using WebResponse response = request.GetResponse();
                using Stream stream = response.GetResponseStream();

                byte[] buffer = new byte[1024];

                // Only the first read, of up to 1024 bytes decoded as UTF-8, is inspected. The
                // title must appear within it. A byte-order mark or white space before the
                // declaration is skipped.
                int bytesRead = stream.Read(buffer, 0, buffer.Length);

                string titleData = Encoding.UTF8.GetString(buffer, 0, bytesRead).TrimStart('\uFEFF', ' ', '\t', '\r', '\n');

                // The response must begin with an XML declaration, or it is rejected.
                if (!titleData.StartsWith("<?xml"))
                {
                    e.Result = "Not XML";
                }
                else
                {
                    int tagIndex = titleData.IndexOf("<title");

                    if (tagIndex != -1)
                    {
                        // For <title type="text">My Feed</title>, skipping the six characters of
                        // <title leaves the attributes. Cutting past > gives My Feed</title>, and
                        // cutting at </title> leaves My Feed.
                        titleData = titleData.Substring(tagIndex + 6);

                        tagIndex = titleData.IndexOf(">");

                        titleData = titleData.Substring(tagIndex + 1);

                        tagIndex = titleData.IndexOf("</title>");

                        // If </title> is not in the first chunk, IndexOf returns -1 and Substring
                        // throws, so the catch leaves Result null.
                        titleData = titleData.Substring(0, tagIndex);

                        e.Result = titleData;
                    }
                    else
                    {
                        e.Result = "Title not found";
                    }
                }
                stream.Close();
                response.Close();
            }
            catch (Exception)
            {
            }
        }

        private void GotFeed(object sender, RunWorkerCompletedEventArgs e)
        {
            busyButton.Enabled = false;

            // Null means GetFeed threw, for example on a network error or a timeout.
            if (e.Result == null)
            {
                MessageBox.Show("An error occurred while trying to read the " + feedURL + " feed", "Error Reading Feed", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (e.Result.Equals("Not XML"))
            {
                MessageBox.Show("The feed you are trying add doesn't contain valid XML", "Invalid XML", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (e.Result.Equals("Title not found"))
            {
                MessageBox.Show("The feed you are trying add doesn't contain a title", "No feed title", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // Decodes entities, so A &amp; B becomes A & B.
                string title = HttpUtility.HtmlDecode(e.Result.ToString());

                string newtitle = title;

                int counter = 1;

                // Appends a counter until the name is free. With News taken, News1 is tried, then
                // News2.
                while (folder.ExistsFeed(newtitle))
                {
                    newtitle = title + counter.ToString();
                    counter++;
                }

                folder.CreateFeed(newtitle, feedURL);
            }
        }
    }
}
