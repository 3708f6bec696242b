// Replacement for Crownwood.DotNetMagic's tab and status bar controls (Crownwood.DotNetMagic.Controls): TabControl and
// TabPage on the WinForms ones (a page's Text is its caption), StatusBarControl on StatusStrip with StatusPanel labels.
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
    public enum VisualAppearance { MultiDocument }

    public enum PanelBorder { Sunken }

    public class TabControl : System.Windows.Forms.TabControl
    {
        public new VisualAppearance Appearance { get; set; }
        /// <summary>
        /// AllowDragReorder, OfficeDockSides, ShowClose, ShowDropSelect, ShowArrows and
        /// ShrinkPagesToFit are only stored in this stub. The plain WinForms tabs get no close
        /// button, drop-down or arrows from them, unlike the Crownwood tab control, which draws
        /// these when they are set.
        /// </summary>
        public bool AllowDragReorder { get; set; }
        public bool OfficeDockSides { get; set; }
        public bool ShowClose { get; set; }
        public bool ShowDropSelect { get; set; }
        public bool ShowArrows { get; set; }
        public bool ShrinkPagesToFit { get; set; }
        public bool TextTips { get { return ShowToolTips; } set { ShowToolTips = value; } }
    }

    public class TabPage : System.Windows.Forms.TabPage
    {
        /// <summary>
        /// These six colours are only stored; the WinForms tabs are drawn in their own colours
        /// whatever is set here.
        /// </summary>
        public Color InactiveBackColor { get; set; }
        public Color InactiveTextBackColor { get; set; }
        public Color InactiveTextColor { get; set; }
        public Color SelectBackColor { get; set; }
        public Color SelectTextBackColor { get; set; }
        public Color SelectTextColor { get; set; }

        // The caption is drawn as written: an ampersand is not a mnemonic on these tabs.
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value == null ? null : value.Replace("&", "&&"); }
        }

        public bool Selected
        {
            get { return Parent is TabControl && ((TabControl)Parent).SelectedTab == this; }
            set
            {
                if (value && Parent is TabControl)
                {
                    ((TabControl)Parent).SelectedTab = this;
                }
            }
        }
    }

    public class StatusBarControl : StatusStrip
    {
        public StatusBarControl() { StatusPanels = new StatusPanelCollection(this); }

        public StatusPanelCollection StatusPanels { get; private set; }
    }

    public class StatusPanelCollection
    {
        private StatusBarControl mBar;

        internal StatusPanelCollection(StatusBarControl bar) { mBar = bar; }

        public void AddRange(StatusPanel[] panels) { mBar.Items.AddRange(panels); }
    }

    // AutoSizing: Spring takes the free width, Contents fits the text, None keeps Width.
    public class StatusPanel : ToolStripStatusLabel
    {
        private StatusBarPanelAutoSize mAutoSizing = StatusBarPanelAutoSize.Contents;
        private PanelBorder mPanelBorder;

        public StatusPanel() { TextAlign = ContentAlignment.MiddleLeft; }

        public StatusBarPanelAutoSize AutoSizing
        {
            get { return mAutoSizing; }
            set
            {
                mAutoSizing = value;
                Spring = value == StatusBarPanelAutoSize.Spring;
                AutoSize = value == StatusBarPanelAutoSize.Contents;
            }
        }

        public PanelBorder PanelBorder
        {
            get { return mPanelBorder; }
            set
            {
                mPanelBorder = value;
                BorderSides = ToolStripStatusLabelBorderSides.All;
                BorderStyle = Border3DStyle.SunkenOuter;
            }
        }
    }
}
