/*
 * Applies changes reported for the feed store to the feed TreeView, with one handler class for
 * each of an added, moved, deleted or count-changed feed or folder. Each constructor starts a
 * BackgroundWorker at once, so creating the object is the whole call. DoWork finds the tree node
 * the change concerns from the store path, and RunWorkerCompleted then edits the tree; that
 * handler runs on the creating thread when that thread has a synchronization context, as the UI
 * thread does. Nodes are found by name with Nodes.Find, which matches TreeNode.Name, then narrowed
 * by path, and folder nodes are told apart from feed nodes by ImageIndex 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Feeds.Interop;

namespace WizzRSS
{
    /// <summary>
    /// Adds a node for a new feed or folder under the node of its parent folder; the folder flag
    /// says which kind path names.
    /// </summary>
    class AddWatcherHandler
    {
        private WizzRSS callBack;
        private bool folder;
        private string path;
        /// <summary>
        /// Made from the tree's font when the handler is constructed, so the completion step only
        /// has to assign it.
        /// </summary>
        private System.Drawing.Font nodefont;

        /// <summary>
        /// path is the store path of the new item, with backslash separators; it needs at least one
        /// backslash, or the Substring in HandleEvent throws.
        /// </summary>
        public AddWatcherHandler(string path, WizzRSS callback, bool folder)
        {
            this.path = path;
            callBack = callback;
            this.folder = folder;
            nodefont = new Font(callBack.FeedTree.Font, FontStyle.Regular);

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(this.HandleEvent);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.HandledEvent);
            // Started last, once both handlers are attached, so the constructor returns before the
            // lookup runs.
            worker.RunWorkerAsync();
        }

        private void HandleEvent(object sender, DoWorkEventArgs e)
        {
            //get the folder the change occured
            String parentpath = path.Substring(0, path.LastIndexOf("\\"));
            // For the path Root\Sports\Scores, parentpath is Root\Sports and nodename is Sports,
            // the parent folder's node key.
            String nodename = parentpath.Substring(parentpath.LastIndexOf("\\") + 1);
            TreeNode[] nodes = callBack.FeedTree.Nodes.Find(nodename, true);
            TreeNode targetNode = null;

            // A single name match is taken without checking its path or kind; with several
            // matches, only folder nodes whose folder Path equals parentpath qualify; with no
            // match, targetNode stays null.
            if (nodes.Length == 1)
            {
                targetNode = nodes[0];
            }
            else
            {
                foreach (TreeNode n in nodes)
                {
                    if (n.ImageIndex == 0)
                    {
                        //only looking through folder nodes (TreeNode.ImageIndex = 0)
                        IFeedFolder f = (IFeedFolder)n.Tag;
                        //match the path exactly
                        if (f.Path == parentpath)
                        {
                            targetNode = n;
                            break;
                        }
                    }
                }
            }
            e.Result = targetNode;
        }

        private void HandledEvent(object sender, RunWorkerCompletedEventArgs e)
        {
            // Null when no parent node matched, and then the change is dropped; the child key
            // tested next is the last path segment, matching the Name given to nodes added below.
            TreeNode parentNode = (TreeNode)e.Result;

            // The handlers run side by side, so a folder's contents may be added with it already.
            if (parentNode != null && !parentNode.Nodes.ContainsKey(path.Substring(path.LastIndexOf("\\") + 1)))
            {
                TreeNode newNode;
                
                if (folder)
                {
                    // This local folder hides the bool field inside the block only; the later if
                    // (folder) still reads the field.
                    IFeedFolder folder = (IFeedFolder)WizzRSS.feedsManager.GetFolder(path);
                    // Key and text are the folder name, with image 0 when unselected and 1 when
                    // selected; image 0 is what marks a folder node in the lookups of this file.
                    newNode = parentNode.Nodes.Add(folder.Name, folder.Name, 0, 1);
                    newNode.Tag = folder;
                }
                else
                {

                    IFeed feed = (IFeed)WizzRSS.feedsManager.GetFeed(path);
                    Uri u = new Uri(feed.Url);
                    // Only the scheme and host of the feed URL are kept, so every feed on one host
                    // shares one favicon key; port and path are dropped.
                    String faviconURL = u.Scheme + "://" + u.Host + "/favicon.ico";
                    String md5Hash = FaviconGetter.CalculateMD5Hash(faviconURL);

                    // The MD5 of the icon URL is the image key; until an image under that key is
                    // in the list, the node gets image index 2.
                    if (FaviconGetter.TreeImageList.Images.Keys.Contains(md5Hash))
                    {
                        newNode = parentNode.Nodes.Add(feed.Name, feed.Name, md5Hash, md5Hash);
                    }
                    else
                    {
                        newNode = parentNode.Nodes.Add(feed.Name, feed.Name, 2, 2);
                    }
                    newNode.Tag = feed;
                }
                newNode.NodeFont = nodefont;

                if (folder)
                {
                    // What was made in the folder before its node was here is in the store already.
                    // It is built apart, since other handlers may add to the node meanwhile.
                    TreeNode built = new TreeNode();
                    callBack.BuildTreeContent(built, (IFeedFolder)newNode.Tag, 0);
                    // The children are copied to an array first because Remove changes built.Nodes
                    // during the loop; a child whose name is already under newNode is skipped,
                    // keeping the node another handler added.
                    TreeNode[] nodes = new TreeNode[built.Nodes.Count];
                    built.Nodes.CopyTo(nodes, 0);
                    foreach (TreeNode n in nodes)
                    {
                        if (!newNode.Nodes.ContainsKey(n.Name))
                        {
                            // A TreeNode belongs to one collection at a time, so it is taken off
                            // the scratch parent before being added.
                            n.Remove();
                            newNode.Nodes.Add(n);
                        }
                    }
                    callBack.setFolderText(newNode);
                }
                else
                {
                    // For a feed, both its own text and its parent folder's text are set, since
                    // the parent now holds one more feed.
                    callBack.setNodeText(newNode);
                    callBack.setFolderText(parentNode);
                }
            }
        }
    }

    /// <summary>
    /// Moves a feed or folder node by removing the node at oldPath and building a new one under the
    /// new parent, reading the moved item from the store. Each side is skipped unless its path
    /// starts with Wizz RSS, so a move into that root only adds a node and a move out of it only
    /// removes one.
    /// </summary>
    class MoveWatcherHandler
    {
        private WizzRSS callBack;
        private bool folder;
        private string path;
        private string oldPath;
        /// <summary>
        /// Set in DoWork and read by the completion handler, which runs after DoWork ends; they are
        /// not passed through e.Result.
        /// </summary>
        private TreeNode fromNode = null;
        private TreeNode toNode = null;

        public MoveWatcherHandler(string path, string oldPath, WizzRSS callback, bool folder)
        {
            this.path = path;
            this.oldPath = oldPath;
            callBack = callback;
            this.folder = folder;

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(this.HandleEvent);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.HandledEvent);
            worker.RunWorkerAsync();
        }

        private void HandleEvent(object sender, DoWorkEventArgs e)
        {
            //get the folder the change occured
            if (oldPath.StartsWith("Wizz RSS"))
            {
                // fromNode is the moved node itself, found by its old full path, while toNode
                // below is the new parent, found from the new path minus its last segment.
                fromNode = GetNode(oldPath);
            }
            if (path.StartsWith("Wizz RSS"))
            {
                toNode = GetNode(path.Substring(0, path.LastIndexOf("\\")));
            }
        }

        private void HandledEvent(object sender, RunWorkerCompletedEventArgs e)
        {
            if (fromNode != null)
            {
                // The parent is read before Remove, which leaves fromNode without a Parent.
                TreeNode parent = fromNode.Parent;
                fromNode.Remove();
                callBack.setFolderText(parent);
            }

            if (toNode != null)
            {
                TreeNode newNode;
                if (folder)
                {
                    IFeedFolder f = (IFeedFolder)WizzRSS.feedsManager.GetFolder(path);
                    // The whole subtree is rebuilt from the store by addChildren, not moved over
                    // from fromNode.
                    newNode = addChildren(f);
                    newNode.Tag = f;
                    // Added with Nodes.Add(TreeNode), which keeps the Name that addChildren set,
                    // so later Find calls can locate it.
                    toNode.Nodes.Add(newNode);
                    callBack.setFolderText(newNode);
                }
                else
                {
                    IFeed feed = (IFeed)WizzRSS.feedsManager.GetFeed(path);
                    Uri u = new Uri(feed.Url);
                    String faviconURL = u.Scheme + "://" + u.Host + "/favicon.ico";
                    String md5Hash = FaviconGetter.CalculateMD5Hash(faviconURL);

                    if (FaviconGetter.TreeImageList.Images.Keys.Contains(md5Hash))
                    {
                        newNode = toNode.Nodes.Add(feed.Name, feed.Name, md5Hash, md5Hash);
                    }
                    else
                    {
                        newNode = toNode.Nodes.Add(feed.Name, feed.Name, 2, 2);
                    }
                    newNode.Tag = feed;
                    callBack.setNodeText(newNode);
                    callBack.setFolderText(newNode.Parent);
                }
            }
        }

        /// <summary>
        /// Builds a detached node for a folder and, recursively, for every subfolder and feed in
        /// it, subfolders first, in the order the store enumerates them. The children's Tags are
        /// set here, but the caller sets the Tag of the node returned.
        /// </summary>
        private TreeNode addChildren(IFeedFolder folder)
        {
            TreeNode folderNode = new TreeNode(folder.Name, 0, 1);
            folderNode.Name = folder.Name;

            // A null collection is skipped; a non-null one is cast to IFeedsEnum so it can be
            // enumerated.
            if (folder.Subfolders != null)
            {
                foreach (IFeedFolder f in (IFeedsEnum)folder.Subfolders)
                {
                    TreeNode subNode = addChildren(f);
                    subNode.Tag = f;
                    // Called once the subfolder's subtree is complete, so its text is set from a
                    // filled node.
                    callBack.setFolderText(subNode);
                    folderNode.Nodes.Add(subNode);
                }
            }

            if (folder.Feeds != null)
            {
                foreach (IFeed f in (IFeedsEnum)folder.Feeds)
                {
                    Uri u = new Uri(f.Url);
                    String faviconURL = u.Scheme + "://" + u.Host + "/favicon.ico";
                    String md5Hash = FaviconGetter.CalculateMD5Hash(faviconURL);

                    TreeNode newNode;
                    if (FaviconGetter.TreeImageList.Images.Keys.Contains(md5Hash))
                    {
                        newNode = folderNode.Nodes.Add(f.Name, f.Name, md5Hash, md5Hash);
                    }
                    else
                    {
                        newNode = folderNode.Nodes.Add(f.Name, f.Name, 2, 2);
                    }
                    newNode.Tag = f;
                    callBack.setNodeText(newNode);
                }
            }

            return folderNode;
        }

        private TreeNode GetNode(string nodepath)
        {
            TreeNode retnode = null;
            // For Root\News\Tech the key searched is Tech at every level; with no match the result
            // is null.
            String nodename = nodepath.Substring(nodepath.LastIndexOf("\\") + 1);
            TreeNode[] nodes = callBack.FeedTree.Nodes.Find(nodename, true);
            if (nodes.Length == 1)
            {
                retnode = nodes[0];
            }
            else
            {
                foreach (TreeNode n in nodes)
                {
                    // With several matches, the path rebuilt from the node names decides, since a
                    // moved item's object already tells its new path. A single match is returned
                    // without a path check.
                    if (callBack.getNodePath(n) == nodepath)
                    {
                        retnode = n;
                        break;
                    }
                }
            }

            return retnode;
        }
    }

    /// <summary>
    /// Removes the node of a deleted feed or folder and refreshes its folders' unread totals.
    /// </summary>
    class DeleteWatcherHandler
    {
        private WizzRSS callBack;
        private bool folder;
        private string path;

        public DeleteWatcherHandler(string path, WizzRSS callback, bool folder)
        {
            this.path = path;
            callBack = callback;
            this.folder = folder;

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(this.HandleEvent);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.HandledEvent);
            worker.RunWorkerAsync();
        }

        private void HandleEvent(object sender, DoWorkEventArgs e)
        {
            e.Result = FindNode(callBack, path, folder);
        }

        private void HandledEvent(object sender, RunWorkerCompletedEventArgs e)
        {
            TreeNode node = (TreeNode)e.Result;

            // A root node has no Parent and is never removed here; a path with no node is ignored.
            if (node != null && node.Parent != null)
            {
                TreeNode parent = node.Parent;
                node.Remove();
                callBack.setFolderText(parent);
            }
        }

        /// <summary>
        /// Finds the feed (or folder) node whose path, rebuilt from the node names, is the store
        /// path; null when the tree has none.
        /// </summary>
        internal static TreeNode FindNode(WizzRSS callBack, string path, bool folder)
        {
            // Unlike the other lookups, even a single match must agree on kind, with folder nodes
            // at ImageIndex 0, and on the rebuilt path, so a feed and a folder of the same name in
            // one place are told apart.
            string nodename = path.Substring(path.LastIndexOf("\\") + 1);

            foreach (TreeNode n in callBack.FeedTree.Nodes.Find(nodename, true))
            {
                if ((n.ImageIndex == 0) == folder && callBack.getNodePath(n) == path)
                {
                    return n;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Refreshes a feed node's unread count and the totals of the folders above it.
    /// </summary>
    class CountChangeWatcherHandler
    {
        private WizzRSS callBack;
        private bool folder;
        private string path;

        public CountChangeWatcherHandler(string path, WizzRSS callback, bool folder)
        {
            this.path = path;
            callBack = callback;
            this.folder = folder;

            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += new DoWorkEventHandler(this.HandleEvent);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.HandledEvent);
            worker.RunWorkerAsync();
        }

        private void HandleEvent(object sender, DoWorkEventArgs e)
        {
            // Uses the delete lookup, so only a node of the stated kind at exactly this path is
            // refreshed.
            e.Result = DeleteWatcherHandler.FindNode(callBack, path, folder);
        }

        private void HandledEvent(object sender, RunWorkerCompletedEventArgs e)
        {
            TreeNode node = (TreeNode)e.Result;

            // With no node for the path, nothing is refreshed.
            if (node != null)
            {
                callBack.setNodeText(node);
                callBack.setFolderText(node.Parent);
            }
        }
    }
}
