/*
 * Swaps one terrain painting layer between a previous and a new texture, terrain type and layer
 * name, as a command that can be executed and undone. Execute applies the new values and Undo
 * applies the previous ones, both through UpdatePaintingLayer, which converts the image to a DDS
 * resource, rewrites the layer at the stored index and refreshes the paint tool's layer node if
 * that tool is active. The texture record of the values being replaced is passed to
 * DeleteTextureRecord only after a successful update.
 */
using Sims3.SimIFace;
using CSHost = Sims3.CSHost;

namespace WorldBuilderCS
{
    internal sealed class EditPaintingLayerCommand : BaseLayerCommand
    {
        private TerrainTypes mPrevTerrainType;
        private TerrainTypes mNewTerrainType;
        private string mPrevLayerName = string.Empty;
        private string mNewLayerName = string.Empty;
        /// <summary>
        /// Index of the terrain layer that both Execute and Undo rewrite; it never changes after
        /// construction.
        /// </summary>
        private byte mLayerIdx;
        private string mPrevTextureFilePath = string.Empty;
        private string mNewTextureFilePath = string.Empty;

        internal EditPaintingLayerCommand(byte layerIdx, string prevTextureFilePath, string newTextureFilePath, TerrainTypes prevTerrainType, TerrainTypes newTerrainType, string prevLayerName, string newLayerName)
        {
            this.mLayerIdx = layerIdx;
            this.mPrevTextureFilePath = prevTextureFilePath;
            this.mNewTextureFilePath = newTextureFilePath;
            this.mPrevTerrainType = prevTerrainType;
            this.mNewTerrainType = newTerrainType;
            this.mPrevLayerName = prevLayerName;
            this.mNewLayerName = newLayerName;
        }

        /// <summary>
        /// Returns false without touching the terrain if there is no current terrain or the image
        /// cannot be converted. The conversion has to succeed first because the resource key it
        /// produces is what the layer receives.
        /// </summary>
        private bool UpdatePaintingLayer(string textureFilePath, TerrainTypes terrainType, string layerName)
        {
            CSHost.ResourceKey resourceKey;
            if (this.mCurTerrain == null || !WorldBuilderUtils.ConvertImageToDDS(textureFilePath, out resourceKey))
                return false;
            this.mCurTerrain.UpdatePaintingLayer(this.mLayerIdx, resourceKey, textureFilePath, terrainType, layerName);
            // Only the paint terrain tool's form has a layer tree to refresh, so other tools are
            // left alone.
            WorldBuilderTool currentTool = WorldBuilderMainForm.Instance.GetCurrentTool();
            if (currentTool != null && currentTool is PaintTerrainTool)
                (currentTool as PaintTerrainTool).ToolForm.UpdateLayerNode(this.mLayerIdx, textureFilePath, terrainType, layerName);
            return true;
        }

        public override bool Execute()
        {
            bool updated = this.UpdatePaintingLayer(this.mNewTextureFilePath, this.mNewTerrainType, this.mNewLayerName);
            // The replaced texture's record is removed only once the new layer is in place, so a
            // failed conversion leaves the old record untouched.
            if (updated)
                this.DeleteTextureRecord(this.mPrevTextureFilePath);
            return updated;
        }

        public override void Undo()
        {
            if (!this.UpdatePaintingLayer(this.mPrevTextureFilePath, this.mPrevTerrainType, this.mPrevLayerName))
                return;
            this.DeleteTextureRecord(this.mNewTextureFilePath);
        }
    }
}
