/*
 * Provides the options panel for the road grading tool. InitUI binds a tool and copies its tool
 * mode, repeat count, apply mode, grade limit, edge sculpting mode and edge width into the
 * controls. Each control's change handler writes its value back to the tool through the Tool
 * property. Setting controls in InitUI fires those same handlers, so the controls and the tool are
 * kept in step in both directions. Choosing the grade-limit mode enables the grade box, disables
 * the apply-to group and forces apply-to-segment.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Sims3.SimIFace;
using WorldBuilderCS.Localization;

namespace WorldBuilderCS
{
    public class RoadGradingToolForm : Form
    {
        private RoadGradingTool mTool;
        /// <summary>
        /// If no tool is bound yet, this asks the main form to make road grading the current tool
        /// and then returns mTool. It relies on that call binding a tool through InitUI; otherwise
        /// it returns null.
        /// </summary>
        private RoadGradingTool Tool
        {
            get
            {
                if (mTool == null)
                {
                    WorldBuilderMainForm app = WorldBuilderMainForm.Instance;
                    app.SetCurrentTool(WorldBuilderTool.eToolID.kToolRoadGrading);
                }

                return mTool;
            }
        }

        public RoadGradingToolForm()
        {
            InitializeComponent();
        }

        public void InitUI(RoadGradingTool tool)
        {
            // The tool is stored before any control is touched, because each assignment below
            // fires a change handler that writes through Tool. For example, if the mode is
            // kLimitRoadGrade, checking that button calls EnableRoadGradeGroupBox(true), which
            // checks apply-to-segment and sets the tool's ApplyMode to segment before the
            // apply-mode switch reads it.
            mTool = tool;

            switch (mTool.ToolMode)
            {
                case (RoadGradingTool.ToolModes.kFlattenRoad):
                    mFlattenRoadRadioButton.Checked = true;
                    break;
                case (RoadGradingTool.ToolModes.kFlattenSlope):
                    mFlattenRoadSlopeRadioButton.Checked = true;
                    break;
                case (RoadGradingTool.ToolModes.kLimitRoadGrade):
                    mLimitRoadGradeRadioButton.Checked = true;
                    break;
            }

            // The trackbar range is 1 to 5, set in InitializeComponent, so RepeatCount must lie in
            // that range or assigning Value throws. Setting Value in code does not raise Scroll,
            // so this line does not write back to the tool.
            mRepeatCountTrackBar.Value = mTool.RepeatCount;

            switch (mTool.ApplyMode)
            {
                case (RoadGradingTool.ApplyModes.kApplyToSegment):
                    mApplyToSegmentRadioButton.Checked = true;
                    break;
                case (RoadGradingTool.ApplyModes.kApplyToConnectedRoads):
                    mApplyToConnectedRoadsRadioButton.Checked = true;
                    break;
            }

            mRoadGradeLimitTextBox.Text = mTool.GradeLimit.ToString();

            switch (mTool.EdgeSculptingMode)
            {
                case (RoadGradingTool.EdgeSculptingModes.kNone):
                    mSculptingNoneRadioButton.Checked = true;
                    break;
                case (RoadGradingTool.EdgeSculptingModes.kSmooth):
                    mSculptingSmoothRadioButton.Checked = true;
                    break;
            }

            mRoadEdgeWidthTextBox.Text = mTool.EdgeWidth.ToString();
        }

        /// <summary>
        /// Grade limiting works only on a single segment, so the grading box and the apply-to box
        /// are enabled in opposite states. Checking the segment button also fires its handler,
        /// which updates the tool's ApplyMode.
        /// </summary>
        private void EnableRoadGradeGroupBox(bool enabled)
        {
            this.mGradingGroupBox.Enabled = enabled;
            this.mApplyChangesGroupBox.Enabled = !enabled;

            if (enabled)
            {
                mApplyToSegmentRadioButton.Checked = true;
            }
        }

        // ******* MODE FUNCTIONS ********
        private void mFlattenRoadRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton button = (RadioButton)sender;

            // CheckedChanged fires both for the button being unchecked and for the one being
            // checked, so only the newly checked button updates the tool. The handlers below use
            // the same test.
            if (button.Checked)
            {

                EnableRoadGradeGroupBox(false);

                Tool.ToolMode = RoadGradingTool.ToolModes.kFlattenRoad;
            }
        }

        private void mFlattenRoadSlopeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton button = (RadioButton)sender;

            if (button.Checked)
            {
                EnableRoadGradeGroupBox(false);

                Tool.ToolMode = RoadGradingTool.ToolModes.kFlattenSlope;
            }
        }

        private void mLimitRoadGradeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton button = (RadioButton)sender;

            if (button.Checked)
            {
                EnableRoadGradeGroupBox(true);

                Tool.ToolMode = RoadGradingTool.ToolModes.kLimitRoadGrade;
            }
        }

        // ******* APPLY TO FUNCTIONS ********

        private void mApplyToSegmentRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton button = (RadioButton)sender;

            if (button.Checked)
            {
                Tool.ApplyMode = RoadGradingTool.ApplyModes.kApplyToSegment;
            }
        }

        private void mApplyToConnectedRoadsRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton button = (RadioButton)sender;

            if (button.Checked)
            {
                Tool.ApplyMode = RoadGradingTool.ApplyModes.kApplyToConnectedRoads;
            }
        }

        // ******* SCULPTING ********

        private void mSculptingNoneRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton button = (RadioButton)sender;

            if (button.Checked)
            {
                Tool.EdgeSculptingMode = RoadGradingTool.EdgeSculptingModes.kNone;
            }
        }

        private void mSculptingSmoothRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton button = (RadioButton)sender;

            if (button.Checked)
            {
                Tool.EdgeSculptingMode = RoadGradingTool.EdgeSculptingModes.kSmooth;
            }
        }


        private void mRoadEdgeWidthTextBox_TextChanged(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            float number = 0;
            try
            {
                // Empty or non-numeric text throws here, including while the box is being cleared
                // to type a new value. The catch then shows an error and restores the tool's
                // current width.
                number = float.Parse(textBox.Text);

                // The width is kept between 0 and 40; for example, "55" becomes 40 and "-3"
                // becomes 0. Rewriting the text fires this handler again with the clamped value
                // before the outer call sets the same width.
                float clampedNumber = MathUtils.Clamp(number, 0, 40);
                if (number != clampedNumber)
                {
                    number = clampedNumber;
                    textBox.Text = ((int)clampedNumber).ToString();
                }
            }
            catch
            {
                MessageBox.Show(Strings.kGradingRoadTool_NotAValidNumber,
                         Strings.kGradingRoadTool_Error, MessageBoxButtons.OK,
                         MessageBoxIcon.Error);
                // Writing the old value back fires this handler again, and that call parses
                // cleanly and reassigns the same width.
                textBox.Text = Tool.EdgeWidth.ToString();
                return;
            }

            Tool.EdgeWidth = number;
        }

        private void mRepeatCountTrackBar_Scroll(object sender, EventArgs e)
        {
            TrackBar trackBar = (TrackBar)sender;

            // Scroll is raised only by user movement, so this handler does not run when InitUI
            // sets the value.
            Tool.RepeatCount = trackBar.Value;

        }

        private void mRoadGradeLimitTextBox_TextChanged(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            Int32 number = 0;
            try
            {
                number = Int32.Parse(textBox.Text);
            }
            catch
            {
                MessageBox.Show(Strings.kGradingRoadTool_NotAValidNumber,
                         Strings.kGradingRoadTool_Error, MessageBoxButtons.OK,
                         MessageBoxIcon.Error);
                textBox.Text = Tool.GradeLimit.ToString();
                return;
            }

            // Only the magnitude is stored: typing "-7" sets a limit of 7, while the box still
            // shows "-7".
            Tool.GradeLimit = Math.Abs(number);
        }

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RoadGradingToolForm));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.mLimitRoadGradeRadioButton = new System.Windows.Forms.RadioButton();
            this.mFlattenRoadSlopeRadioButton = new System.Windows.Forms.RadioButton();
            this.mFlattenRoadRadioButton = new System.Windows.Forms.RadioButton();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.mRepeatCountTrackBar = new System.Windows.Forms.TrackBar();
            this.label2 = new System.Windows.Forms.Label();
            this.mGradingGroupBox = new System.Windows.Forms.GroupBox();
            this.mRoadGradeLimitTextBox = new System.Windows.Forms.TextBox();
            this.mRoadGradeLimitLabel = new System.Windows.Forms.Label();
            this.mApplyChangesGroupBox = new System.Windows.Forms.GroupBox();
            this.mApplyToConnectedRoadsRadioButton = new System.Windows.Forms.RadioButton();
            this.mApplyToSegmentRadioButton = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.mSculptingSmoothRadioButton = new System.Windows.Forms.RadioButton();
            this.mSculptingNoneRadioButton = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.mRoadEdgeWidthTextBox = new System.Windows.Forms.TextBox();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.splitContainer4 = new System.Windows.Forms.SplitContainer();
            this.mToolTip = new CustomToolTip(this.components);
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mRepeatCountTrackBar)).BeginInit();
            this.mGradingGroupBox.SuspendLayout();
            this.mApplyChangesGroupBox.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.splitContainer4.Panel1.SuspendLayout();
            this.splitContainer4.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.groupBox3);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.groupBox5);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.mLimitRoadGradeRadioButton);
            this.groupBox3.Controls.Add(this.mFlattenRoadSlopeRadioButton);
            this.groupBox3.Controls.Add(this.mFlattenRoadRadioButton);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.MinimumSize = new System.Drawing.Size(223, 120);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // mLimitRoadGradeRadioButton
            // 
            resources.ApplyResources(this.mLimitRoadGradeRadioButton, "mLimitRoadGradeRadioButton");
            this.mLimitRoadGradeRadioButton.AutoEllipsis = true;
            this.mLimitRoadGradeRadioButton.Name = "mLimitRoadGradeRadioButton";
            this.mToolTip.SetToolTip(this.mLimitRoadGradeRadioButton, resources.GetString("mLimitRoadGradeRadioButton.ToolTip"));
            this.mLimitRoadGradeRadioButton.UseVisualStyleBackColor = true;
            this.mLimitRoadGradeRadioButton.CheckedChanged += new System.EventHandler(this.mLimitRoadGradeRadioButton_CheckedChanged);
            // 
            // mFlattenRoadSlopeRadioButton
            // 
            resources.ApplyResources(this.mFlattenRoadSlopeRadioButton, "mFlattenRoadSlopeRadioButton");
            this.mFlattenRoadSlopeRadioButton.AutoEllipsis = true;
            this.mFlattenRoadSlopeRadioButton.Name = "mFlattenRoadSlopeRadioButton";
            this.mToolTip.SetToolTip(this.mFlattenRoadSlopeRadioButton, resources.GetString("mFlattenRoadSlopeRadioButton.ToolTip"));
            this.mFlattenRoadSlopeRadioButton.UseVisualStyleBackColor = true;
            this.mFlattenRoadSlopeRadioButton.CheckedChanged += new System.EventHandler(this.mFlattenRoadSlopeRadioButton_CheckedChanged);
            // 
            // mFlattenRoadRadioButton
            // 
            resources.ApplyResources(this.mFlattenRoadRadioButton, "mFlattenRoadRadioButton");
            this.mFlattenRoadRadioButton.AutoEllipsis = true;
            this.mFlattenRoadRadioButton.Name = "mFlattenRoadRadioButton";
            this.mToolTip.SetToolTip(this.mFlattenRoadRadioButton, resources.GetString("mFlattenRoadRadioButton.ToolTip"));
            this.mFlattenRoadRadioButton.UseVisualStyleBackColor = true;
            this.mFlattenRoadRadioButton.CheckedChanged += new System.EventHandler(this.mFlattenRoadRadioButton_CheckedChanged);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.label3);
            this.groupBox5.Controls.Add(this.mRepeatCountTrackBar);
            this.groupBox5.Controls.Add(this.label2);
            this.groupBox5.Controls.Add(this.mGradingGroupBox);
            this.groupBox5.Controls.Add(this.mApplyChangesGroupBox);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.MinimumSize = new System.Drawing.Size(223, 216);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.AutoEllipsis = true;
            this.label3.Name = "label3";
            // 
            // mRepeatCountTrackBar
            // 
            resources.ApplyResources(this.mRepeatCountTrackBar, "mRepeatCountTrackBar");
            this.mRepeatCountTrackBar.Maximum = 5;
            this.mRepeatCountTrackBar.Minimum = 1;
            this.mRepeatCountTrackBar.Name = "mRepeatCountTrackBar";
            this.mRepeatCountTrackBar.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.mRepeatCountTrackBar.Value = 1;
            this.mRepeatCountTrackBar.Scroll += new System.EventHandler(this.mRepeatCountTrackBar_Scroll);
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // mGradingGroupBox
            // 
            resources.ApplyResources(this.mGradingGroupBox, "mGradingGroupBox");
            this.mGradingGroupBox.Controls.Add(this.mRoadGradeLimitTextBox);
            this.mGradingGroupBox.Controls.Add(this.mRoadGradeLimitLabel);
            this.mGradingGroupBox.Name = "mGradingGroupBox";
            this.mGradingGroupBox.TabStop = false;
            // 
            // mRoadGradeLimitTextBox
            // 
            resources.ApplyResources(this.mRoadGradeLimitTextBox, "mRoadGradeLimitTextBox");
            this.mRoadGradeLimitTextBox.Name = "mRoadGradeLimitTextBox";
            this.mRoadGradeLimitTextBox.TextChanged += new System.EventHandler(this.mRoadGradeLimitTextBox_TextChanged);
            // 
            // mRoadGradeLimitLabel
            // 
            this.mRoadGradeLimitLabel.AutoEllipsis = true;
            resources.ApplyResources(this.mRoadGradeLimitLabel, "mRoadGradeLimitLabel");
            this.mRoadGradeLimitLabel.Name = "mRoadGradeLimitLabel";
            // 
            // mApplyChangesGroupBox
            // 
            resources.ApplyResources(this.mApplyChangesGroupBox, "mApplyChangesGroupBox");
            this.mApplyChangesGroupBox.Controls.Add(this.mApplyToConnectedRoadsRadioButton);
            this.mApplyChangesGroupBox.Controls.Add(this.mApplyToSegmentRadioButton);
            this.mApplyChangesGroupBox.Name = "mApplyChangesGroupBox";
            this.mApplyChangesGroupBox.TabStop = false;
            // 
            // mApplyToConnectedRoadsRadioButton
            // 
            resources.ApplyResources(this.mApplyToConnectedRoadsRadioButton, "mApplyToConnectedRoadsRadioButton");
            this.mApplyToConnectedRoadsRadioButton.AutoEllipsis = true;
            this.mApplyToConnectedRoadsRadioButton.Name = "mApplyToConnectedRoadsRadioButton";
            this.mApplyToConnectedRoadsRadioButton.TabStop = true;
            this.mApplyToConnectedRoadsRadioButton.UseVisualStyleBackColor = true;
            this.mApplyToConnectedRoadsRadioButton.CheckedChanged += new System.EventHandler(this.mApplyToConnectedRoadsRadioButton_CheckedChanged);
            // 
            // mApplyToSegmentRadioButton
            // 
            resources.ApplyResources(this.mApplyToSegmentRadioButton, "mApplyToSegmentRadioButton");
            this.mApplyToSegmentRadioButton.AutoEllipsis = true;
            this.mApplyToSegmentRadioButton.Name = "mApplyToSegmentRadioButton";
            this.mApplyToSegmentRadioButton.TabStop = true;
            this.mApplyToSegmentRadioButton.UseVisualStyleBackColor = true;
            this.mApplyToSegmentRadioButton.CheckedChanged += new System.EventHandler(this.mApplyToSegmentRadioButton_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.groupBox1);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.mRoadEdgeWidthTextBox);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.MinimumSize = new System.Drawing.Size(223, 136);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.mSculptingSmoothRadioButton);
            this.groupBox1.Controls.Add(this.mSculptingNoneRadioButton);
            this.groupBox1.MinimumSize = new System.Drawing.Size(211, 78);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // mSculptingSmoothRadioButton
            // 
            resources.ApplyResources(this.mSculptingSmoothRadioButton, "mSculptingSmoothRadioButton");
            this.mSculptingSmoothRadioButton.AutoEllipsis = true;
            this.mSculptingSmoothRadioButton.Name = "mSculptingSmoothRadioButton";
            this.mSculptingSmoothRadioButton.TabStop = true;
            this.mSculptingSmoothRadioButton.UseVisualStyleBackColor = true;
            this.mSculptingSmoothRadioButton.CheckedChanged += new System.EventHandler(this.mSculptingSmoothRadioButton_CheckedChanged);
            // 
            // mSculptingNoneRadioButton
            // 
            resources.ApplyResources(this.mSculptingNoneRadioButton, "mSculptingNoneRadioButton");
            this.mSculptingNoneRadioButton.AutoEllipsis = true;
            this.mSculptingNoneRadioButton.Name = "mSculptingNoneRadioButton";
            this.mSculptingNoneRadioButton.TabStop = true;
            this.mSculptingNoneRadioButton.UseVisualStyleBackColor = true;
            this.mSculptingNoneRadioButton.CheckedChanged += new System.EventHandler(this.mSculptingNoneRadioButton_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // mRoadEdgeWidthTextBox
            // 
            resources.ApplyResources(this.mRoadEdgeWidthTextBox, "mRoadEdgeWidthTextBox");
            this.mRoadEdgeWidthTextBox.Name = "mRoadEdgeWidthTextBox";
            this.mRoadEdgeWidthTextBox.TextChanged += new System.EventHandler(this.mRoadEdgeWidthTextBox_TextChanged);
            // 
            // splitContainer2
            // 
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.groupBox2);
            // 
            // splitContainer4
            // 
            resources.ApplyResources(this.splitContainer4, "splitContainer4");
            this.splitContainer4.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer4.Name = "splitContainer4";
            // 
            // splitContainer4.Panel1
            // 
            this.splitContainer4.Panel1.Controls.Add(this.splitContainer2);
            // 
            // RoadGradingToolForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.splitContainer4);
            this.Name = "RoadGradingToolForm";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mRepeatCountTrackBar)).EndInit();
            this.mGradingGroupBox.ResumeLayout(false);
            this.mGradingGroupBox.PerformLayout();
            this.mApplyChangesGroupBox.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.splitContainer4.Panel1.ResumeLayout(false);
            this.splitContainer4.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// This container owns the tooltip created in InitializeComponent, so Dispose releases the
        /// tooltip along with it.
        /// </summary>
        private IContainer components;
        private SplitContainer splitContainer1;
        private GroupBox groupBox2;
        private TextBox mRoadEdgeWidthTextBox;
        private Label label1;
        private GroupBox groupBox1;
        private RadioButton mSculptingNoneRadioButton;
        private RadioButton mSculptingSmoothRadioButton;
        private SplitContainer splitContainer2;
        private GroupBox groupBox3;
        private RadioButton mFlattenRoadSlopeRadioButton;
        private RadioButton mFlattenRoadRadioButton;
        private GroupBox groupBox5;
        private RadioButton mApplyToConnectedRoadsRadioButton;
        private RadioButton mApplyToSegmentRadioButton;
        private SplitContainer splitContainer4;
        private GroupBox mApplyChangesGroupBox;
        private RadioButton mLimitRoadGradeRadioButton;
        private GroupBox mGradingGroupBox;
        private Label mRoadGradeLimitLabel;
        private TrackBar mRepeatCountTrackBar;
        private Label label3;
        private Label label2;
        private TextBox mRoadGradeLimitTextBox;
        private CustomToolTip mToolTip;
    }
}
