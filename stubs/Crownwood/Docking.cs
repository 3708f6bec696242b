// Replacement for Crownwood.DotNetMagic's docking manager (Crownwood.DotNetMagic.Docking, with VisualStyle and
// ResourceHelper from .Common and PopupMenu from .Menus), on plain WinForms panels and splitters: each Content is shown
// in a WindowContent (tabs when it holds several), windows stack in a Zone docked on a side of the host form.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Menus;

namespace Crownwood.DotNetMagic.Common
{
    public enum VisualStyle { IDE2005 }

    public static class ResourceHelper
    {
        // Cuts the bitmap resource into images of imageSize; magenta pixels are transparent.
        public static ImageList LoadBitmapStrip(Type assemblyType, string resourceName, Size imageSize)
        {
            ImageList list = new ImageList();
            list.ColorDepth = ColorDepth.Depth32Bit;
            list.ImageSize = imageSize;
            list.TransparentColor = Color.Magenta;
            using (Stream stream = assemblyType.Assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    throw new FileNotFoundException("No resource " + resourceName + " in " + assemblyType.Assembly.GetName().Name);
                }
                using (Image image = Image.FromStream(stream))
                {
                    list.Images.AddStrip(new Bitmap(image));
                }
            }
            return list;
        }
    }
}

namespace Crownwood.DotNetMagic.Menus
{
    public class PopupMenu : ContextMenuStrip
    {
    }
}

namespace Crownwood.DotNetMagic.Docking
{
    public enum State { DockLeft, DockRight, DockBottom }

    public class Content
    {
        internal Control mControl;
        internal WindowContent mWindow;
        internal bool mVisible = true;
        internal bool mAutoHidden;

        internal Content(Control control, string title)
        {
            mControl = control;
            Title = title;
            CloseButton = true;
            DisplaySize = new Size(200, 200);
            Form form = control as Form;
            if (form != null)
            {
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
            }
            // Mono's X11 driver may size a window as a ConfigureNotify of an earlier layout says, after a later
            // layout (and then skips a resize to that size): the content takes its place again, once the
            // arrangement under way is done.
            control.Resize += delegate
            {
                if (control.Parent != null && control.Parent.IsHandleCreated)
                {
                    control.Parent.BeginInvoke(new MethodInvoker(control.Parent.PerformLayout));
                }
            };
        }

        public string Title { get; private set; }
        public bool CloseButton { get; set; }
        public Size DisplaySize { get; set; }
        public Size AutoHideSize { get; set; }
        public Size FloatingSize { get; set; }
        public bool Visible { get { return mVisible && mWindow != null; } }
    }

    public class ContentCollection
    {
        private List<Content> mContents = new List<Content>();

        internal List<Content> All { get { return mContents; } }

        public Content this[string title] { get { return mContents.Find(c => c.Title == title); } }

        public Content Add(Control control, string title)
        {
            Content content = new Content(control, title);
            mContents.Add(content);
            return content;
        }

        public Content Add(Control control, string title, ImageList imageList, int imageIndex) { return Add(control, title); }
    }

    public class Window : Panel
    {
        internal Splitter mSplitter = new Splitter();

        public Zone ParentZone { get; internal set; }
    }

    // A caption with the title (a close button, a right-click menu) over the content, or tabs when several show.
    public class WindowContent : Window
    {
        private const int kCaptionHeight = 20;

        internal List<Content> mContents = new List<Content>();
        private List<Content> mShown = new List<Content>();
        private Label mCaption = new Label();
        private Label mClose = new Label();
        private System.Windows.Forms.TabControl mTabs = new System.Windows.Forms.TabControl();
        private DockingManager mManager;

