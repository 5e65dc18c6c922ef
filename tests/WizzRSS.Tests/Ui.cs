using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WizzRSS.Tests
{
    /// <summary>
    /// Runs each test on the one UI thread in a fresh current folder, with the site stand-in
    /// as the web proxy, and drives the program's windows and dialogs.
    /// </summary>
    static class Ui
    {
        public static readonly string Root = FindRoot();
        public static string Folder;

        static Ui()
        {
            TcpListener l = new TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Process site = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(Root, "stubs", "site", "server.py") + "\" " + port) { UseShellExecute = false });
            AppDomain.CurrentDomain.ProcessExit += delegate { site.Kill(); };
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
            // Every host is reached through the one proxy here, so it gets the connections of many.
            System.Net.ServicePointManager.DefaultConnectionLimit = 32;
            // The program's workers wait in GetResponse, whose own steps need pool threads too;
            // Mono adds threads slowly, so a small machine could stall past the request timeout.
            ThreadPool.SetMinThreads(32, 32);
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            work = StartThread();
        }

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            }
            return dir;
        }

        /// <summary>
        /// Mono's WindowsFormsSynchronizationContext posts to the first UI thread only, so every
        /// test runs on one thread that lives as long as the test run.
        /// </summary>
        static readonly BlockingCollection<Action> work;

        static BlockingCollection<Action> StartThread()
        {
            BlockingCollection<Action> queue = new BlockingCollection<Action>();
            Thread t = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                System.Windows.Forms.Timer watchdog = new System.Windows.Forms.Timer { Interval = 500 };
                watchdog.Tick += Watch;
                watchdog.Start();
                foreach (Action a in queue.GetConsumingEnumerable())
                {
                    a();
                }
            });
            t.IsBackground = true;
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            return queue;
        }

        public static void Run(Action body)
        {
            Folder = Path.Combine(Path.GetTempPath(), "wizz-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
            Exception error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            work.Add(() =>
            {
                unanswered = null;
                try
                {
                    body();
                }
                catch (Exception e)
                {
                    error = e;
                }
                if (error == null && unanswered != null)
                {
                    error = new Exception("No answer to " + unanswered);
                }
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    f.Dispose();
                }
                Pump(100);
                done.Set();
            });
            done.WaitOne();
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// Writes a store holding "Wizz RSS" with the given content, so the window starts past the
        /// first-run question.
        /// </summary>
        public static void Store(string content = "")
        {
            File.WriteAllText("FeedStore.xml", "<folder><folder name=\"Wizz RSS\">" + content + "</folder></folder>");
        }

        public static string Feed(string name, string url, int items = 0, int read = 0)
        {
            string s = "<feed name=\"" + name + "\" url=\"" + url + "\">";
            for (int i = 0; i < items; i++)
            {
                s += "<item id=\"" + url + i + "\" title=\"Item " + i + "\" link=\"" + url + "/" + i + "\" pubDate=\"2026-12-0" + (i + 1) + "T10:00:00Z\" read=\"" + (i < read ? "true" : "false") + "\" />";
            }
            return s + "</feed>";
        }

        public static WizzRSS Open()
        {
            WizzRSS w = new WizzRSS();
            w.Show();
            WaitFor(() => w.FeedTree.Nodes.Count > 0);
            return w;
        }

        /// <summary>
        /// Closes the window as the user does. The store stand-in is no COM object, so
        /// ReleaseComObject throws at the end of FormClosed, after the settings are written.
        /// </summary>
        public static void Close(WizzRSS w)
        {
            try
            {
                w.Close();
            }
            catch (ArgumentException)
            {
            }
        }

        public static void WaitFor(Func<bool> done, int ms = 15000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(sw.ElapsedMilliseconds < ms, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public static void Pump(int ms = 300)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        static readonly HashSet<Form> taken = new HashSet<Form>();
        static readonly Dictionary<Form, Stopwatch> waiting = new Dictionary<Form, Stopwatch>();
        static string unanswered;

        /// <summary>
        /// Closes a modal window that no test answers within five seconds, so that the test fails
        /// instead of hanging.
        /// </summary>
        static void Watch(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(x => x.Visible && x.Modal && !taken.Contains(x)).ToArray())
            {
                if (!waiting.ContainsKey(f))
                {
                    waiting[f] = Stopwatch.StartNew();
                }
                else if (waiting[f].ElapsedMilliseconds > 5000)
                {
                    unanswered = Describe(f);
                    f.Close();
                }
            }
        }

        static string Describe(Form f)
        {
            return f.Text + "|" + (f.GetType().Name == "MessageBoxForm" ? Get<string>(f, "msgbox_text") : "");
        }

        /// <summary>
        /// Runs act and answers each window (a dialog or a MessageBox) that opens meanwhile with the
        /// next answer, any more with OK; hands back their "title|message" lines.
        /// </summary>
        public static string Answer(Action act, params Action<Form>[] answers)
        {
            return Answer(false, act, answers);
        }

        /// <summary>
        /// Answers the MessageBoxes that open while act runs with the button of that text.
        /// </summary>
        public static string Reply(Action act, string button = "OK")
        {
            return Answer(true, act, f => Press(f, button));
        }

        static string Answer(bool box, Action act, params Action<Form>[] answers)
        {
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            List<string> seen = new List<string>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => !before.Contains(x) && x.Visible && !(x is WizzRSS)
                    && !taken.Contains(x) && (!box || x.GetType().Name == "MessageBoxForm"));
                if (f != null)
                {
                    taken.Add(f);
                    seen.Add(Describe(f));
                    (seen.Count <= answers.Length ? answers[seen.Count - 1] : g => Press(g, "OK"))(f);
                }
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                timer.Stop();
            }
            return seen.Count == 0 ? null : string.Join("\n", seen);
        }

        public static void Press(Control form, string text)
        {
            All<Button>(form).First(b => b.Text.Replace("&", "") == text).PerformClick();
        }

        public static IEnumerable<T> All<T>(Control root) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T t)
                {
                    yield return t;
                }
                foreach (T x in All<T>(c))
                {
                    yield return x;
                }
            }
        }

        public static T Get<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                {
                    return (T)f.GetValue(o);
                }
            }
            throw new MissingFieldException(name);
        }

        public static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
        }

        public static void Click(object o, string item)
        {
            Get<ToolStripItem>(o, item).PerformClick();
        }

        /// <summary>
        /// Drops data on the middle of a tree node, as a drag from elsewhere ends.
        /// </summary>
        public static void Drop(WizzRSS w, TreeNode target, IDataObject data)
        {
            System.Drawing.Rectangle b = target.Bounds;
            System.Drawing.Point p = w.FeedTree.PointToScreen(new System.Drawing.Point(b.X + b.Width / 2, b.Y + b.Height / 2));
            Call(w, "FeedTree_DragDrop", w.FeedTree, new DragEventArgs(data, 0, p.X, p.Y, DragDropEffects.All, DragDropEffects.Move));
        }

        public static TreeNode Node(WizzRSS w, string path)
        {
            TreeNode n = null;
            WaitFor(() => (n = Find(w.FeedTree.Nodes, path)) != null);
            return n;
        }

        static TreeNode Find(TreeNodeCollection nodes, string path)
        {
            string[] names = path.Split('\\');
            TreeNode n = nodes.Cast<TreeNode>().FirstOrDefault(x => x.Name == names[0]);
            return n == null || names.Length == 1 ? n : Find(n.Nodes, path.Substring(names[0].Length + 1));
        }
    }
}
