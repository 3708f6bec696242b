using System;
using System.Drawing;
using System.Windows.Forms;

namespace WorldBuilderCS.Controls
{
    /// <summary>
    /// Toolbar button drawn with its own images: default, highlighted (mouse over), pressed and disabled.
    /// Enabled is kept here rather than in the ToolStripItem so that a disabled button shows the
    /// disabled image instead of a greyed copy of the default one; a disabled button raises no Click.
    /// </summary>
    public class CAWBaseButtonControl : ToolStripButton
    {
        /// <summary>
        /// The ToolStripItem.Enabled of the base is never changed here. Setting Enabled through a
        /// ToolStripItem reference reaches that base property instead of this one.
        /// </summary>
        protected bool mbEnabled = true;
        protected Image mDefaultImage;
        protected Image mDisabledImage;
        protected Image mHighlightedImage;
        protected Image mPressedImage;

        public Image DefaultImage
        {
            get { return mDefaultImage; }
            set { mDefaultImage = value; }
        }

        public Image DisabledImage
        {
            get { return mDisabledImage; }
            set { mDisabledImage = value; }
        }

        public Image HighlightedImage
        {
            get { return mHighlightedImage; }
            set { mHighlightedImage = value; }
        }

        public Image PressedImage
        {
            get { return mPressedImage; }
            set { mPressedImage = value; }
        }

        public new bool Enabled
        {
            get { return mbEnabled; }
            set
            {
                mbEnabled = value;
                HandleEnableChanged();
            }
        }

        /// Shows the image of the button's current state.
        protected virtual void HandleEnableChanged()
        {
            // With no disabled image set, a disabled button shows no image.
            this.Image = mbEnabled ? mDefaultImage : mDisabledImage;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            // Highlights only over the default image, so a button showing another state's image,
            // such as a pushed one, keeps it.
            if (mbEnabled && this.Image == mDefaultImage && mHighlightedImage != null)
            {
                this.Image = mHighlightedImage;
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Drops the highlighted or pressed image and shows the image of the current state
            // again.
            HandleEnableChanged();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Only the left button shows the pressed image. Mouse up restores the state image.
            if (mbEnabled && e.Button == MouseButtons.Left)
            {
                this.Image = mPressedImage;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (mbEnabled && e.Button == MouseButtons.Left)
            {
                HandleEnableChanged();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // base.OnClick raises Click, so a disabled button raises none.
            if (mbEnabled)
            {
                base.OnClick(e);
            }
        }
    }
}
