/*
 * A modal dialog that takes the current camera values in its constructor, shows them in four
 * number fields and two check boxes, and hands the user's edits back through read-only properties.
 * AddRow builds each number field and fixes its range, so InitializeComponent has to run before
 * the constructor sets any value, and each value is clamped into that range.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WorldBuilderCS
{
    /// <summary>
    /// View > Camera Settings: field of view, clip planes, terrain LOD factor and the mouse rotation directions.
    /// </summary>
    public class CameraSettings : Form
    {
        private NumericUpDown mFOVUpDown;
        private NumericUpDown mNearUpDown;
        private NumericUpDown mFarUpDown;
        private NumericUpDown mLODUpDown;
        private CheckBox mInvertHorizontalCheckBox;
        private CheckBox mInvertVerticalCheckBox;
        private Button mOkButton;
        private Button mCancelButton;

        /// <summary>
        /// Read live from the controls, so these also hold edits made before the dialog was
        /// cancelled.
        /// </summary>
        public float FOV
        {
            get { return (float)mFOVUpDown.Value; }
        }

        public float Near
        {
            get { return (float)mNearUpDown.Value; }
        }

        public float Far
        {
            get { return (float)mFarUpDown.Value; }
        }

        public uint LODFactor
        {
            get { return (uint)mLODUpDown.Value; }
        }

        public bool InvertHorizontal
        {
            get { return mInvertHorizontalCheckBox.Checked; }
        }

        public bool InvertVertical
        {
            get { return mInvertVerticalCheckBox.Checked; }
        }

        public CameraSettings(float fov, float near, float far, uint lodFactor, bool invertHorizontal, bool invertVertical)
        {
            InitializeComponent();
            SetValue(mFOVUpDown, (decimal)fov);
            SetValue(mNearUpDown, (decimal)near);
            SetValue(mFarUpDown, (decimal)far);
            // The uint widens to decimal implicitly; the 1..16 range of this field still clamps
            // it.
            SetValue(mLODUpDown, lodFactor);
            mInvertHorizontalCheckBox.Checked = invertHorizontal;
            mInvertVerticalCheckBox.Checked = invertVertical;
        }

        /// <summary>
        /// Clamps into Minimum..Maximum first, because setting NumericUpDown.Value outside that
        /// range throws; e.g. a far clip of 200000 shows as 100000, and a near clip of 0 shows as
        /// 0.001.
        /// </summary>
        private static void SetValue(NumericUpDown upDown, decimal value)
        {
            upDown.Value = Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, value));
        }

        /// <summary>
        /// Adds a label at x 12 and the number field at x 148 on the same row, the label two pixels
        /// lower so its text lines up with the field's.
        /// </summary>
        private NumericUpDown AddRow(string text, int y, int decimals, decimal min, decimal max)
        {
            Label label = new Label();
            label.Location = new Point(12, y + 2);
            label.Size = new Size(130, 20);
            label.Text = text;
            this.Controls.Add(label);

            NumericUpDown upDown = new NumericUpDown();
            upDown.DecimalPlaces = decimals;
            upDown.Minimum = min;
            upDown.Maximum = max;
            upDown.Location = new Point(148, y);
            upDown.Size = new Size(100, 20);
            this.Controls.Add(upDown);
            return upDown;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.mFOVUpDown = AddRow("Field of view", 12, 1, 1M, 179M);
            this.mNearUpDown = AddRow("Near clip", 40, 3, 0.001M, 1000M);
            this.mFarUpDown = AddRow("Far clip", 68, 1, 1M, 100000M);
            this.mLODUpDown = AddRow("Terrain LOD factor", 96, 0, 1M, 16M);
            this.mInvertHorizontalCheckBox = new CheckBox();
            this.mInvertVerticalCheckBox = new CheckBox();
            this.mOkButton = new Button();
            this.mCancelButton = new Button();
            // 
            // mInvertHorizontalCheckBox
            // 
            this.mInvertHorizontalCheckBox.Location = new Point(12, 126);
            this.mInvertHorizontalCheckBox.Size = new Size(236, 20);
            this.mInvertHorizontalCheckBox.Text = "Invert horizontal rotation";
            // 
            // mInvertVerticalCheckBox
            // 
            this.mInvertVerticalCheckBox.Location = new Point(12, 150);
            this.mInvertVerticalCheckBox.Size = new Size(236, 20);
            this.mInvertVerticalCheckBox.Text = "Invert vertical rotation";
            // 
            // mOkButton
            // 
            this.mOkButton.DialogResult = DialogResult.OK;
            this.mOkButton.Location = new Point(92, 182);
            this.mOkButton.Size = new Size(75, 23);
            this.mOkButton.Text = "OK";
            // 
            // mCancelButton
            // 
            this.mCancelButton.DialogResult = DialogResult.Cancel;
            this.mCancelButton.Location = new Point(173, 182);
            this.mCancelButton.Size = new Size(75, 23);
            this.mCancelButton.Text = "Cancel";
            // 
            // CameraSettings
            // 
            this.AcceptButton = this.mOkButton;
            this.CancelButton = this.mCancelButton;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(260, 217);
            this.Controls.Add(this.mInvertHorizontalCheckBox);
            this.Controls.Add(this.mInvertVerticalCheckBox);
            this.Controls.Add(this.mOkButton);
            this.Controls.Add(this.mCancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "CameraSettings";
            this.Text = "Camera Settings";
            this.ResumeLayout(false);
        }
    }
}
