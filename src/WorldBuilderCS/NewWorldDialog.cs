/*
 * Modal dialog that gathers the settings for a new world: a square PNG heightmap, a lush or desert
 * set of default terrain layers, and a maximum height. Each control's change handler writes
 * straight into a backing field, and the caller reads the results through the public properties
 * after the dialog closes with OK. The browse handler validates the picked image inside the file
 * dialog's FileOk event, so a bad file keeps the picker open. The OK handler refuses to close the
 * dialog until a file has been chosen.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Sims3.SimIFace;
using System.Collections.Generic;
using WorldBuilderCS.Localization;

namespace WorldBuilderCS
{
	#region CreateNewWorldDialog
	public class NewWorldDialog : Form
	{
        /// <summary>
        /// Preset maximum heights offered in the combo box; the low value is also the starting
        /// height scale.
        /// </summary>
        private const uint kLowMaxHeight = 100;
		private const uint kMediumMaxHeight = 200;
		private const uint kHighMaxHeight = 300;

		/// <summary>
		/// LushLayers and kLushTerrainTypes are parallel: the layer name at each index goes with
		/// the terrain type at the same index, so both arrays must keep the same length and order.
		/// The desert pair below follows the same rule.
		/// </summary>
		private static string[] LushLayers = new string[] { "grass_medium_base", "rock_shale_base", "sand_light_base", "sand_dark_base" };
		private static TerrainTypes[] kLushTerrainTypes = new TerrainTypes[] { TerrainTypes.Grass01, TerrainTypes.Rock01, TerrainTypes.Sand01, TerrainTypes.Sand02 };

		private static string[] DesertLayers = new string[] { "00_sandDirt", "rock_shale_base", "sand_dark_base", "dirt_light_base" };
		private static TerrainTypes[] kDesertTerrainTypes = new TerrainTypes[] { TerrainTypes.Sand01, TerrainTypes.Rock01, TerrainTypes.Sand02, TerrainTypes.Dirt01 };

		#region Containers

		private WorldBuilderMainForm mMainForm;
        private string mImageFileName;

		#endregion

		#region Controls
		private Label label1;
		private Button button1;
		private Button buttonOk;
        private Label label3;
        private TextBox mImageFileTextBox;
        private Button mBrowseButton;
		private CustomToolTip mToolTip;
        private RadioButton mLushRadioButton;
        private RadioButton mDesertRadioButton;
        private ComboBox mHeightScaleComboBox;
		private System.ComponentModel.IContainer components;
		#endregion

		#region Attributes
		public float HeightScale
		{
			get { return mHeightScale; }
		}

		public float GridScale
		{
			get { return mGridScale; }
		}
		
        public string FileName
        {
            get { return mImageFileName; }
        }
		
        public string[] DefaultLayers
        {
            get { return mDefaultLayers; }
        }
		
        public TerrainTypes[] LayerTerrainTypes
        {
            get { return mTerrainTypes; }
        }

        /// <summary>
        /// These defaults match the initial control state: low height, and the lush radio button
        /// checked.
        /// </summary>
        private float mHeightScale = kLowMaxHeight;
		private float mGridScale = 1.0f;
        private string[] mDefaultLayers = LushLayers;
        private TerrainTypes[] mTerrainTypes = kLushTerrainTypes;

        private string mHeightMapsDataPath = string.Empty;

		#endregion

		#region Methods
		public NewWorldDialog(string heightMapsPath, WorldBuilderMainForm mainForm)
		{
			InitializeComponent();
            // Runs after InitializeComponent, so it replaces the designer's DropDownList style and
            // lets the user type a height as well as pick a preset.
            mHeightScaleComboBox.DropDownStyle = ComboBoxStyle.DropDown;
			mHeightScaleComboBox.Items.Add(kLowMaxHeight);
			mHeightScaleComboBox.Items.Add(kMediumMaxHeight);
			mHeightScaleComboBox.Items.Add(kHighMaxHeight);

			// Setting Text raises TextChanged, whose handler parses the text into mHeightScale.
			mHeightScaleComboBox.Text = kLowMaxHeight.ToString();

			mMainForm = mainForm;
            mHeightMapsDataPath = heightMapsPath;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

            }
            base.Dispose(disposing);
        }

		#endregion

		#region Windows Forms stuff

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorldBuilderCS.NewWorldDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.mImageFileTextBox = new System.Windows.Forms.TextBox();
            this.mBrowseButton = new System.Windows.Forms.Button();
            this.mLushRadioButton = new System.Windows.Forms.RadioButton();
            this.mDesertRadioButton = new System.Windows.Forms.RadioButton();
            this.mHeightScaleComboBox = new System.Windows.Forms.ComboBox();
            this.mToolTip = new WorldBuilderCS.CustomToolTip(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.AutoEllipsis = true;
            this.label1.Name = "label1";
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.mToolTip.SetToolTip(this.button1, resources.GetString("button1.ToolTip"));
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.mToolTip.SetToolTip(this.buttonOk, resources.GetString("buttonOk.ToolTip"));
            this.buttonOk.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.AutoEllipsis = true;
            this.label3.Name = "label3";
            // 
            // mImageFileTextBox
            // 
            resources.ApplyResources(this.mImageFileTextBox, "mImageFileTextBox");
            this.mImageFileTextBox.Name = "mImageFileTextBox";
            this.mImageFileTextBox.ReadOnly = true;
            this.mImageFileTextBox.TextChanged += new System.EventHandler(this.mImageFileTextBox_TextChanged);
            // 
            // mBrowseButton
            // 
            resources.ApplyResources(this.mBrowseButton, "mBrowseButton");
            this.mBrowseButton.Name = "mBrowseButton";
            this.mToolTip.SetToolTip(this.mBrowseButton, resources.GetString("mBrowseButton.ToolTip"));
            this.mBrowseButton.Click += new System.EventHandler(this.mBrowseButton_Click);
            // 
            // mLushRadioButton
            // 
            resources.ApplyResources(this.mLushRadioButton, "mLushRadioButton");
            this.mLushRadioButton.Checked = true;
            this.mLushRadioButton.Name = "mLushRadioButton";
            this.mLushRadioButton.TabStop = true;
            this.mLushRadioButton.UseVisualStyleBackColor = true;
            this.mLushRadioButton.CheckedChanged += new System.EventHandler(this.mLushRadioButton_CheckedChanged);
            // 
            // mDesertRadioButton
            // 
            resources.ApplyResources(this.mDesertRadioButton, "mDesertRadioButton");
            this.mDesertRadioButton.Name = "mDesertRadioButton";
            this.mDesertRadioButton.UseVisualStyleBackColor = true;
            this.mDesertRadioButton.CheckedChanged += new System.EventHandler(this.mDesertRadioButton_CheckedChanged);
            // 
            // mHeightScaleComboBox
            // 
            this.mHeightScaleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mHeightScaleComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.mHeightScaleComboBox, "mHeightScaleComboBox");
            this.mHeightScaleComboBox.Name = "mHeightScaleComboBox";
            this.mHeightScaleComboBox.TextChanged += new System.EventHandler(this.mHeightScaleComboBox_TextChanged);
            // 
            // NewWorldDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.button1;
            this.Controls.Add(this.mHeightScaleComboBox);
            this.Controls.Add(this.mDesertRadioButton);
            this.Controls.Add(this.mLushRadioButton);
            this.Controls.Add(this.mBrowseButton);
            this.Controls.Add(this.mImageFileTextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewWorldDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Parses the text with the current culture. If the text is not a number or is out of float
		/// range, the previous scale is kept: typing "abc" after "200" leaves 200, while "250" sets
		/// 250.
		/// </summary>
		private void mHeightScaleComboBox_TextChanged(object sender, EventArgs e)
		{
			float newHeight;
			try
			{
				newHeight = float.Parse(mHeightScaleComboBox.Text);
			}
			catch(FormatException)
			{
				newHeight = mHeightScale;
			}
			catch(OverflowException)
			{
				newHeight = mHeightScale;
			}

			mHeightScale = newHeight;
		}

        private void mBrowseButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog chooseHtFieldDialog = new OpenFileDialog();
            chooseHtFieldDialog.InitialDirectory = mHeightMapsDataPath;
            chooseHtFieldDialog.Filter = Strings.kHeightMapFilter_PNG + " (*.png)|*.png";
            chooseHtFieldDialog.FilterIndex = 1;
            // Validation runs in FileOk, before the picker closes; setting args.Cancel keeps it
            // open so the user can choose again instead of ending up with a rejected path.
            chooseHtFieldDialog.FileOk += delegate(
                object o, System.ComponentModel.CancelEventArgs args)
            {
                System.Drawing.Image image = null;
                try
                {
                    image = Image.FromFile(chooseHtFieldDialog.FileName);

                    // square image
                    if (image.Width != image.Height)
                    {
                        MessageBox.Show(Strings.kError_InvalidHeightmapSize, Strings.kErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        args.Cancel = true;
                        return;
                    }

                    // Only square sizes from 256 to 2048 in steps of 256 pass: a 1024x1024 image
                    // is accepted, while a 1000x1000 one is rejected.
                    List<int> allowedImgSizes = new List<int> { 256, 512, 768, 1024, 1280, 1536, 1792, 2048 };
                    // allowed sizes only (multiples of 256)
                    if (!allowedImgSizes.Contains(image.Width))
                    {
                        MessageBox.Show(Strings.kError_InvalidHeightmapSize, Strings.kErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        args.Cancel = true;
                        return;
                    }

                    // PNG images only
                    if (!image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png))
                    {
                        MessageBox.Show(Strings.kError_InvalidHeightMap, Strings.kErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        args.Cancel = true;
                        return;
                    }
                }
                catch (Exception)
                {
                    // Any load failure, such as a file that is not an image, is reported as an
                    // invalid heightmap and keeps the picker open.
                    MessageBox.Show(Strings.kError_InvalidHeightMap, Strings.kErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    args.Cancel = true;
                    return;
                }
                finally
                {
                    // Disposing releases the file, which Image.FromFile keeps open for as long as
                    // the image lives.
                    if (image != null)
                        image.Dispose();
                }
            };

            if (chooseHtFieldDialog.ShowDialog() == DialogResult.OK)
            {
                // The text box is read-only, so this assignment is how the file name changes; its
                // TextChanged handler copies the text into mImageFileName.
                mImageFileTextBox.Text = chooseHtFieldDialog.FileName;
            }
        }

        private void mImageFileTextBox_TextChanged(object sender, EventArgs e)
        {
            mImageFileName = mImageFileTextBox.Text;
        }

        /// <summary>
        /// CheckedChanged fires on both the button being unchecked and the one being checked; the
        /// Checked test lets only the newly selected button set the layers and terrain types.
        /// </summary>
        private void mLushRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (mLushRadioButton.Checked)
            {
                mDefaultLayers = LushLayers;
                mTerrainTypes = kLushTerrainTypes;
            }
        }

        private void mDesertRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (mDesertRadioButton.Checked)
            {
                mDefaultLayers = DesertLayers;
                mTerrainTypes = kDesertTerrainTypes;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // With no file chosen, the error is shown and the handler returns before setting
            // DialogResult or calling Close, so the dialog stays up.
            if (string.IsNullOrEmpty(mImageFileName))
            {
                MessageBox.Show(Strings.kError_NoHeightMap, Strings.kErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

		#endregion
	}
	#endregion
}