        internal WindowContent(DockingManager manager)
        {
            mManager = manager;
            mCaption.Dock = DockStyle.Top;
            mCaption.Height = kCaptionHeight;
            mCaption.TextAlign = ContentAlignment.MiddleLeft;
            mCaption.BackColor = SystemColors.ActiveCaption;
            mCaption.ForeColor = SystemColors.ActiveCaptionText;
            mCaption.MouseUp += OnCaptionMouseUp;
            mClose.Text = "x";
            mClose.TextAlign = ContentAlignment.MiddleCenter;
            mClose.Dock = DockStyle.Right;
            mClose.Width = kCaptionHeight;
            mClose.Click += delegate { mManager.HideContent(Active); };
            mCaption.Controls.Add(mClose);
            mTabs.Dock = DockStyle.Fill;
            mTabs.Alignment = TabAlignment.Bottom;
            mTabs.SelectedIndexChanged += delegate { ShowCaption(); };
            Controls.Add(mTabs);
            Controls.Add(mCaption);
        }

        private Content Active { get { return mShown.Count > 1 && mTabs.SelectedIndex >= 0 ? mShown[mTabs.SelectedIndex] : mShown[0]; } }

        // Puts the shown contents in place; false when none shows.
        internal bool Arrange()
        {
            mShown = mContents.FindAll(c => c.mVisible);
            mTabs.TabPages.Clear();
            foreach (Content content in mContents)
            {
                if (mShown.Count == 1 && content.mVisible)
                {
                    // A form added again where it already is (the snap grid settings) crashes Mono.
                    if (content.mControl.Parent != this)
                    {
                        Controls.Add(content.mControl);
                    }
                    Controls.SetChildIndex(content.mControl, 0);
                }
                else if (content.mVisible)
                {
                    System.Windows.Forms.TabPage page = new System.Windows.Forms.TabPage(content.Title);
                    page.Controls.Add(content.mControl);
                    mTabs.TabPages.Add(page);
                }
                content.mControl.Dock = DockStyle.Fill;
                content.mControl.Visible = content.mVisible && !content.mAutoHidden;
            }
            mTabs.Visible = mShown.Count > 1 && !Active.mAutoHidden;
            ShowCaption();
            return mShown.Count > 0;
        }

        private void ShowCaption()
        {
            if (mShown.Count > 0)
            {
                mCaption.Text = Active.Title;
                mClose.Visible = Active.CloseButton;
            }
        }

