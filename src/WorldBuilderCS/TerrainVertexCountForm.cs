/*
 * Shows and edits the terrain mesh-building parameters for the high and low LODs. InitUI must run
 * first, because the Apply handlers use the terrain it stores. Each LOD's group box is enabled
 * only if reading that LOD's parameters succeeds. Apply sends the two vertex limits and, on
 * success, shows the returned split tolerance and vertex and triangle counts, moving the previous
 * counts into the "before" boxes.
 */
using System;
using System.Windows.Forms;

using Sims3.CSHost;
using Sims3.SimIFace;

namespace WorldBuilderCS
{
    public partial class TerrainVertexCountForm : System.Windows.Forms.Form
    {
        public TerrainVertexCountForm()
        {
            InitializeComponent();
        }

        public void InitUI(WorldTerrain terrain)
        {
            mTerrain = terrain;

            // Disabled first, so a null terrain or a failed read leaves the group unusable.
            mHighLodGroupBox.Enabled = false;
            mLowLodGroupBox.Enabled = false;

            if (null != mTerrain)
            {
                // One struct is reused for both LOD reads, each read overwriting it.
                TerrainBuilderParams param = new TerrainBuilderParams();

                if (mTerrain.GetParams(LodTypes.kHighLOD, ref param))
                {
                    mHighLodGroupBox.Enabled = true;

                    // Setting Value throws if it exceeds the designer Maximum of 1,000,000.
                    mHLodMaxChunkVertsUpDown.Value = param.mMaxChunkVertices;
                    mHLodTotalVertsUpDown.Value = param.mTotalVertices;
                    mHLodSplitToleranceTextBox.Text = param.mSplitTolerance.ToString();

                    // Cleared counts mean the first Apply after InitUI shows empty "before" boxes.
                    mHLodVertsBeforeTextBox.Clear();
                    mHLodTrianglesBeforeTextBox.Clear();
                    mHLodVertsAfterTextBox.Clear();
                    mHLodTrianglesAfterTextBox.Clear();
                }

                if (mTerrain.GetParams(LodTypes.kLowLOD, ref param))
                {
                    mLowLodGroupBox.Enabled = true;

                    mLLodMaxChunkVertsUpDown.Value = param.mMaxChunkVertices;
                    mLLodTotalVertsUpDown.Value = param.mTotalVertices;
                    mLLodSplitToleranceTextBox.Text = param.mSplitTolerance.ToString();

                    mLLodVertsBeforeTextBox.Clear();
                    mLLodTrianglesBeforeTextBox.Clear();
                    mLLodVertsAfterTextBox.Clear();
                    mLLodTrianglesAfterTextBox.Clear();
                }
            }
        }

        private void mHighLodApplyButton_Click(object sender, EventArgs e)
        {
            TerrainBuilderParams param = new TerrainBuilderParams();

            // Only the two limits are filled in; SetParams writes the tolerance and resulting
            // counts back through ref.
            param.mMaxChunkVertices = (uint)mHLodMaxChunkVertsUpDown.Value;
            param.mTotalVertices = (uint)mHLodTotalVertsUpDown.Value;

            if (mTerrain.SetParams(LodTypes.kHighLOD, ref param))
            {
                mHLodSplitToleranceTextBox.Text = param.mSplitTolerance.ToString();

                // The previous "after" counts become "before", so the boxes compare consecutive
                // applies.
                mHLodVertsBeforeTextBox.Text = mHLodVertsAfterTextBox.Text;
                mHLodTrianglesBeforeTextBox.Text = mHLodTrianglesAfterTextBox.Text;

                mHLodVertsAfterTextBox.Text = param.mNumVertices.ToString();
                mHLodTrianglesAfterTextBox.Text = param.mNumTriangles.ToString();
            }
        }

        private void mLowLodApplyButton_Click(object sender, EventArgs e)
        {
            TerrainBuilderParams param = new TerrainBuilderParams();

            param.mMaxChunkVertices = (uint)mLLodMaxChunkVertsUpDown.Value;
            param.mTotalVertices = (uint)mLLodTotalVertsUpDown.Value;

            // Same flow as the high-LOD handler, using the low-LOD controls.
            if (mTerrain.SetParams(LodTypes.kLowLOD, ref param))
            {
                mLLodSplitToleranceTextBox.Text = param.mSplitTolerance.ToString();

                mLLodVertsBeforeTextBox.Text = mLLodVertsAfterTextBox.Text;
                mLLodTrianglesBeforeTextBox.Text = mLLodTrianglesAfterTextBox.Text;

                mLLodVertsAfterTextBox.Text = param.mNumVertices.ToString();
                mLLodTrianglesAfterTextBox.Text = param.mNumTriangles.ToString();
            }
        }
    }
}
