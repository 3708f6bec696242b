using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Sims3.CSHost;
using Sims3.Metadata;
using Sims3.SimIFace;
using WorldBuilderCS.Localization;

namespace WorldBuilderCS
{
    /// <summary>
    /// The world node's Add Description: the string keys of the world's name and description, its
    /// thumbnail image, and its preset name and type. Starts from the current world's values.
    /// </summary>
    public class WorldDescriptionForm : Form
    {
        public const int kThumbnailSize = 256;

        /// <summary>
        /// Combo box items are added in the order of these arrays, so SelectedIndex indexes
        /// straight into them.
        /// </summary>
        private Array mWorldNames = Enum.GetValues(typeof(WorldName));
        private Array mWorldTypes = Enum.GetValues(typeof(WorldType));
        private TextBox mNameKeyTextBox;
        private TextBox mDescriptionKeyTextBox;
        private TextBox mImageTextBox;
        private Button mBrowseButton;
        private ComboBox mWorldNameComboBox;
        private ComboBox mWorldTypeComboBox;
        private Button mOkButton;
        private Button mCancelButton;

        public LocalizedString LocalizedWorldName
        {
            // The key is trimmed, so blank text gives an empty key.
            get { return MakeLocalizedString(mNameKeyTextBox.Text); }
        }

        public LocalizedString LocalizedDescription
        {
            get { return MakeLocalizedString(mDescriptionKeyTextBox.Text); }
        }

        public string ImageFilePath
        {
            get { return mImageTextBox.Text; }
        }

        public WorldName WorldName
        {
            get { return (WorldName)mWorldNames.GetValue(mWorldNameComboBox.SelectedIndex); }
        }

        public WorldType WorldType
        {
            get { return (WorldType)mWorldTypes.GetValue(mWorldTypeComboBox.SelectedIndex); }
        }

        public WorldDescriptionForm()
        {
            InitializeComponent();
            foreach (object value in mWorldNames)
            {
                mWorldNameComboBox.Items.Add(value.ToString());
            }
            foreach (object value in mWorldTypes)
            {
                mWorldTypeComboBox.Items.Add(value.ToString());
            }

            // Index 0 is set first so that the WorldName and WorldType getters never see -1, even
            // when there is no current world.
            mWorldNameComboBox.SelectedIndex = 0;
            mWorldTypeComboBox.SelectedIndex = 0;

            World world = WorldBuilderMainForm.Instance.GetCurrentWorld();
            if (world != null)
            {
                mNameKeyTextBox.Text = world.GetLocalizedNameKey();
                mDescriptionKeyTextBox.Text = world.GetLocalizedDetailsKey();
                mImageTextBox.Text = world.GetThumbnailFilePath();
                // Array.IndexOf gives -1 when the world's value is not listed, and Math.Max falls
                // back to the first entry.
                mWorldNameComboBox.SelectedIndex = Math.Max(0, Array.IndexOf(mWorldNames, world.GetWorldName()));
                mWorldTypeComboBox.SelectedIndex = Math.Max(0, Array.IndexOf(mWorldTypes, world.GetWorldType()));
            }
        }

        /// <summary>
        /// Checks a thumbnail image: it must load, be kThumbnailSize pixels square and hold RGB colour.
        /// Returns null when it is valid, else the message to show.
        /// </summary>
        public static string GetThumbnailError(string filePath)
        {
            Image image;
            try
            {
                image = Image.FromFile(filePath);
            }
            catch (Exception)
            {
                // Any load failure, such as a missing file or unreadable data, gives the same
                // invalid-thumbnail message.
                return Strings.kError_InvalidThumbnail;
            }

            using (image)
            {
                if (image.Width != kThumbnailSize || image.Height != kThumbnailSize)
                {
                    // With kThumbnailSize 256 the message ends in "(256 x 256)".
                    return string.Format("{0} ({1} x {1})", Strings.kError_InvalidThumbnailSize, kThumbnailSize);
                }
                // Only 24bpp RGB, 32bpp RGB and 32bpp ARGB are accepted. Indexed and other formats
                // are rejected.
                if (image.PixelFormat != PixelFormat.Format24bppRgb && image.PixelFormat != PixelFormat.Format32bppRgb && image.PixelFormat != PixelFormat.Format32bppArgb)
                {
                    return Strings.kError_InvalidThumbnailPixelFormat;
                }
            }
            return null;
        }

