/*
 * A settings form with two numeric fields, a snap threshold and a lot search radius, which callers
 * read as floats through read-only properties. The form holds no other logic.
 */
#region Imports

using System.Windows.Forms;

#endregion

namespace WorldBuilderCS
{
    /// <summary>
    /// Summary description for SnapToLotSettingsForm.
    /// </summary>
    public class SnapToLotSettingsForm : Form
    {
        private System.ComponentModel.IContainer components;
        private NumericUpDown mThresholdUpDown;
        private Label mLabel;
        private Label label1;
        private NumericUpDown mRadiusUpDown;

        public float SnapThreshold
        {
            // NumericUpDown values are decimal, so this cast may round to the nearest float.
            get { return (float) mThresholdUpDown.Value; }
        }

        public float LotSearchRadius
        {
            // Same decimal-to-float conversion as SnapThreshold.
            get { return (float) mRadiusUpDown.Value; }
        }

        public SnapToLotSettingsForm()
        {
            InitializeComponent();
        }

        #region Disposal

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the disposing path releases the components; a finalizer call goes straight to
            // the base.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SnapToLotSettingsForm));
            this.mThresholdUpDown = new System.Windows.Forms.NumericUpDown();
            this.mLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.mRadiusUpDown = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.mThresholdUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mRadiusUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // mThresholdUpDown
            // 
            this.mThresholdUpDown.DecimalPlaces = 2;
            this.mThresholdUpDown.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            this.mThresholdUpDown.InterceptArrowKeys = false;
            resources.ApplyResources(this.mThresholdUpDown, "mThresholdUpDown");
            this.mThresholdUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.mThresholdUpDown.Name = "mThresholdUpDown";
            this.mThresholdUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            // 
            // mLabel
            // 
            resources.ApplyResources(this.mLabel, "mLabel");
            this.mLabel.Name = "mLabel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // mRadiusUpDown
            // 
            this.mRadiusUpDown.DecimalPlaces = 2;
            this.mRadiusUpDown.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            this.mRadiusUpDown.InterceptArrowKeys = false;
            resources.ApplyResources(this.mRadiusUpDown, "mRadiusUpDown");
            this.mRadiusUpDown.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.mRadiusUpDown.Name = "mRadiusUpDown";
            this.mRadiusUpDown.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // SnapToLotSettingsForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.mRadiusUpDown);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mLabel);
            this.Controls.Add(this.mThresholdUpDown);
            this.Name = "SnapToLotSettingsForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.mThresholdUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mRadiusUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
