/*
 * Exports the feed tree to an OPML file chosen in a save dialog, and imports OPML from a chosen
 * file or a typed URL. Export runs on the calling thread and walks folders recursively through
 * addFolder. Each import first stores the target root folder and the caller in fields, enables the
 * caller's busy button, then loads and parses the document on a BackgroundWorker whose completion
 * handler only disables that button. Both import paths end in procDoc, which checks the opml, head
 * and body structure, picks or creates a folder named after the title, and hands nested outlines
 * to the recursive procChildNodes.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using Microsoft.Feeds.Interop;
using System.Net;
using System.ComponentModel;

namespace WizzRSS
{
    /// <summary>
    /// Exports the feed store as OPML and imports OPML from a file or a URL into a folder named
    /// after the document title.
    /// </summary>
    class OPML
    {
        /// <summary>
        /// Caller whose BusyButton is switched on when an import starts and off in the completion
        /// handlers; set by importFile and importURL.
        /// </summary>
        WizzRSS callBack;

        /// <summary>
        /// Parent of the import folder; set by the import methods before RunWorkerAsync, because
        /// the DoWork handlers read it on the worker thread.
        /// </summary>
        IFeedFolder rootFolder;

        /// <summary>
        /// Nothing is written and no message is shown unless the user confirms the dialog.
        /// </summary>
        public void export(IFeedFolder rootFolder)
        {
            SaveFileDialog exportDialog = new SaveFileDialog();
            exportDialog.FileName = "OPMLExport.opml";
            exportDialog.DefaultExt = "opml";
            exportDialog.Filter = "OPML (*.xml *.opml)|*.xml;*.opml";
            exportDialog.InitialDirectory = "C:\\";

            DialogResult result = exportDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                XmlDocument opmlDoc = new XmlDocument();

                // The empty standalone argument leaves the standalone attribute out of the written
                // declaration.
                XmlDeclaration dec = opmlDoc.CreateXmlDeclaration("1.0", "UTF-8", "");

                opmlDoc.AppendChild(dec);

                XmlElement root = opmlDoc.CreateElement("opml");
                root.SetAttribute("version", "1.0");

                XmlElement head = opmlDoc.CreateElement("head");
                root.AppendChild(head);

                XmlElement title = opmlDoc.CreateElement("title");
                title.InnerText = "Wizz RSS OPML Export";
                head.AppendChild(title);

                // head is already a child of root, so appending it again moves it rather than
                // adding a copy; body is appended afterwards, so head still comes first.
                root.AppendChild(head);

                XmlElement body = opmlDoc.CreateElement("body");
                root.AppendChild(body);

                // The root folder itself becomes the single outline under body, with feeds listed
                // before subfolders at every level.
                addFolder(rootFolder, body, opmlDoc);

                // The declaration was appended first, so it stays ahead of the root element.
                opmlDoc.AppendChild(root);

                // FileName holds the full path the user picked, and Save replaces any file already
                // there.
                opmlDoc.Save(exportDialog.FileName);

                MessageBox.Show("OPML exported successfully", "OPML Export", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // Reached on both the confirmed and the cancelled path, so the dialog is released
            // either way.
            exportDialog.Dispose();
        }

        /// <summary>
        /// Builds one outline for parentFolder, adds its feeds, then recurses into subfolders, and
        /// attaches the finished outline to parentElem last. For example, a root holding feed A and
        /// subfolder B with feed C gives outline(root) containing outline A, then outline B
        /// containing outline C.
        /// </summary>
        private void addFolder(IFeedFolder parentFolder, XmlElement parentElem, XmlDocument opmlDoc)
        {
            XmlElement folder = opmlDoc.CreateElement("outline");
            folder.SetAttribute("text", parentFolder.Name);

            foreach (IFeed childFeed in (IFeedsEnum)parentFolder.Feeds)
            {
                XmlElement feed = opmlDoc.CreateElement("outline");

                feed.SetAttribute("text", childFeed.Name);
                feed.SetAttribute("type", "rss");
                // The xmlUrl attribute is what procDoc and procChildNodes test to tell a feed from
                // a folder on import.
                feed.SetAttribute("xmlUrl", childFeed.Url);

                folder.AppendChild(feed);
            }

            foreach (IFeedFolder childFolder in (IFeedsEnum)parentFolder.Subfolders)
            {
                addFolder(childFolder, folder, opmlDoc);
            }

            parentElem.AppendChild(folder);
        }

        /// <summary>
        /// On OK, the chosen file is loaded and processed in the background by DoOPMLImport; the
        /// fields are set first because the worker and DoneOPMLImport read them.
        /// </summary>
        public void importFile(IFeedFolder rootFolder, WizzRSS callback)
        {
            this.rootFolder = rootFolder;
            callBack = callback;

            OpenFileDialog importDialog = new OpenFileDialog();
            importDialog.FileName = "OPMLExport.opml";
            importDialog.DefaultExt = "opml";
            importDialog.Filter = "OPML (*.xml *.opml)|*.xml;*.opml";
            importDialog.InitialDirectory = "C:\\";

            DialogResult result = importDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                // Turned off again in DoneOPMLImport when the worker ends, whether the import
                // succeeded or not.
                callBack.BusyButton.Enabled = true;

                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(DoOPMLImport);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(DoneOPMLImport);

                // The worker gets the path string, so disposing the dialog below does not affect
                // it.
                bw.RunWorkerAsync(importDialog.FileName);
            }

            importDialog.Dispose();
        }

        /// <summary>
        /// Same flow as importFile, but it reads a URL from an OPMLUrl dialog and hands a parsed
        /// Uri to DownloadOPML.
        /// </summary>
        public void importURL(IFeedFolder rootFolder, WizzRSS callback)
        {
            this.rootFolder = rootFolder;
            callBack = callback;
            OPMLUrl url = new OPMLUrl();

            DialogResult result = url.ShowDialog();

            if (result == DialogResult.OK)
            {
                try
                {
                    // Throws for relative or malformed text. The busy button is enabled only after
                    // this parse succeeds.
                    Uri opmlUri = new Uri(url.UrlText.Text);

                    callBack.BusyButton.Enabled = true;

                    BackgroundWorker bw = new BackgroundWorker();
                    bw.DoWork += new DoWorkEventHandler(DownloadOPML);
                    bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OPMLDownloaded);

                    bw.RunWorkerAsync(opmlUri);
                }
                catch (Exception)
                {
                    // A failed parse lands here before the busy button is touched, so it stays
                    // off.
                    MessageBox.Show("The supplied OPML Url seems to be invalid", "OPML Url Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            url.Dispose();
        }

        /// <summary>
        /// Fetches the OPML through the system proxy with default credentials, then parses and
        /// imports it, all on the worker thread.
        /// </summary>
        private void DownloadOPML(object sender, DoWorkEventArgs e)
        {
            Uri url = (Uri)e.Argument;

            WebRequest req = WebRequest.Create(url);

            IWebProxy iwp = WebRequest.GetSystemWebProxy();

            if (iwp != null)
            {
                iwp.Credentials = CredentialCache.DefaultCredentials;
                req.Proxy = iwp;
            }

            req.Timeout = 15000;

            try
            {
                using WebResponse resp = req.GetResponse();
                using Stream stream = resp.GetResponseStream();

                XmlDocument opmlDoc = new XmlDocument();
                // Stops the loader from fetching external DTDs or entities.
                opmlDoc.XmlResolver = null;

                // Load reads the whole response; a response that is not well-formed XML throws and
                // reaches the catch below.
                opmlDoc.Load(stream);

                stream.Close();
                resp.Close();

                // Runs on the worker thread, and any failure is reported here. OPMLDownloaded only
                // clears the busy button.
                procDoc(opmlDoc, rootFolder);
            }
            catch (Exception)
            {
                MessageBox.Show("An error occurred processing the specified OPML", "OPML Import Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Errors were already reported inside the worker, so this only clears the busy state.
        /// </summary>
        private void OPMLDownloaded(object sender, RunWorkerCompletedEventArgs e)
        {
            callBack.BusyButton.Enabled = false;
        }

        /// <summary>
        /// Loads the file by its path with the resolver cleared, as on the URL path; any load or
        /// import failure shows the file-specific message.
        /// </summary>
        private void DoOPMLImport(object sender, DoWorkEventArgs e)
        {
            try
            {
                XmlDocument import = new XmlDocument();
                import.XmlResolver = null;

                import.Load(e.Argument.ToString());

                procDoc(import, rootFolder);
            }
            catch (Exception)
            {
                MessageBox.Show("An error occurred processing the specified OPML file", "OPML Import Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void DoneOPMLImport(object sender, RunWorkerCompletedEventArgs e)
        {
            callBack.BusyButton.Enabled = false;
        }

        /// <summary>
        /// Any missing opml, head or body element, or an empty body, shows one generic error and
        /// creates nothing.
        /// </summary>
        private void procDoc(XmlDocument doc, IFeedFolder rootFolder)
        {
            IFeedFolder folder = null;

            // Folder name used when head has no title element.
            string importName = "OPML importFile";

            // The opml element is matched anywhere in the document by tag name, not only as the
            // root.
            XmlNode opmlRoot = doc.GetElementsByTagName("opml")[0];

            if (opmlRoot == null)
            {
                showError();
            }
            else
            {
                // A relative path, so only a head that is a direct child of the opml element
                // counts.
                XmlNode opmlHead = opmlRoot.SelectSingleNode("./head");

                if (opmlHead == null)
                {
                    showError();
                }
                else
                {
                    XmlNode opmlTitle = opmlHead.SelectSingleNode("./title");

                    if (opmlTitle != null)
                    {
                        // Dots become spaces, e.g. "my.feeds" becomes "my feeds". The title falls
                        // back to "OPML importFile" when absent.
                        importName = opmlTitle.InnerText.Replace(".", " ");
                    }

                    // body is checked even when head has no title; head, body and at least one
                    // direct outline are the only required parts.
                    XmlNode opmlBody = opmlRoot.SelectSingleNode("./body");

                    if (opmlBody == null)
                    {
                        showError();
                    }
                    else
                    {
                        // Only direct outline children are taken here; deeper ones are reached
                        // through procChildNodes.
                        XmlNodeList opmlOutlines = opmlBody.SelectNodes("./outline");

                        if (opmlOutlines.Count == 0)
                        {
                            showError();
                        }
                        else
                        {
                            // The target folder is reused if one of that name exists, so importing
                            // the same file again adds into the same folder.
                            if (rootFolder.ExistsSubfolder(importName))
                            {
                                folder = (IFeedFolder)rootFolder.GetSubfolder(importName);
                            }
                            else
                            {
                                folder = (IFeedFolder)rootFolder.CreateSubfolder(importName);
                            }

                            // "./outline" selects only elements, so the cast to XmlElement holds
                            // for each node.
                            foreach (XmlElement outline in opmlOutlines)
                            {
                                // An outline without child nodes is a leaf. With xmlUrl it is a
                                // feed, and without it an empty folder.
                                if (outline.ChildNodes.Count == 0)
                                {
                                    string title = outline.GetAttribute("text");

                                    if (outline.HasAttribute("xmlUrl"))
                                    {
                                        string url = outline.GetAttribute("xmlUrl");

                                        // A URL subscribed anywhere in the store is skipped, not
                                        // only one in this folder.
                                        if (!WizzRSS.feedsManager.IsSubscribed(url))
                                        {
                                            string newtitle = title;

                                            // With "Tech" and "Tech1" already present, the loop
                                            // tries "Tech1", then "Tech2", and creates "Tech2".
                                            int counter = 1;

                                            while (folder.ExistsFeed(newtitle))
                                            {
                                                newtitle = title + counter.ToString();
                                                counter++;
                                            }

                                            folder.CreateFeed(newtitle, url);
                                        }
                                    }
                                    else
                                    {
                                        // A leaf without xmlUrl creates an empty folder, or
                                        // nothing if a folder of that title exists.
                                        if (!folder.ExistsSubfolder(title))
                                        {
                                            folder.CreateSubfolder(title);
                                        }
                                    }

                                }
                                else
                                {
                                    // An outline with child nodes is treated as a folder even if
                                    // it also has xmlUrl; that URL is not used.
                                    procChildNodes(outline, folder);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Nested outlines map to subfolders of the same "text" name, reused when present.
        /// </summary>
        private void procChildNodes(XmlElement outline, IFeedFolder parentFolder)
        {
            IFeedFolder folder;

            if (!parentFolder.ExistsSubfolder(outline.GetAttribute("text")))
            {
                folder = (IFeedFolder)parentFolder.CreateSubfolder(outline.GetAttribute("text"));
            }
            else
            {
                folder = (IFeedFolder)parentFolder.GetSubfolder(outline.GetAttribute("text"));
            }

            // Same leaf and branch split as the top level of procDoc, one recursion per level of
            // nesting.
            foreach (XmlElement child in outline.SelectNodes("./outline"))
            {
                if (child.ChildNodes.Count == 0)
                {
                    string title = child.GetAttribute("text");

                    if (child.HasAttribute("xmlUrl"))
                    {
                        string url = child.GetAttribute("xmlUrl");

                        // Unlike the top level, no numeric suffix is added here. A feed whose
                        // title matches an existing subfolder or feed is not created.
                        if (!folder.ExistsSubfolder(title) && !folder.ExistsFeed(title))
                        {
                            // Tested after the name checks, so an already subscribed URL is
                            // skipped without any message.
                            if (!WizzRSS.feedsManager.IsSubscribed(url))
                            {
                                folder.CreateFeed(title, url);
                            }
                        }
                    }
                    else
                    {
                        if (!folder.ExistsSubfolder(title))
                        {
                            folder.CreateSubfolder(title);
                        }
                    }
                }
                else
                {
                    procChildNodes(child, folder);
                }
            }
        }

        /// <summary>
        /// One shared message for every structural failure in procDoc; it does not say which
        /// element was missing.
        /// </summary>
        private void showError()
        {
            MessageBox.Show("The imported OPML appears to be invalid", "OPML Import Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
