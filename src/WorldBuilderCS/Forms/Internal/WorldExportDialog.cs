/*
 * A form that lets the user pick a world file and choose a content category and an EP export mode,
 * exposing the results through FileName, CatFlags and EPMode. The constructor fills both drop-down
 * lists with the names of their enum values. The Export click handler parses the selected names
 * back into enum values. Export and Cancel carry DialogResult.OK and DialogResult.Cancel, which
 * the caller can read after ShowDialog. FileName stays empty if the user never picks a file.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Sims3.SimIFace.CustomContent;
using System.ComponentModel;
using System.Drawing;


namespace WorldBuilderCS.Forms.Internal
{
    public class WorldExportDialog : Form
    {
        private ContentCategoryFlags mCategoryFlags;
        private EPExportMode mEPMode;
        private IContainer components = null;
        private Label mWorldLabel;
        private TextBox mWorldTextBox;
        private Button mWorldButton;
        private ComboBox mCategoryComboBox;
        private Label label1;
        private Label label2;
        private ComboBox mEpComboBox;
        private Button mExportButton;
        private Button button1;

        public string FileName
        {
            get { return mFileName; }
        }

        public ContentCategoryFlags CatFlags
        {
            get { return mCategoryFlags; }
        }

        public EPExportMode EPMode
        {
            get { return mEPMode; }
        }

        private string mFileName = string.Empty;

        public WorldExportDialog()
        {
            InitializeComponent();

            mCategoryComboBox.Items.Clear();

            // Items are enum names, so Enum.Parse in OnExportClick can turn the selection back
            // into a value.
            mCategoryComboBox.Items.AddRange(Enum.GetNames(typeof(ContentCategoryFlags)));
            mCategoryComboBox.SelectedItem = Enum.GetName(typeof(ContentCategoryFlags), ContentCategoryFlags.NeighborhoodWorld);

            mEpComboBox.Items.Clear();

            mEpComboBox.Items.AddRange(Enum.GetNames(typeof(EPExportMode)));
            // The defaults are NeighborhoodWorld and OnlyBaseGame, chosen by name so that they
            // match the string items.
            mEpComboBox.SelectedItem = Enum.GetName(typeof(EPExportMode), EPExportMode.OnlyBaseGame);
        }

        private void OnSelectWorldClick(object sender, EventArgs e)
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            // CheckFileExists stops the picker from returning a path that does not exist.
            openDialog.CheckFileExists = true;
            openDialog.DefaultExt = ".world";
            openDialog.Filter = WorldBuilderMainForm.WorldFileFilter;
            openDialog.FilterIndex = 1;
            openDialog.Multiselect = false;
            openDialog.AddExtension = true;
            if (openDialog.ShowDialog() == DialogResult.OK)
            {
                // FileName changes only on OK, so cancelling the picker keeps the earlier choice.
                mFileName = openDialog.FileName;
                mWorldTextBox.Text = mFileName;
            }
            // The picker is a component, so it is disposed explicitly after use.
            openDialog.Dispose();
        }

        private void OnExportClick(object sender, EventArgs e)
        {
            string catFlagsString = mCategoryComboBox.SelectedItem as string;
            // When nothing is selected, the field keeps its previous value, which starts as the
            // enum default.
            if (!string.IsNullOrEmpty(catFlagsString))
            {
                mCategoryFlags = (ContentCategoryFlags) Enum.Parse(typeof(ContentCategoryFlags), catFlagsString);
            }

            string epModeString = mEpComboBox.SelectedItem as string;
            if (!string.IsNullOrEmpty(epModeString))
            {
                mEPMode = (EPExportMode) Enum.Parse(typeof (EPExportMode), epModeString);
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
            this.mWorldLabel = new Label();
            this.mWorldTextBox = new TextBox();
            this.mWorldButton = new Button();
            this.mCategoryComboBox = new ComboBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.mEpComboBox = new ComboBox();
            this.mExportButton = new Button();
            this.button1 = new Button();
            this.SuspendLayout();
            // 
            // mWorldLabel
            // 
            this.mWorldLabel.AutoSize = true;
            this.mWorldLabel.Location = new Point(12, 20);
            this.mWorldLabel.Name = "mWorldLabel";
            this.mWorldLabel.Size = new Size(68, 13);
            this.mWorldLabel.TabIndex = 0;
            this.mWorldLabel.Text = "Select World";
            // 
            // mWorldTextBox
            // 
            this.mWorldTextBox.Location = new Point(91, 13);
            this.mWorldTextBox.Name = "mWorldTextBox";
            this.mWorldTextBox.ReadOnly = true;
            this.mWorldTextBox.Size = new Size(304, 20);
            this.mWorldTextBox.TabIndex = 1;
            // 
            // mWorldButton
            // 
            this.mWorldButton.AutoEllipsis = true;
            this.mWorldButton.Location = new Point(401, 12);
            this.mWorldButton.Name = "mWorldButton";
            this.mWorldButton.Size = new Size(23, 21);
            this.mWorldButton.TabIndex = 2;
            this.mWorldButton.Text = "...";
            this.mWorldButton.UseVisualStyleBackColor = true;
            this.mWorldButton.Click += new EventHandler(this.OnSelectWorldClick);
            // 
            // mCategoryComboBox
            // 
            this.mCategoryComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mCategoryComboBox.FormattingEnabled = true;
            this.mCategoryComboBox.Location = new Point(67, 61);
            this.mCategoryComboBox.Name = "mCategoryComboBox";
            this.mCategoryComboBox.Size = new Size(137, 21);
            this.mCategoryComboBox.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 64);
            this.label1.Name = "label1";
            this.label1.Size = new Size(49, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Category";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(236, 64);
            this.label2.Name = "label2";
            this.label2.Size = new Size(21, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "EP";
            // 
            // mEpComboBox
            // 
            this.mEpComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mEpComboBox.FormattingEnabled = true;
            this.mEpComboBox.Location = new Point(293, 61);
            this.mEpComboBox.Name = "mEpComboBox";
            this.mEpComboBox.Size = new Size(131, 21);
            this.mEpComboBox.TabIndex = 5;
            // 
            // mExportButton
            // 
            this.mExportButton.DialogResult = DialogResult.OK;
            this.mExportButton.Location = new Point(142, 103);
            this.mExportButton.Name = "mExportButton";
            this.mExportButton.Size = new Size(75, 23);
            this.mExportButton.TabIndex = 7;
            this.mExportButton.Text = "Export";
            this.mExportButton.UseVisualStyleBackColor = true;
            this.mExportButton.Click += new EventHandler(this.OnExportClick);
            // 
            // button1
            // 
            this.button1.DialogResult = DialogResult.Cancel;
            this.button1.Location = new Point(239, 103);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 8;
            this.button1.Text = "Cancel";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // WorldExportDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(436, 140);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.mExportButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.mEpComboBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mCategoryComboBox);
            this.Controls.Add(this.mWorldButton);
            this.Controls.Add(this.mWorldTextBox);
            this.Controls.Add(this.mWorldLabel);
            this.Name = "WorldExportDialog";
            this.Text = "WorldExportDialog";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
