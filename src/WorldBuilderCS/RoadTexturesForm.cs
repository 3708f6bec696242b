/*
 * A modal dialog that collects a road name and eight texture files (street base and detail,
 * sidewalk base, normal map and opacity map, corner, corner normal map, crosswalk) and shows a
 * thumbnail next to each path. The constructor with arguments and the browse buttons all go
 * through AddTexture, which fills a read-only text box and replaces the matching PictureBox image.
 * The browse handlers share one OpenFileDialog and always start it in
 * WorldBuilderMainForm.Instance.RoadTexturesPath. The OK handler closes the dialog only when the
 * name and seven textures are set, leaving the opacity map optional. The caller reads the results
 * through the read-only properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace WorldBuilderCS
{
    public class RoadTexturesForm : Form
    {
        /// <summary>
        /// Size argument passed to WorldBuilderUtils.CreateThumbnail for every preview image.
        /// </summary>
        const uint kThumbnailSize = 64;

        /// <summary>
        /// Holds mToolTip, which is created with this container, and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private Button mCancelButton;
        private Button mOKButton;
        private Label label2;
        private Button mStreetBaseBrowse;
        private TextBox mStreetBaseFilePath;
        private Label label1;
        private Button mStreetDetailBrowse;
        private TextBox mStreetDetailFilePath;
        private OpenFileDialog mOpenTextureFileDialog;
        private TextBox mRoadName;
        private Label label3;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Label label4;
        private TextBox mSidewalkBaseFilePath;
        private Button mSidewalkBaseBrowse;
        private Button mSidewalkNormalMapBrowse;
        private Label label5;
        private TextBox mSidewalkNormalMapFilePath;
        private GroupBox groupBox3;
        private Label label8;
        private TextBox mCornerFilePath;
        private Button mCornerBrowse;
        private Button mCornerNormalMapBrowse;
        private Label label9;
        private TextBox mCornerNormalMapFilePath;
        private Button mCrosswalkBrowse;
        private Label label6;
        private TextBox mCrosswalkFilePath;
        private PictureBox mStreetDetailImage;
        private PictureBox mStreetBaseImage;
        private PictureBox mSidewalkNormalMapImage;
        private PictureBox mSidewalkBaseImage;
        private PictureBox mCrosswalkImage;
        private PictureBox mCornerNormalMapImage;
        private PictureBox mCornerImage;
        private PictureBox mSidewalkOpacityMapImage;
        private Button button1;
        private Label label7;
        private TextBox mSidewalkOpacityMapFilePath;
        private CustomToolTip mToolTip;

        /// <summary>
        /// Returns the name exactly as typed; it is checked for emptiness only when OK is clicked,
        /// so after Cancel it may be empty.
        /// </summary>
        public string RoadName
        {
            get { return mRoadName.Text; }
        }

        /// <summary>
        /// Path properties return the text box contents, which hold the string given to AddTexture,
        /// so a bare file name stays bare here even though its thumbnail was loaded from
        /// RoadTexturesPath.
        /// </summary>
        public string StreetBaseFilePath
        {
            get { return mStreetBaseFilePath.Text; }
        }

        /// <summary>
        /// Image properties return the thumbnail the PictureBox is showing, not a copy; the value
        /// is null when no file was set or CreateThumbnail returned null.
        /// </summary>
        public Image StreetBaseImage
        {
            get { return mStreetBaseImage.Image; }
        }

        public string StreetDetailFilePath
        {
            get { return mStreetDetailFilePath.Text; }
        }

        public Image StreetDetailImage
        {
            get { return mStreetDetailImage.Image; }
        }

        public string SidewalkBaseFilePath
        {
            get { return mSidewalkBaseFilePath.Text; }
        }

        public Image SidewalkBaseImage
        {
            get { return mSidewalkBaseImage.Image; }
        }

        public string SidewalkNormalMapFilePath
        {
            get { return mSidewalkNormalMapFilePath.Text; }
        }

        public Image SidewalkNormalMapImage
        {
            get { return mSidewalkNormalMapImage.Image; }
        }

        public string SidewalkOpacityMapFilePath
        {
            get { return mSidewalkOpacityMapFilePath.Text; }
        }

        public Image SidewalkOpacityMapImage
        {
            get { return mSidewalkOpacityMapImage.Image; }
        }

        public string CornerFilePath
        {
            get { return mCornerFilePath.Text; }
        }

        public Image CornerImage
        {
            get { return mCornerImage.Image; }
        }

        public string CornerNormalMapFilePath
        {
            get { return mCornerNormalMapFilePath.Text; }
        }

        public Image CornerNormalMapImage
        {
            get { return mCornerNormalMapImage.Image; }
        }

        public string CrosswalkFilePath
        {
            get { return mCrosswalkFilePath.Text; }
        }

        public Image CrosswalkImage
        {
            get { return mCrosswalkImage.Image; }
        }

        /// <summary>
        /// Starts with every field empty, so OK cannot succeed until a name and the seven required
        /// textures are chosen.
        /// </summary>
        public RoadTexturesForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null or empty paths leave their field blank because AddTexture ignores them; the opacity
        /// map's extra check has the same effect as that guard.
        /// </summary>
        public RoadTexturesForm(string roadName,
            string streetBaseFilePath, string streetDetailFilePath,
            string sidewalkBaseFilePath, string sidewalkNormalMapFilePath, string sidewalkOpacityMapFilePath,
            string cornerFilePath, string cornerNormalMapFilePath,
            string crosswalkFilePath)
        {
            InitializeComponent();

            mRoadName.Text = roadName;

            AddTexture(streetBaseFilePath, mStreetBaseFilePath, mStreetBaseImage);
            AddTexture(streetDetailFilePath, mStreetDetailFilePath, mStreetDetailImage);
            AddTexture(sidewalkBaseFilePath, mSidewalkBaseFilePath, mSidewalkBaseImage);
            AddTexture(sidewalkNormalMapFilePath, mSidewalkNormalMapFilePath, mSidewalkNormalMapImage);
            AddTexture(cornerFilePath, mCornerFilePath, mCornerImage);
            AddTexture(cornerNormalMapFilePath, mCornerNormalMapFilePath, mCornerNormalMapImage);
            AddTexture(crosswalkFilePath, mCrosswalkFilePath, mCrosswalkImage);
            if (sidewalkOpacityMapFilePath != null && sidewalkOpacityMapFilePath.Length > 0)
            {
                AddTexture(sidewalkOpacityMapFilePath, mSidewalkOpacityMapFilePath, mSidewalkOpacityMapImage);
            }
        }

        /// <summary>
        /// Resolves the file location, records the name in textBox and swaps in a new thumbnail; if
        /// the thumbnail cannot be built, the text still changes but the old preview stays.
        /// </summary>
        private void AddTexture(string textureFileName, TextBox textBox, PictureBox textureThumbnail)
        {
            if (string.IsNullOrEmpty(textureFileName) == false)
            {
                string filePath = textureFileName;

                // A bare name such as "asphalt.dds" has an empty directory part, so it is looked
                // up under RoadTexturesPath; a full path from the file dialog is used unchanged.
                string filename = System.IO.Path.GetDirectoryName(textureFileName);
                if (string.IsNullOrEmpty(filename))
                {
                    filePath = System.IO.Path.Combine(WorldBuilderMainForm.Instance.RoadTexturesPath, textureFileName);
                }

                // Stores the name as passed, not the combined filePath.
                textBox.Text = textureFileName;

                Bitmap thumbnail = WorldBuilderUtils.CreateThumbnail(filePath, kThumbnailSize);
                if (thumbnail != null)
                {
                    // ReplaceAlpha uses clone as a separate destination bitmap so the source
                    // thumbnail is left unchanged while it is read.
                    Bitmap clone = new Bitmap(thumbnail);
                    Image oldImage = textureThumbnail.Image;

                    // When ReplaceAlpha reports failure the half-written clone is discarded and a
                    // plain copy of the thumbnail is shown instead.
                    if (!WorldBuilderUtils.ReplaceAlpha(thumbnail, clone, Color.FromArgb(255, 0, 0, 0)))
                    {
                        clone.Dispose();
                        textureThumbnail.Image = new Bitmap(thumbnail);
                    }
                    else
                    {
                        textureThumbnail.Image = clone;
                    }
                    // Both branches display a copy, so the thumbnail itself is no longer needed
                    // here.
                    thumbnail.Dispose();
                    // The previous image is disposed only after the PictureBox has been given the
                    // new one, so the control never holds a disposed image.
                    if (oldImage != null)
                    {
                        oldImage.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Browse handlers reset InitialDirectory on every click; if the dialog is cancelled the
        /// field and its thumbnail are left as they were.
        /// </summary>
        private void mStreetBaseBrowse_Click(object sender, EventArgs e)
        {
            mOpenTextureFileDialog.InitialDirectory = WorldBuilderMainForm.Instance.RoadTexturesPath;
            DialogResult result = mOpenTextureFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                // OpenFileDialog.FileName is a full path, so AddTexture loads it directly rather
                // than combining it with RoadTexturesPath.
                AddTexture(mOpenTextureFileDialog.FileName, mStreetBaseFilePath, mStreetBaseImage);
            }
        }

        private void mStreetDetailBrowse_Click(object sender, EventArgs e)
        {
            mOpenTextureFileDialog.InitialDirectory = WorldBuilderMainForm.Instance.RoadTexturesPath;
            DialogResult result = mOpenTextureFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                AddTexture(mOpenTextureFileDialog.FileName, mStreetDetailFilePath, mStreetDetailImage);
            }
        }

        private void mSidewalkBaseBrowse_Click(object sender, EventArgs e)
        {
            mOpenTextureFileDialog.InitialDirectory = WorldBuilderMainForm.Instance.RoadTexturesPath;
            DialogResult result = mOpenTextureFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                AddTexture(mOpenTextureFileDialog.FileName, mSidewalkBaseFilePath, mSidewalkBaseImage);
            }
        }

        private void mSidewalkNormalMapBrowse_Click(object sender, EventArgs e)
        {
            mOpenTextureFileDialog.InitialDirectory = WorldBuilderMainForm.Instance.RoadTexturesPath;
            DialogResult result = mOpenTextureFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                AddTexture(mOpenTextureFileDialog.FileName, mSidewalkNormalMapFilePath, mSidewalkNormalMapImage);
            }
        }

        /// <summary>
        /// Wired to button1 in InitializeComponent and fills the optional opacity map field.
        /// </summary>
        private void mSidewalkOpacitylMapBrowse_Click(object sender, EventArgs e)
        {
            mOpenTextureFileDialog.InitialDirectory = WorldBuilderMainForm.Instance.RoadTexturesPath;
            DialogResult result = mOpenTextureFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                AddTexture(mOpenTextureFileDialog.FileName, mSidewalkOpacityMapFilePath, mSidewalkOpacityMapImage);
            }
        }

        private void mCornerBrowse_Click(object sender, EventArgs e)
        {
            mOpenTextureFileDialog.InitialDirectory = WorldBuilderMainForm.Instance.RoadTexturesPath;
            DialogResult result = mOpenTextureFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                AddTexture(mOpenTextureFileDialog.FileName, mCornerFilePath, mCornerImage);
            }
        }

        private void mCornerNormalMapBrowse_Click(object sender, EventArgs e)
        {
            mOpenTextureFileDialog.InitialDirectory = WorldBuilderMainForm.Instance.RoadTexturesPath;
            DialogResult result = mOpenTextureFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                AddTexture(mOpenTextureFileDialog.FileName, mCornerNormalMapFilePath, mCornerNormalMapImage);
            }
        }

        private void mCrosswalkBrowse_Click(object sender, EventArgs e)
        {
            mOpenTextureFileDialog.InitialDirectory = WorldBuilderMainForm.Instance.RoadTexturesPath;
            DialogResult result = mOpenTextureFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                AddTexture(mOpenTextureFileDialog.FileName, mCrosswalkFilePath, mCrosswalkImage);
            }
        }

        /// <summary>
        /// mOKButton has no DialogResult of its own, so the dialog closes only when this handler
        /// sets one; after either warning DialogResult stays unset and the dialog stays open for
        /// correction.
        /// </summary>
        private void mOKButton_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(mRoadName.Text))
            {
                MessageBox.Show(WorldBuilderCS.Localization.Strings.kWarn_NoNameCustomRoadSettings, 
                                WorldBuilderCS.Localization.Strings.kAppName, 
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
            }
            else if (string.IsNullOrEmpty(mStreetBaseFilePath.Text) ||
                     string.IsNullOrEmpty(mStreetDetailFilePath.Text) ||
                     string.IsNullOrEmpty(mSidewalkBaseFilePath.Text) ||
                     string.IsNullOrEmpty(mSidewalkNormalMapFilePath.Text) ||
                     string.IsNullOrEmpty(mCornerFilePath.Text) ||
                     string.IsNullOrEmpty(mCornerNormalMapFilePath.Text) ||
                     string.IsNullOrEmpty(mCrosswalkFilePath.Text))
            {
                MessageBox.Show(WorldBuilderCS.Localization.Strings.kWarn_CustomRoadSettings,
                                WorldBuilderCS.Localization.Strings.kAppName,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
            }
            else
            {
                // Setting DialogResult on a form shown with ShowDialog closes it and returns OK to
                // the caller.
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Disposing components also disposes mToolTip, which was registered with that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and applies localized text, positions and tooltips from the form's
        /// resources; each SuspendLayout and BeginInit is matched by a ResumeLayout and EndInit at
        /// the end. All path text boxes are ReadOnly, so paths change only through AddTexture.
        /// mCancelButton carries DialogResult.Cancel and is the form's CancelButton, so it and
        /// Escape close the dialog without validation, while mOKButton is the AcceptButton and
        /// Enter runs the OK check.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RoadTexturesForm));
            this.mCancelButton = new System.Windows.Forms.Button();
            this.mOKButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.mStreetBaseBrowse = new System.Windows.Forms.Button();
            this.mStreetBaseFilePath = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.mStreetDetailBrowse = new System.Windows.Forms.Button();
            this.mStreetDetailFilePath = new System.Windows.Forms.TextBox();
            this.mOpenTextureFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.mRoadName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.mStreetDetailImage = new System.Windows.Forms.PictureBox();
            this.mStreetBaseImage = new System.Windows.Forms.PictureBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.mSidewalkOpacityMapImage = new System.Windows.Forms.PictureBox();
            this.button1 = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.mSidewalkOpacityMapFilePath = new System.Windows.Forms.TextBox();
            this.mSidewalkNormalMapImage = new System.Windows.Forms.PictureBox();
            this.mSidewalkBaseImage = new System.Windows.Forms.PictureBox();
            this.mSidewalkBaseFilePath = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.mSidewalkBaseBrowse = new System.Windows.Forms.Button();
            this.mSidewalkNormalMapBrowse = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.mSidewalkNormalMapFilePath = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.mCrosswalkImage = new System.Windows.Forms.PictureBox();
            this.mCornerNormalMapImage = new System.Windows.Forms.PictureBox();
            this.mCornerImage = new System.Windows.Forms.PictureBox();
            this.mCrosswalkBrowse = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.mCrosswalkFilePath = new System.Windows.Forms.TextBox();
            this.mCornerFilePath = new System.Windows.Forms.TextBox();
            this.mCornerBrowse = new System.Windows.Forms.Button();
            this.mCornerNormalMapBrowse = new System.Windows.Forms.Button();
            this.mCornerNormalMapFilePath = new System.Windows.Forms.TextBox();
            this.mToolTip = new WorldBuilderCS.CustomToolTip(this.components);
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mStreetDetailImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mStreetBaseImage)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mSidewalkOpacityMapImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mSidewalkNormalMapImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mSidewalkBaseImage)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mCrosswalkImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mCornerNormalMapImage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mCornerImage)).BeginInit();
            this.SuspendLayout();
            // 
            // mCancelButton
            // 
            this.mCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.mCancelButton, "mCancelButton");
            this.mCancelButton.Name = "mCancelButton";
            this.mToolTip.SetToolTip(this.mCancelButton, resources.GetString("mCancelButton.ToolTip"));
            this.mCancelButton.UseVisualStyleBackColor = true;
            // 
            // mOKButton
            // 
            resources.ApplyResources(this.mOKButton, "mOKButton");
            this.mOKButton.Name = "mOKButton";
            this.mToolTip.SetToolTip(this.mOKButton, resources.GetString("mOKButton.ToolTip"));
            this.mOKButton.UseVisualStyleBackColor = true;
            this.mOKButton.Click += new System.EventHandler(this.mOKButton_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // mStreetBaseBrowse
            // 
            resources.ApplyResources(this.mStreetBaseBrowse, "mStreetBaseBrowse");
            this.mStreetBaseBrowse.Name = "mStreetBaseBrowse";
            this.mToolTip.SetToolTip(this.mStreetBaseBrowse, resources.GetString("mStreetBaseBrowse.ToolTip"));
            this.mStreetBaseBrowse.UseVisualStyleBackColor = true;
            this.mStreetBaseBrowse.Click += new System.EventHandler(this.mStreetBaseBrowse_Click);
            // 
            // mStreetBaseFilePath
            // 
            resources.ApplyResources(this.mStreetBaseFilePath, "mStreetBaseFilePath");
            this.mStreetBaseFilePath.Name = "mStreetBaseFilePath";
            this.mStreetBaseFilePath.ReadOnly = true;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // mStreetDetailBrowse
            // 
            resources.ApplyResources(this.mStreetDetailBrowse, "mStreetDetailBrowse");
            this.mStreetDetailBrowse.Name = "mStreetDetailBrowse";
            this.mToolTip.SetToolTip(this.mStreetDetailBrowse, resources.GetString("mStreetDetailBrowse.ToolTip"));
            this.mStreetDetailBrowse.UseVisualStyleBackColor = true;
            this.mStreetDetailBrowse.Click += new System.EventHandler(this.mStreetDetailBrowse_Click);
            // 
            // mStreetDetailFilePath
            // 
            resources.ApplyResources(this.mStreetDetailFilePath, "mStreetDetailFilePath");
            this.mStreetDetailFilePath.Name = "mStreetDetailFilePath";
            this.mStreetDetailFilePath.ReadOnly = true;
            // 
            // mOpenTextureFileDialog
            // 
            this.mOpenTextureFileDialog.DefaultExt = "dds";
            resources.ApplyResources(this.mOpenTextureFileDialog, "mOpenTextureFileDialog");
            // 
            // mRoadName
            // 
            resources.ApplyResources(this.mRoadName, "mRoadName");
            this.mRoadName.Name = "mRoadName";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.mStreetDetailImage);
            this.groupBox1.Controls.Add(this.mStreetBaseImage);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.mStreetBaseFilePath);
            this.groupBox1.Controls.Add(this.mStreetBaseBrowse);
            this.groupBox1.Controls.Add(this.mStreetDetailBrowse);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.mStreetDetailFilePath);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // mStreetDetailImage
            // 
            this.mStreetDetailImage.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.mStreetDetailImage, "mStreetDetailImage");
            this.mStreetDetailImage.Name = "mStreetDetailImage";
            this.mStreetDetailImage.TabStop = false;
            // 
            // mStreetBaseImage
            // 
            this.mStreetBaseImage.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.mStreetBaseImage, "mStreetBaseImage");
            this.mStreetBaseImage.Name = "mStreetBaseImage";
            this.mStreetBaseImage.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.mSidewalkOpacityMapImage);
            this.groupBox2.Controls.Add(this.button1);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.mSidewalkOpacityMapFilePath);
            this.groupBox2.Controls.Add(this.mSidewalkNormalMapImage);
            this.groupBox2.Controls.Add(this.mSidewalkBaseImage);
            this.groupBox2.Controls.Add(this.mSidewalkBaseFilePath);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.mSidewalkBaseBrowse);
            this.groupBox2.Controls.Add(this.mSidewalkNormalMapBrowse);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.mSidewalkNormalMapFilePath);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // mSidewalkOpacityMapImage
            // 
            this.mSidewalkOpacityMapImage.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.mSidewalkOpacityMapImage, "mSidewalkOpacityMapImage");
            this.mSidewalkOpacityMapImage.Name = "mSidewalkOpacityMapImage";
            this.mSidewalkOpacityMapImage.TabStop = false;
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.mToolTip.SetToolTip(this.button1, resources.GetString("button1.ToolTip"));
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.mSidewalkOpacitylMapBrowse_Click);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // mSidewalkOpacityMapFilePath
            // 
            resources.ApplyResources(this.mSidewalkOpacityMapFilePath, "mSidewalkOpacityMapFilePath");
            this.mSidewalkOpacityMapFilePath.Name = "mSidewalkOpacityMapFilePath";
            this.mSidewalkOpacityMapFilePath.ReadOnly = true;
            // 
            // mSidewalkNormalMapImage
            // 
            this.mSidewalkNormalMapImage.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.mSidewalkNormalMapImage, "mSidewalkNormalMapImage");
            this.mSidewalkNormalMapImage.Name = "mSidewalkNormalMapImage";
            this.mSidewalkNormalMapImage.TabStop = false;
            // 
            // mSidewalkBaseImage
            // 
            this.mSidewalkBaseImage.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.mSidewalkBaseImage, "mSidewalkBaseImage");
            this.mSidewalkBaseImage.Name = "mSidewalkBaseImage";
            this.mSidewalkBaseImage.TabStop = false;
            // 
            // mSidewalkBaseFilePath
            // 
            resources.ApplyResources(this.mSidewalkBaseFilePath, "mSidewalkBaseFilePath");
            this.mSidewalkBaseFilePath.Name = "mSidewalkBaseFilePath";
            this.mSidewalkBaseFilePath.ReadOnly = true;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // mSidewalkBaseBrowse
            // 
            resources.ApplyResources(this.mSidewalkBaseBrowse, "mSidewalkBaseBrowse");
            this.mSidewalkBaseBrowse.Name = "mSidewalkBaseBrowse";
            this.mToolTip.SetToolTip(this.mSidewalkBaseBrowse, resources.GetString("mSidewalkBaseBrowse.ToolTip"));
            this.mSidewalkBaseBrowse.UseVisualStyleBackColor = true;
            this.mSidewalkBaseBrowse.Click += new System.EventHandler(this.mSidewalkBaseBrowse_Click);
            // 
            // mSidewalkNormalMapBrowse
            // 
            resources.ApplyResources(this.mSidewalkNormalMapBrowse, "mSidewalkNormalMapBrowse");
            this.mSidewalkNormalMapBrowse.Name = "mSidewalkNormalMapBrowse";
            this.mToolTip.SetToolTip(this.mSidewalkNormalMapBrowse, resources.GetString("mSidewalkNormalMapBrowse.ToolTip"));
            this.mSidewalkNormalMapBrowse.UseVisualStyleBackColor = true;
            this.mSidewalkNormalMapBrowse.Click += new System.EventHandler(this.mSidewalkNormalMapBrowse_Click);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // mSidewalkNormalMapFilePath
            // 
            resources.ApplyResources(this.mSidewalkNormalMapFilePath, "mSidewalkNormalMapFilePath");
            this.mSidewalkNormalMapFilePath.Name = "mSidewalkNormalMapFilePath";
            this.mSidewalkNormalMapFilePath.ReadOnly = true;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.mCrosswalkImage);
            this.groupBox3.Controls.Add(this.mCornerNormalMapImage);
            this.groupBox3.Controls.Add(this.mCornerImage);
            this.groupBox3.Controls.Add(this.mCrosswalkBrowse);
            this.groupBox3.Controls.Add(this.label6);
            this.groupBox3.Controls.Add(this.mCrosswalkFilePath);
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.mCornerFilePath);
            this.groupBox3.Controls.Add(this.mCornerBrowse);
            this.groupBox3.Controls.Add(this.mCornerNormalMapBrowse);
            this.groupBox3.Controls.Add(this.mCornerNormalMapFilePath);
            this.groupBox3.Controls.Add(this.label5);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // mCrosswalkImage
            // 
            this.mCrosswalkImage.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.mCrosswalkImage, "mCrosswalkImage");
            this.mCrosswalkImage.Name = "mCrosswalkImage";
            this.mCrosswalkImage.TabStop = false;
            // 
            // mCornerNormalMapImage
            // 
            this.mCornerNormalMapImage.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.mCornerNormalMapImage, "mCornerNormalMapImage");
            this.mCornerNormalMapImage.Name = "mCornerNormalMapImage";
            this.mCornerNormalMapImage.TabStop = false;
            // 
            // mCornerImage
            // 
            this.mCornerImage.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.mCornerImage, "mCornerImage");
            this.mCornerImage.Name = "mCornerImage";
            this.mCornerImage.TabStop = false;
            // 
            // mCrosswalkBrowse
            // 
            resources.ApplyResources(this.mCrosswalkBrowse, "mCrosswalkBrowse");
            this.mCrosswalkBrowse.Name = "mCrosswalkBrowse";
            this.mToolTip.SetToolTip(this.mCrosswalkBrowse, resources.GetString("mCrosswalkBrowse.ToolTip"));
            this.mCrosswalkBrowse.UseVisualStyleBackColor = true;
            this.mCrosswalkBrowse.Click += new System.EventHandler(this.mCrosswalkBrowse_Click);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // mCrosswalkFilePath
            // 
            resources.ApplyResources(this.mCrosswalkFilePath, "mCrosswalkFilePath");
            this.mCrosswalkFilePath.Name = "mCrosswalkFilePath";
            this.mCrosswalkFilePath.ReadOnly = true;
            // 
            // mCornerFilePath
            // 
            resources.ApplyResources(this.mCornerFilePath, "mCornerFilePath");
            this.mCornerFilePath.Name = "mCornerFilePath";
            this.mCornerFilePath.ReadOnly = true;
            // 
            // mCornerBrowse
            // 
            resources.ApplyResources(this.mCornerBrowse, "mCornerBrowse");
            this.mCornerBrowse.Name = "mCornerBrowse";
            this.mToolTip.SetToolTip(this.mCornerBrowse, resources.GetString("mCornerBrowse.ToolTip"));
            this.mCornerBrowse.UseVisualStyleBackColor = true;
            this.mCornerBrowse.Click += new System.EventHandler(this.mCornerBrowse_Click);
            // 
            // mCornerNormalMapBrowse
            // 
            resources.ApplyResources(this.mCornerNormalMapBrowse, "mCornerNormalMapBrowse");
            this.mCornerNormalMapBrowse.Name = "mCornerNormalMapBrowse";
            this.mToolTip.SetToolTip(this.mCornerNormalMapBrowse, resources.GetString("mCornerNormalMapBrowse.ToolTip"));
            this.mCornerNormalMapBrowse.UseVisualStyleBackColor = true;
            this.mCornerNormalMapBrowse.Click += new System.EventHandler(this.mCornerNormalMapBrowse_Click);
            // 
            // mCornerNormalMapFilePath
            // 
            resources.ApplyResources(this.mCornerNormalMapFilePath, "mCornerNormalMapFilePath");
            this.mCornerNormalMapFilePath.Name = "mCornerNormalMapFilePath";
            this.mCornerNormalMapFilePath.ReadOnly = true;
            // 
            // RoadTexturesForm
            // 
            this.AcceptButton = this.mOKButton;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.mCancelButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.mRoadName);
            this.Controls.Add(this.mCancelButton);
            this.Controls.Add(this.mOKButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "RoadTexturesForm";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mStreetDetailImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mStreetBaseImage)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mSidewalkOpacityMapImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mSidewalkNormalMapImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mSidewalkBaseImage)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mCrosswalkImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mCornerNormalMapImage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mCornerImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
