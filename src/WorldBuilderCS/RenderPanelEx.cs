using System.Windows.Forms;

namespace WorldBuilderCS
{
    /// <summary>
    /// The panel the engine renders the world into: its window handle is the renderer's target.
    /// </summary>
    public class RenderPanelEx : Panel
    {
        private bool mbSizeUpdatesLocked = false;

        /// The panel takes the keyboard when it is clicked, so that the current tool gets its keys
        /// (Delete, Escape, Space, the arrows) through the panel's KeyDown.
        public RenderPanelEx()
        {
            SetStyle(ControlStyles.Selectable, true);
        }

        /// <summary>
        /// Marks these keys as input, so they reach KeyDown instead of being used for dialog
        /// navigation. Modifier bits are masked off, so Shift+Delete counts too.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Delete || key == Keys.Escape || key == Keys.Space || (key >= Keys.Left && key <= Keys.Down) || base.IsInputKey(keyData);
        }

        /// While true (the user drags the main form's border) the panel keeps its size, so the
        /// renderer is not resized at every step; when unlocked it takes its laid-out size.
        public bool SizeUpdatesLocked
        {
            get { return mbSizeUpdatesLocked; }
            set
            {
                mbSizeUpdatesLocked = value;
                if (!value && Parent != null)
                {
                    // Relayout on unlock lets the panel take up the size it refused while locked.
                    Parent.PerformLayout();
                }
            }
        }

        /// Hands the panel's surface to the renderer: from now on the renderer paints it, so the
        /// panel no longer erases its background over the rendered picture.
        public void AttachToNativeCanvas()
        {
            SetStyle(ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (mbSizeUpdatesLocked)
            {
                // While locked, only width and height are held; position still follows layout.
                width = Width;
                height = Height;
            }
            base.SetBoundsCore(x, y, width, height, specified);
        }
    }
}
