/*
 * Button that flips between pushed and released on each left click and shows the pressed, default
 * or disabled image to match its toggle state and its enabled flag.
 */
using System.Windows.Forms;

namespace WorldBuilderCS.Controls
{
    public class CAWToggleButtonControl : CAWBaseButtonControl
    {
        private System.ComponentModel.IContainer components = null;

        public CAWToggleButtonControl()
        {
            InitializeComponent();
        }

		protected bool mbToggle = false;

        public bool Pushed
        {
            get
            {
                return mbToggle; }
            set
            {
                mbToggle = value;
                // Refreshes the image so that a state set from code shows at once.
                this.HandleEnableChanged();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        protected override void HandleEnableChanged()
        {
            if (mbEnabled)
            {
                this.Image = mbToggle ? mPressedImage : mDefaultImage;
            }
            else
            {
                this.Image = mDisabledImage;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The state flips on press, not on release, and base.OnMouseDown is not called.
            // Example: a released button clicked once turns mbToggle true on press and keeps the
            // pressed image on release; the next click sets it false, and the release shows the
            // default image.
            if (mbEnabled && e.Button == MouseButtons.Left)
            {
                this.Image = mPressedImage;
                mbToggle = !mbToggle;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (mbEnabled && e.Button == MouseButtons.Left)
            {
                this.Image = mbToggle ? mPressedImage : mDefaultImage;
            }
        }
    }
}