        private void OnCaptionMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && Active.mAutoHidden)
            {
                mManager.ToggleContentAutoHide(Active);
            }
            else if (e.Button == MouseButtons.Right)
            {
                mManager.ShowContextMenu(mCaption, e.Location);
            }
        }
    }

    // Windows stacked along one side of the host: top to bottom on the left and right, left to right at the bottom.
    public class Zone : Panel
    {
        internal State mState;
        internal List<WindowContent> mWindows = new List<WindowContent>();
        internal Splitter mSplitter = new Splitter();

        internal Zone(State state) { mState = state; }

        internal DockStyle Side
        {
            get { return mState == State.DockLeft ? DockStyle.Left : mState == State.DockRight ? DockStyle.Right : DockStyle.Bottom; }
        }

        // Places the windows, sharing the zone evenly (the last one shown fills the rest); false when none shows.
        internal bool Arrange()
        {
            WindowContent last = null;
            int shownCount = mWindows.FindAll(w => w.mContents.Exists(c => c.mVisible)).Count;
            foreach (WindowContent window in mWindows)
            {
                bool shown = window.Arrange();
                window.Visible = window.mSplitter.Visible = shown;
                window.Dock = window.mSplitter.Dock = mState == State.DockBottom ? DockStyle.Left : DockStyle.Top;
                if (mState == State.DockBottom)
                {
                    window.Width = Width / System.Math.Max(shownCount, 1);
                }
                else
                {
                    window.Height = Height / System.Math.Max(shownCount, 1);
                }
                Controls.SetChildIndex(window, 0);
                Controls.SetChildIndex(window.mSplitter, 0);
                last = shown ? window : last;
            }
            if (last != null)
            {
                last.Dock = DockStyle.Fill;
                last.mSplitter.Visible = false;
            }
            return last != null;
        }
    }

    // Zones are docked in the order they were made, each inside the ones before it, all inside the host's other
    // controls and InnerControl; with InsideFill the innermost zone shown fills the rest.
    public class DockingManager
    {
        public delegate void ContextMenuHandler(PopupMenu pm, CancelEventArgs cea);

        private ContainerControl mHost;
        private List<Zone> mZones = new List<Zone>();

        public DockingManager(ContainerControl host, VisualStyle style)
        {
            mHost = host;
            Contents = new ContentCollection();
        }

        public event ContextMenuHandler ContextMenu;

        public bool InsideFill { get; set; }
        public Control InnerControl { get; set; }
        public Control OuterControl { get; set; }
        public ContentCollection Contents { get; private set; }

        public WindowContent AddContentWithState(Content content, State state)
        {
            Zone zone = new Zone(state);
            zone.Dock = zone.Side;
            zone.Size = content.DisplaySize;
            mZones.Add(zone);
            mHost.Controls.Add(zone);
            mHost.Controls.Add(zone.mSplitter);
            WindowContent window = new WindowContent(this);
            AddWindow(zone, window, 0);
            AddContentToWindowContent(content, window);
            return window;
        }

        public void AddContentToZone(Content content, Zone zone, int index)
        {
            WindowContent window = new WindowContent(this);
            AddWindow(zone, window, index);
            AddContentToWindowContent(content, window);
        }

        public void AddContentToWindowContent(Content content, WindowContent window)
        {
            if (content.mWindow != null)
            {
                content.mWindow.mContents.Remove(content);
            }
            if (window.mContents.Count == 0)
            {
                window.Size = content.DisplaySize;
            }
            window.mContents.Add(content);
            content.mWindow = window;
            content.mVisible = true;
            Arrange();
        }

        // A content that was never docked goes to a new zone on the right.
        public void ShowContent(Content content)
        {
            content.mVisible = true;
            if (content.mWindow == null)
            {
                AddContentWithState(content, State.DockRight);
            }
            Arrange();
        }

        public void HideContent(Content content)
        {
            content.mVisible = false;
            Arrange();
        }

        // An auto-hidden content shows only its window's caption; a click on the caption brings it back.
        public void ToggleContentAutoHide(Content content)
        {
            content.mAutoHidden = !content.mAutoHidden;
            Arrange();
        }

        private void AddWindow(Zone zone, WindowContent window, int index)
        {
            window.ParentZone = zone;
            zone.mWindows.Insert(index, window);
            zone.Controls.Add(window);
            zone.Controls.Add(window.mSplitter);
        }

        private void Arrange()
        {
            mHost.SuspendLayout();
            Zone fill = null;
            int zoneControls = 0;
            foreach (Zone zone in mZones)
            {
                bool shown = zone.Arrange();
                zone.Visible = zone.mSplitter.Visible = shown;
                zone.Dock = zone.mSplitter.Dock = zone.Side;
                mHost.Controls.SetChildIndex(zone, 0);
                mHost.Controls.SetChildIndex(zone.mSplitter, 0);
                zoneControls += 2;
                fill = InsideFill && shown ? zone : fill;
            }
            // No window docks outside InnerControl: it is laid out before the zones.
            Control inner = InnerControl;
            while (inner != null && inner.Parent != mHost)
            {
                inner = inner.Parent;
            }
            if (inner != null)
            {
                mHost.Controls.SetChildIndex(inner, zoneControls);
            }
            if (fill != null)
            {
                fill.Dock = DockStyle.Fill;
                fill.mSplitter.Visible = false;
                mHost.Controls.SetChildIndex(fill, 0);
            }
            mHost.ResumeLayout(true);
        }

        // The right-click menu of a window caption: every docked content, ticked when shown; a click shows or hides it.
        internal void ShowContextMenu(Control caption, Point location)
        {
            PopupMenu menu = new PopupMenu();
            foreach (Content content in Contents.All)
            {
                if (content.mWindow != null)
                {
                    Content shown = content;
                    ToolStripMenuItem item = new ToolStripMenuItem(content.Title);
                    item.Checked = content.mVisible;
                    item.Click += delegate
                    {
                        if (shown.mVisible)
                        {
                            HideContent(shown);
                        }
                        else
                        {
                            ShowContent(shown);
                        }
                    };
                    menu.Items.Add(item);
                }
            }
            CancelEventArgs args = new CancelEventArgs();
            if (ContextMenu != null)
            {
                ContextMenu(menu, args);
            }
            if (!args.Cancel)
            {
                menu.Show(caption, location);
            }
        }
    }
}
