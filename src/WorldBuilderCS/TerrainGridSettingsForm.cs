/*
 * A panel that controls the world's snap grid: a check box turns the grid on or off, and a numeric
 * box sets its rotation. SetCheckStatus keeps the check box, the enabled state of the rotation
 * controls, the main form's snap flag and the world's grid flag in step. The rotation box shows
 * the negated world angle and writes its negation back, so the UI shows the world's angle with the
 * sign inverted.
 */
#region

using System;
using System.Windows.Forms;
using Sims3.CSHost;

#endregion

namespace WorldBuilderCS
{
    public class TerrainGridSettingsForm : Form
    {
        #region Memeber Variables

        private WorldBuilderMainForm mApp;
        private System.ComponentModel.IContainer components;
        private Label mRotationLabel;
        private NumericUpDown mRotationUpDown;
        private CheckBox mActivateCheckBox;

        #endregion

        public TerrainGridSettingsForm(WorldBuilderMainForm mainForm)
        {
            mApp = mainForm;

            InitializeComponent();
        }


        #region Accessors / Mutators

        public void SetCheckStatus(bool bStatus)
        {
            var currentWorld = mApp.GetCurrentWorld();
            // Without a current world nothing changes, not even the check box.
            if (currentWorld == null)
                return;

            mActivateCheckBox.Checked = bStatus;

            mRotationLabel.Enabled = bStatus;
            mRotationUpDown.Enabled = bStatus;
            // Changing Value here raises ValueChanged, which writes the negated value back to the
            // world.
            mRotationUpDown.Value = -currentWorld.GetGridRotationAngle();

            mApp.SnapToGridToolActive = bStatus;

            currentWorld.SetGridActive(bStatus);
        }

        #endregion

        #region Event Handlers

        private void mActivateCheckBox_MouseClick(object sender, EventArgs e)
        {
            var cursor = Cursor.Current;
            // The wait cursor covers the grid toggle and is restored afterwards.
            Cursor.Current = Cursors.WaitCursor;

            var checkBox = (CheckBox)sender;

            // AutoCheck is off, so the box does not toggle itself; this call flips it from its
            // current state.
            SetCheckStatus(!checkBox.Checked);

            Cursor.Current = cursor;
        }

        private void mRotationUpDown_ValueChanged(object sender, EventArgs e)
        {
            var box = (NumericUpDown)sender;

            // The cast truncates any fraction before the angle is negated back to the world's
            // sign.
            int val = (int)box.Value;

            World currentWorld = mApp.GetCurrentWorld();
            if (currentWorld != null)
                currentWorld.SetGridRotationAngle(-val);
        }

        #endregion

        #region Disposal

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TerrainGridSettingsForm));
            this.mRotationUpDown = new System.Windows.Forms.NumericUpDown();
            this.mRotationLabel = new System.Windows.Forms.Label();
            this.mActivateCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.mRotationUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // mRotationUpDown
            // 
            resources.ApplyResources(this.mRotationUpDown, "mRotationUpDown");
            this.mRotationUpDown.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.mRotationUpDown.Name = "mRotationUpDown";
            this.mRotationUpDown.ValueChanged += new System.EventHandler(this.mRotationUpDown_ValueChanged);
            // 
            // mRotationLabel
            // 
            this.mRotationLabel.AutoEllipsis = true;
            resources.ApplyResources(this.mRotationLabel, "mRotationLabel");
            this.mRotationLabel.Name = "mRotationLabel";
            // 
            // mActivateCheckBox
            // 
            this.mActivateCheckBox.AutoCheck = false;
            this.mActivateCheckBox.AutoEllipsis = true;
            resources.ApplyResources(this.mActivateCheckBox, "mActivateCheckBox");
            this.mActivateCheckBox.Name = "mActivateCheckBox";
            this.mActivateCheckBox.UseVisualStyleBackColor = true;
            this.mActivateCheckBox.Click += new System.EventHandler(this.mActivateCheckBox_MouseClick);
            // 
            // TerrainGridSettingsForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.mActivateCheckBox);
            this.Controls.Add(this.mRotationUpDown);
            this.Controls.Add(this.mRotationLabel);
            this.Name = "TerrainGridSettingsForm";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this.mRotationUpDown)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
