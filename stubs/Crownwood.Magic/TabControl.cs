// Stand-in for Crownwood.Magic.Controls (a third-party WinForms tab control library that no
// registry serves): a WinForms TabControl with a close button over the right end of its tab strip,
// and only the members the program calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.Magic.Controls
{
    public class TabPage : System.Windows.Forms.TabPage
    {
        bool selected;
        Icon icon;

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        /// <summary>
        /// Shown in the page's tab header, through the tab control's image list.
        /// </summary>
        public Icon Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                if (value != null && Parent is System.Windows.Forms.TabControl tabs)
                {
                    tabs.ImageList.Images.Add(value);
                    ImageIndex = tabs.ImageList.Images.Count - 1;
                }
            }
        }

        /// <summary>
        /// True selects the page; set before the page is added, it is selected when added.
        /// </summary>
        public bool Selected
        {
            get { return Parent is System.Windows.Forms.TabControl tabs ? tabs.SelectedTab == this : selected; }
            set
            {
                selected = value;
                if (value && Parent is System.Windows.Forms.TabControl tabs)
                {
                    tabs.SelectedTab = this;
                }
            }
        }
    }

    public class TabControl : UserControl
    {
        public enum HideTabsModes { ShowAlways }

        readonly System.Windows.Forms.TabControl tabs = new System.Windows.Forms.TabControl();
        readonly Button closeButton = new Button();

        public TabControl()
        {
            tabs.Dock = DockStyle.Fill;
            tabs.ImageList = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
            closeButton.Text = "x";
            closeButton.Size = new Size(22, 21);
            closeButton.Font = new Font(FontFamily.GenericSansSerif, 7F);
            closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            closeButton.Click += delegate { ClosePressed?.Invoke(this, EventArgs.Empty); };
            Controls.Add(closeButton);
            Controls.Add(tabs);
            TabPages = new TabPageCollection(tabs);
        }

        public event EventHandler ClosePressed;

        public HideTabsModes HideTabsMode { get; set; }
        public bool ShowArrows { get; set; }
        public TabPageCollection TabPages { get; private set; }

        public bool PositionTop
        {
            get { return tabs.Alignment == TabAlignment.Top; }
            set { tabs.Alignment = value ? TabAlignment.Top : TabAlignment.Bottom; }
        }

        public bool ShowClose
        {
            get { return closeButton.Visible; }
            set { closeButton.Visible = value; }
        }

        public int SelectedIndex
        {
            get { return tabs.SelectedIndex; }
            set { tabs.SelectedIndex = value; }
        }

        public TabPage SelectedTab
        {
            get { return (TabPage)tabs.SelectedTab; }
            set { tabs.SelectedTab = value; }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            closeButton.Location = new Point(Width - closeButton.Width, 0);
            closeButton.BringToFront();
        }

        public class TabPageCollection
        {
            readonly System.Windows.Forms.TabControl tabs;

            internal TabPageCollection(System.Windows.Forms.TabControl tabs)
            {
                this.tabs = tabs;
            }

            public int Count { get { return tabs.TabPages.Count; } }
            public TabPage this[int index] { get { return (TabPage)tabs.TabPages[index]; } }

            public void Add(TabPage page)
            {
                bool select = page.Selected;
                tabs.TabPages.Add(page);
                // An icon set before the page was added reaches the header only now.
                page.Icon = page.Icon;
                if (select)
                {
                    tabs.SelectedTab = page;
                }
            }

            public void AddRange(TabPage[] pages)
            {
                foreach (TabPage page in pages)
                {
                    Add(page);
                }
            }

            public void Remove(TabPage page)
            {
                tabs.TabPages.Remove(page);
                ShowSelected();
            }

            public void RemoveAt(int index)
            {
                tabs.TabPages.RemoveAt(index);
                ShowSelected();
            }

            /// <summary>
            /// Mono's TabControl keeps the selected index when a page goes, but does not show the
            /// page that moves into it; selecting the index again shows it.
            /// </summary>
            void ShowSelected()
            {
                int selected = tabs.SelectedIndex;
                tabs.SelectedIndex = -1;
                tabs.SelectedIndex = selected;
            }
        }
    }
}
