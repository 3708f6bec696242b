namespace WorldBuilderCS
{
    partial class NewLotInfoDialog
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewLotInfoDialog));
            this.mOkButton = new System.Windows.Forms.Button();
            this.mRadioButtonTable = new System.Windows.Forms.TableLayoutPanel();
            this.mLotTypeLabel = new System.Windows.Forms.Label();
            this.mLotAdditionalPropertyValueTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.mBeautifulVistaBufLabel = new System.Windows.Forms.Label();
            this.mBeautifulVistaBufTextBox = new System.Windows.Forms.TextBox();
            this.mSubTypeLabel = new System.Windows.Forms.Label();
            this.mSubTypeComboBox = new System.Windows.Forms.ComboBox();
            this.mToolTip = new CustomToolTip(this.components);
            this.SuspendLayout();
            // 
            // mOkButton
            // 
            resources.ApplyResources(this.mOkButton, "mOkButton");
            this.mOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mOkButton.Name = "mOkButton";
            this.mToolTip.SetToolTip(this.mOkButton, resources.GetString("mOkButton.ToolTip"));
            this.mOkButton.UseVisualStyleBackColor = true;
            // 
            // mRadioButtonTable
            // 
            resources.ApplyResources(this.mRadioButtonTable, "mRadioButtonTable");
            this.mRadioButtonTable.Name = "mRadioButtonTable";
            // 
            // mLotTypeLabel
            // 
            resources.ApplyResources(this.mLotTypeLabel, "mLotTypeLabel");
            this.mLotTypeLabel.Name = "mLotTypeLabel";
            // 
            // mLotAdditionalPropertyValueTextBox
            // 
            resources.ApplyResources(this.mLotAdditionalPropertyValueTextBox, "mLotAdditionalPropertyValueTextBox");
            this.mLotAdditionalPropertyValueTextBox.Name = "mLotAdditionalPropertyValueTextBox";
            this.mLotAdditionalPropertyValueTextBox.TextChanged += new System.EventHandler(this.OnLotAdditionalPropertyValueChanged);
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // mBeautifulVistaBufLabel
            // 
            this.mBeautifulVistaBufLabel.AutoEllipsis = true;
            resources.ApplyResources(this.mBeautifulVistaBufLabel, "mBeautifulVistaBufLabel");
            this.mBeautifulVistaBufLabel.Name = "mBeautifulVistaBufLabel";
            // 
            // mBeautifulVistaBufTextBox
            // 
            resources.ApplyResources(this.mBeautifulVistaBufTextBox, "mBeautifulVistaBufTextBox");
            this.mBeautifulVistaBufTextBox.Name = "mBeautifulVistaBufTextBox";
            this.mBeautifulVistaBufTextBox.TextChanged += new System.EventHandler(this.OnBeautifulVistaBufTextBox_TextChanged);
            // 
            // mSubTypeLabel
            // 
            this.mSubTypeLabel.AutoEllipsis = true;
            resources.ApplyResources(this.mSubTypeLabel, "mSubTypeLabel");
            this.mSubTypeLabel.Name = "mSubTypeLabel";
            // 
            // mSubTypeComboBox
            // 
            this.mSubTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mSubTypeComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.mSubTypeComboBox, "mSubTypeComboBox");
            this.mSubTypeComboBox.Name = "mSubTypeComboBox";
            this.mSubTypeComboBox.SelectedIndexChanged += new System.EventHandler(this.SubTypeSelectedIndexChanged);
            // 
            // NewLotInfoDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.mSubTypeComboBox);
            this.Controls.Add(this.mSubTypeLabel);
            this.Controls.Add(this.mBeautifulVistaBufTextBox);
            this.Controls.Add(this.mBeautifulVistaBufLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mLotAdditionalPropertyValueTextBox);
            this.Controls.Add(this.mLotTypeLabel);
            this.Controls.Add(this.mRadioButtonTable);
            this.Controls.Add(this.mOkButton);
            this.MaximizeBox = false;
            this.Name = "NewLotInfoDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button mOkButton;
        private System.Windows.Forms.TableLayoutPanel mRadioButtonTable;
        private System.Windows.Forms.Label mLotTypeLabel;
        private System.Windows.Forms.TextBox mLotAdditionalPropertyValueTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label mBeautifulVistaBufLabel;
        private System.Windows.Forms.TextBox mBeautifulVistaBufTextBox;
        private System.Windows.Forms.Label mSubTypeLabel;
        private System.Windows.Forms.ComboBox mSubTypeComboBox;
        private CustomToolTip mToolTip;
    }
}
