using System.Windows.Forms;
using System.ComponentModel;

namespace WorldBuilderCS
{
    public class CustomToolTip : ToolTip
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Popup += new PopupEventHandler(CustomToolTip_Popup);
        }

        #endregion

        public CustomToolTip()
        {
            InitializeComponent();
        }

        public CustomToolTip(System.ComponentModel.IContainer container)
        {
            // The container then owns this tooltip, and disposing the container disposes it too.
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Tooltips for disabled controls are suppressed by cancelling the popup before it is
        /// shown.
        /// </summary>
        private void CustomToolTip_Popup(object sender, PopupEventArgs e)
        {
            // Get the control for which text is being rendered
            Control c = e.AssociatedControl;

            // Cancel the event if the control is disabled
            if (c.Enabled == false)
            {
                // Enabled is also false when a parent control is disabled, so those controls get
                // no tooltip either.
                e.Cancel = true;
            }
        }
    }
}
