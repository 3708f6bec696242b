/*
 * Modal dialog for a painting layer's name, texture file path and terrain type. The caller passes
 * in the current values, shows the dialog, and reads the three properties after OK. The combo box
 * items are added in the same order as mTerrainTypes, so a selected index maps straight back to
 * its enum value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Sims3.SimIFace;

namespace WorldBuilderCS
{
    /// <summary>
    /// Add or edit a terrain painting layer: its name, texture file and terrain type.
    /// </summary>
    public class EditColorMapDialog : Form
    {
        /// <summary>
        /// Holds the enum values in declaration order; the position of each value in this array is
        /// also its index in the combo box.
        /// </summary>
        private Array mTerrainTypes = Enum.GetValues(typeof(TerrainTypes));
        private TextBox mNameTextBox;
        private TextBox mTextureTextBox;
        private Button mBrowseButton;
        private ComboBox mTerrainTypeComboBox;
        private Button mOkButton;
        private Button mCancelButton;

        public string LayerName
        {
            get { return mNameTextBox.Text; }
        }

        public string LayerTextureFilePath
        {
            get { return mTextureTextBox.Text; }
        }

        public TerrainTypes TerrainType
        {
            // Index and enum value line up because the constructor filled the combo box by walking
            // this same array.
            get { return (TerrainTypes)mTerrainTypes.GetValue(mTerrainTypeComboBox.SelectedIndex); }
        }

        public EditColorMapDialog(string layerName, string textureFilePath, TerrainTypes terrainType)
        {
            InitializeComponent();
            mNameTextBox.Text = layerName;
            mTextureTextBox.Text = textureFilePath;
            foreach (TerrainTypes type in mTerrainTypes)
            {
                mTerrainTypeComboBox.Items.Add(WorldBuilderUtils.GetLocalizedString("kTerrainTypes_", Enum.GetName(typeof(TerrainTypes), type)));
            }
            // IndexOf gives -1 for a value that is not in the array, and Math.Max then selects the
            // first terrain type.
            mTerrainTypeComboBox.SelectedIndex = Math.Max(0, Array.IndexOf(mTerrainTypes, terrainType));
        }

        private void mBrowseButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // The file dialog opens in the main form's terrain textures folder with the
                // current path pre-filled; cancelling leaves the text box unchanged.
                dialog.InitialDirectory = WorldBuilderMainForm.Instance.TerrainTexturesPath;
                dialog.FileName = mTextureTextBox.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    mTextureTextBox.Text = dialog.FileName;
                }
            }
        }

        private Label AddLabel(string text, int y)
        {
            Label label = new Label();
            // The label sits 3 pixels lower than its row so its text lines up with the input
            // control beside it.
            label.Location = new Point(12, y + 3);
            label.Size = new Size(90, 20);
            label.Text = text;
            this.Controls.Add(label);
            return label;
        }

        private void InitializeComponent()
        {
            this.mNameTextBox = new TextBox();
            this.mTextureTextBox = new TextBox();
            this.mBrowseButton = new Button();
            this.mTerrainTypeComboBox = new ComboBox();
            this.mOkButton = new Button();
            this.mCancelButton = new Button();
            this.SuspendLayout();
            AddLabel("Layer name", 12);
            AddLabel("Texture", 40);
            AddLabel("Terrain type", 68);
            // 
            // mNameTextBox
            // 
            this.mNameTextBox.Location = new Point(108, 12);
            this.mNameTextBox.Size = new Size(280, 20);
            // 
            // mTextureTextBox
            // 
            this.mTextureTextBox.Location = new Point(108, 40);
            this.mTextureTextBox.Size = new Size(244, 20);
            // 
            // mBrowseButton
            // 
            this.mBrowseButton.Location = new Point(358, 39);
            this.mBrowseButton.Size = new Size(30, 22);
            this.mBrowseButton.Text = "...";
            this.mBrowseButton.Click += new EventHandler(this.mBrowseButton_Click);
            // 
            // mTerrainTypeComboBox
            // 
            this.mTerrainTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mTerrainTypeComboBox.Location = new Point(108, 68);
            this.mTerrainTypeComboBox.Size = new Size(280, 21);
            // 
            // mOkButton
            // 
            this.mOkButton.DialogResult = DialogResult.OK;
            this.mOkButton.Location = new Point(232, 104);
            this.mOkButton.Size = new Size(75, 23);
            this.mOkButton.Text = "OK";
            // 
            // mCancelButton
            // 
            this.mCancelButton.DialogResult = DialogResult.Cancel;
            this.mCancelButton.Location = new Point(313, 104);
            this.mCancelButton.Size = new Size(75, 23);
            this.mCancelButton.Text = "Cancel";
            // 
            // EditColorMapDialog
            // 
            this.AcceptButton = this.mOkButton;
            this.CancelButton = this.mCancelButton;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(400, 139);
            this.Controls.Add(this.mNameTextBox);
            this.Controls.Add(this.mTextureTextBox);
            this.Controls.Add(this.mBrowseButton);
            this.Controls.Add(this.mTerrainTypeComboBox);
            this.Controls.Add(this.mOkButton);
            this.Controls.Add(this.mCancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "EditColorMapDialog";
            this.Text = "Painting Layer";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
