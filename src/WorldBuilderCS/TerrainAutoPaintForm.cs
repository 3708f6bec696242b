/*
 * Lets the user pick base and concavity terrain layers and repaint after a confirmation. The
 * constructor pairs each checkbox, and for base layers an opacity spinner, with a layer id from 0
 * to 7. InitUI resets those controls to a known state. The repaint click gathers the checked
 * layers, stops early on an empty selection, and then rebuilds the current world terrain's default
 * blends.
 */
using Sims3.CSHost;
using System;
using System.Collections;
using System.Windows.Forms;
using WorldBuilderCS.Localization;

namespace WorldBuilderCS {
    public partial class TerrainAutoPaintForm : Form {
        #region Members ..................................................

        private const uint kNumLayers = 8;
        /// <summary>
        /// Links a layer id to its controls. Concavity entries carry a null spinner, so code
        /// reading mOpacityUpDown must check for null.
        /// </summary>
        struct LayerUI { public uint mLayerId; public CheckBox mCheckBox; public NumericUpDown mOpacityUpDown;
            public LayerUI(uint layerId, CheckBox checkBox, NumericUpDown opacityUpDown) { mLayerId=layerId; mCheckBox=checkBox; mOpacityUpDown=opacityUpDown; } }
        /// <summary>
        /// The list position matches mLayerId, because the constructor adds ids 0 through 7 in
        /// order.
        /// </summary>
        private ArrayList mBaseLayers = new ArrayList();
        private ArrayList mConcavityLayers = new ArrayList();

        #endregion // Members

        #region Construction ..................................................

        /// <summary>
        /// InitializeComponent has to run first; until then every control field is null and the
        /// LayerUI entries would hold nulls.
        /// </summary>
        public TerrainAutoPaintForm() {
            InitializeComponent();

            mBaseLayers.Add(new LayerUI(0, mBaseRock1CheckBox, mBaseRock1UpDown));
            mBaseLayers.Add(new LayerUI(1, mBaseRock2CheckBox, mBaseRock2UpDown));
            mBaseLayers.Add(new LayerUI(2, mBaseDirt1CheckBox, mBaseDirt1UpDown));
            mBaseLayers.Add(new LayerUI(3, mBaseDirt2CheckBox, mBaseDirt2UpDown));

            mBaseLayers.Add(new LayerUI(4, mBaseSand1CheckBox, mBaseSand1UpDown));
            mBaseLayers.Add(new LayerUI(5, mBaseSand2CheckBox, mBaseSand2UpDown));
            mBaseLayers.Add(new LayerUI(6, mBaseGrass1CheckBox, mBaseGrass1UpDown));
            mBaseLayers.Add(new LayerUI(7, mBaseGrass2CheckBox, mBaseGrass2UpDown));

            mConcavityLayers.Add(new LayerUI(0, mConcaveRock1CheckBox, null));
            mConcavityLayers.Add(new LayerUI(1, mConcaveRock2CheckBox, null));
            mConcavityLayers.Add(new LayerUI(2, mConcaveDirt1CheckBox, null));
            mConcavityLayers.Add(new LayerUI(3, mConcaveDirt2CheckBox, null));

            mConcavityLayers.Add(new LayerUI(4, mConcaveSand1CheckBox, null));
            mConcavityLayers.Add(new LayerUI(5, mConcaveSand2CheckBox, null));
            mConcavityLayers.Add(new LayerUI(6, mConcaveGrass1CheckBox, null));
            mConcavityLayers.Add(new LayerUI(7, mConcaveGrass2CheckBox, null));
        }

        /// <summary>
        /// After the reset loop, Rock1 is checked and its checkbox and spinner are disabled, so the
        /// user cannot clear that base layer from this form.
        /// </summary>
        internal void InitUI() {
            foreach (LayerUI layer in mBaseLayers) {
                if (layer.mCheckBox != null) layer.mCheckBox.Checked = false;
                // Each base opacity starts at 100.
                if (layer.mOpacityUpDown != null) layer.mOpacityUpDown.Value = 100;
            }
            mBaseRock1CheckBox.Checked = true;
            mBaseRock1CheckBox.Enabled = false;
            mBaseRock1UpDown.Enabled = false;

            foreach (LayerUI layer in mConcavityLayers) {
                if (layer.mCheckBox != null) layer.mCheckBox.Checked = false;
            }
        }
        #endregion // Construction

        #region Events ..................................................

        /// <summary>
        /// Does nothing unless the user answers Yes to the confirmation box.
        /// </summary>
        private void mRepaintTerrainButton_Click(object sender, EventArgs e) {
            DialogResult r = MessageBox.Show(Strings.kTerrainAutoPaintTool_VerifyRepaintRequest, Strings.kTerrainAutoPaintToolContentName, MessageBoxButtons.YesNo);
            if (r != DialogResult.Yes) {
                return;
            }

            // Pack the UI into contiguous arrays
            ArrayList baseLayers = new ArrayList();
            ArrayList baseLayerOpacities = new ArrayList();
            foreach (LayerUI layer in mBaseLayers) {
                if (layer.mCheckBox.Checked) {
                    baseLayers.Add(layer.mLayerId);
                    uint opacity = 0;
                    // A spinner-less layer gets opacity 0. Casting the decimal to uint drops any
                    // fraction, so 75.6 becomes 75.
                    if (layer.mOpacityUpDown != null) opacity = (uint)layer.mOpacityUpDown.Value;
                    baseLayerOpacities.Add(opacity);
                }
            }
            ArrayList concavityLayers = new ArrayList();
            foreach (LayerUI layer in mConcavityLayers) {
                if (layer.mCheckBox.Checked) {
                    concavityLayers.Add(layer.mLayerId);
                }
            }

            int numBaseLayers = baseLayers.Count;
            int numBaseOpacities = baseLayerOpacities.Count;
            int numConcavityLayers = concavityLayers.Count;

            // If base layers are chosen but no concavity box is ticked, the handler returns
            // without a message or a rebuild.
            if (numBaseLayers <= 0 || numConcavityLayers <= 0) {
                return;
            }
            // The two counts match by construction, because each checked base layer adds exactly
            // one id and one opacity.
            if (numBaseLayers != numBaseOpacities) {
                return;
            }

            // Convert arraylist to array.
            uint[] baseLayer = (uint[])baseLayers.ToArray(typeof(uint));
            uint[] baseLayerOpacity = (uint[])baseLayerOpacities.ToArray(typeof(uint));
            uint[] concavityLayer = (uint[])concavityLayers.ToArray(typeof(uint));

            // Rebuild default blends
            WorldBuilderMainForm wbmf = WorldBuilderMainForm.Instance;
            // The rebuild runs only when the main form instance, its current world and that
            // world's terrain are all non-null. Otherwise the click has no effect.
            World world;
            if (wbmf != null) {
                world = wbmf.GetCurrentWorld();
                if (world != null) {
                    WorldTerrain terrain = world.GetTerrain();
                    if (terrain != null){
                        terrain.RebuildDefaultBlends();
                    }
                }
            }

        }
        #endregion // Events
    }
}
