/*
 * Downloads a list of feed enclosures into a folder one at a time, each on a new BackgroundWorker,
 * and shows progress in the feed control's description label. The constructor enables the busy
 * button and starts the chain. Each worker's completion calls downloadNext, which moves on until
 * the list ends or cancelFlag is set. It then restores the label, disables the button and calls
 * encDownloadComplete. abortDownload sets cancelFlag, which both the read loop and downloadNext
 * check.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Threading;
using System.IO;
using System.Net;
using Microsoft.Feeds.Interop;

namespace WizzRSS
{
    class EncDownloader
    {
        ArrayList Enclosures;
        /// <summary>
        /// Incremented before the worker starts, so while a download runs it equals the 1-based
        /// number of the current file.
        /// </summary>
        int arrayPointer = 0;
        string outputPath = "";
        Label feedDescription;
        string originalText;
        public bool cancelFlag = false;
        string encSize;
        BackgroundWorker bw;

        custcontrols.FeedControl callBack;

        public EncDownloader(ArrayList enclosures, string outputpath, custcontrols.FeedControl callback)
        {
            Enclosures = enclosures;
            outputPath = outputpath;
            feedDescription = callback.FeedDescription;
            callBack = callback;
            originalText = feedDescription.Text;

            callBack.BusyButton.Enabled = true;

            downloadNext();
        }

        private void downloadNext()
        {
            if (!(arrayPointer >= Enclosures.Count || cancelFlag))
            {
                IFeedEnclosure enc = (IFeedEnclosure)Enclosures[arrayPointer];
                encSize = enc.Length.ToString();
                arrayPointer++;

                bw = new BackgroundWorker();
                bw.WorkerReportsProgress = true;
                bw.WorkerSupportsCancellation = true;
                bw.DoWork += new DoWorkEventHandler(DownloadEnclosure);
                bw.ProgressChanged += new ProgressChangedEventHandler(EnclosureDownloadProgress);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(EnclosureDownloaded);

                bw.RunWorkerAsync(enc.Url);
            }
            else
            {
                feedDescription.Text = originalText;
                callBack.BusyButton.Enabled = false;
                callBack.encDownloadComplete();
            }
        }

        private void DownloadEnclosure(object sender, DoWorkEventArgs e)
        {
            int totalBytesRead = 0;

            BackgroundWorker worker = (BackgroundWorker)sender;

            WebRequest req = WebRequest.Create(e.Argument.ToString());

            // A query or fragment is no part of the file name.
            string fileName = e.Argument.ToString().Split('?', '#')[0];

            fileName = fileName.Substring(fileName.LastIndexOf("/") + 1);

            worker.ReportProgress(totalBytesRead, fileName);

            IWebProxy iwp = WebRequest.GetSystemWebProxy();

            if (iwp != null)
            {
                iwp.Credentials = CredentialCache.DefaultCredentials;
                req.Proxy = iwp;
            }

            req.Timeout = 15000;

            try
            {
                string filePath = outputPath + "\\" + fileName;

                // Returning here writes nothing. The completion handler still runs, so the chain
                // moves on to the next enclosure.
                if (!IsInsideFolder(outputPath, filePath))
                    return;

                using WebResponse resp = req.GetResponse();
                using Stream stream = resp.GetResponseStream();

                using FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                byte[] buffer = new byte[1024];

                while (true)
                {
                    int bytesRead = stream.Read(buffer, 0, buffer.Length);

                    // A cancel stops after the current chunk, and the bytes already written stay
                    // in the file.
                    if (bytesRead <= 0 || cancelFlag)
                        break;

                    totalBytesRead += bytesRead;

                    worker.ReportProgress(totalBytesRead, fileName);

                    fs.Write(buffer, 0, bytesRead);
                }

                fs.Flush();
                fs.Close();
                stream.Close();
                resp.Close();
            }
            catch (Exception)
            {
            }
        }

        private bool IsInsideFolder(string folder, string path)
        {
            // With folder C:\out, baseDir is C:\out\. Then C:\out\ep.mp3 passes, C:\out\..
            // resolves to C:\ and fails, and an empty name gives C:\out\ itself, which fails the
            // length test.
            string baseDir = Path.GetFullPath(folder + "\\");
            string fullPath = Path.GetFullPath(path);
            return fullPath.Length > baseDir.Length && fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        private void EnclosureDownloadProgress(object sender, ProgressChangedEventArgs e)
        {
            // ProgressPercentage carries the running byte count, so this reads e.g. Downloading
            // ep.mp3 (2048 of 5000 - file 1 of 3), where 5000 is the enclosure's declared length.
            feedDescription.Text = "Downloading " + e.UserState.ToString() + " (" + e.ProgressPercentage.ToString() + " of " + encSize  + " - file " + arrayPointer + " of " + Enclosures.Count + ")";
        }

        private void EnclosureDownloaded(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs whether the download finished, failed or was cancelled.
            downloadNext();
        }

        //just abort the loop and leave it at that really!
        public void abortDownload()
        {
            cancelFlag = true;
            // CancelAsync only sets CancellationPending, which DownloadEnclosure never reads. The
            // loop stops on cancelFlag instead.
            bw.CancelAsync();
        }
    }
}
