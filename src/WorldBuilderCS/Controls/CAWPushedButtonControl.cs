namespace WorldBuilderCS.Controls
{
    /// <summary>
    /// Tool button that stays pressed while its tool is active. Clicking does not change it:
    /// the main form sets Pushed when it switches tools.
    /// </summary>
    public class CAWPushedButtonControl : CAWBaseButtonControl
    {
        private bool mbPushed = false;

        public bool Pushed
        {
            get { return mbPushed; }
            set
            {
                mbPushed = value;
                HandleEnableChanged();
            }
        }

        /// <summary>
        /// A pushed button shows the pressed image. Because the base highlights only over the
        /// default image, it is not highlighted on hover, and mouse leave or up restore the pressed
        /// image.
        /// </summary>
        protected override void HandleEnableChanged()
        {
            if (mbEnabled)
            {
                this.Image = mbPushed ? mPressedImage : mDefaultImage;
            }
            else
            {
                this.Image = mDisabledImage;
            }
        }
    }
}