        private static LocalizedString MakeLocalizedString(string stringKey)
        {
            LocalizedString localizedString = new LocalizedString();
            localizedString.StringKey = stringKey.Trim();
            return localizedString;
        }

        private void mBrowseButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                // The text box can also be typed into, so the OK button validates the path
                // whatever the filter allows.
                dialog.Filter = "JPEG (*.jpg)|*.jpg;*.jpeg|PNG (*.png)|*.png";
                dialog.FileName = mImageTextBox.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    mImageTextBox.Text = dialog.FileName;
                }
            }
        }

        private void mOkButton_Click(object sender, EventArgs e)
        {
            // An empty path skips validation, so no thumbnail is allowed.
            string error = ImageFilePath.Length > 0 ? GetThumbnailError(ImageFilePath) : null;
            if (error != null)
            {
                MessageBox.Show(this, error, Strings.kErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The OK button has no DialogResult of its own, so an invalid thumbnail keeps the
            // dialog open.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Places a label at x 12 and the control at x 128 on row y. The label sits 3 pixels lower
        /// to line up with the control's text.
        /// </summary>
        private T AddRow<T>(T control, string text, int y, int width) where T : Control
        {
            Label label = new Label();
            label.Location = new Point(12, y + 3);
            label.Size = new Size(110, 20);
            label.Text = text;
            this.Controls.Add(label);

            control.Location = new Point(128, y);
            control.Size = new Size(width, 20);
            this.Controls.Add(control);
            return control;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.mNameKeyTextBox = AddRow(new TextBox(), "Name key", 12, 300);
            this.mDescriptionKeyTextBox = AddRow(new TextBox(), "Description key", 40, 300);
            this.mImageTextBox = AddRow(new TextBox(), "Thumbnail", 68, 264);
            this.mWorldNameComboBox = AddRow(new ComboBox(), "World name", 96, 300);
            this.mWorldTypeComboBox = AddRow(new ComboBox(), "World type", 124, 300);
            this.mBrowseButton = new Button();
            this.mOkButton = new Button();
            this.mCancelButton = new Button();
            this.mWorldNameComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.mWorldTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            // 
            // mBrowseButton
            // 
            this.mBrowseButton.Location = new Point(398, 67);
            this.mBrowseButton.Size = new Size(30, 22);
            this.mBrowseButton.Text = "...";
            this.mBrowseButton.Click += new EventHandler(this.mBrowseButton_Click);
            // 
            // mOkButton
            // 
            this.mOkButton.Location = new Point(272, 160);
            this.mOkButton.Size = new Size(75, 23);
            this.mOkButton.Text = "OK";
            this.mOkButton.Click += new EventHandler(this.mOkButton_Click);
            // 
            // mCancelButton
            // 
            this.mCancelButton.DialogResult = DialogResult.Cancel;
            this.mCancelButton.Location = new Point(353, 160);
            this.mCancelButton.Size = new Size(75, 23);
            this.mCancelButton.Text = "Cancel";
            // 
            // WorldDescriptionForm
            // 
            this.AcceptButton = this.mOkButton;
            this.CancelButton = this.mCancelButton;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(440, 195);
            this.Controls.Add(this.mBrowseButton);
            this.Controls.Add(this.mOkButton);
            this.Controls.Add(this.mCancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "WorldDescriptionForm";
            this.Text = Strings.kMenu_AddDescription;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
