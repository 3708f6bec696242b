/*
 * Undoable deletion of a terrain painting layer and its texture record. The layer index, texture
 * path, terrain type and name are stored so Undo can insert the layer again. The world is taken
 * from the main form when the command is built, and every step acts on that world.
 */
using System;

using WorldBuilderCS.WorldHost;

namespace WorldBuilderCS
{
    sealed class DeletePaintingLayerCommand : BaseLayerCommand
    {
        internal DeletePaintingLayerCommand(byte layerIdx, string textureFilePath, Sims3.SimIFace.TerrainTypes terrainType, string layerName)
        {
            mLayerIdx = layerIdx;
            mTextureFilePath = textureFilePath;
            mCurWorld = WorldBuilderMainForm.Instance.GetCurrentWorld();
            mTerrainType = terrainType;
            mLayerName = layerName;
        }

        public override bool Execute()
        {
            // Flush current changes before deleting
            mCurWorld.StartLayerPaintBrushApply(mLayerIdx);
            mCurWorld.FinishLayerPaintBrushApply();

            bool ret = DeleteLayer(mLayerIdx);
            if (ret)
            {
                // The texture record is dropped only when the layer was actually deleted.
                DeleteTextureRecord(mTextureFilePath);
            }

            return ret;
        }

        public override void Undo()
        {            
            InsertLayer(mLayerIdx, mTextureFilePath, mTerrainType, mLayerName);
            // The layer is inserted again before the world undoes layer paint; Redo mirrors this
            // by redoing paint before it deletes the layer again.
            mCurWorld.UndoLayerPaint();
        }

        public override void Redo()
        {
            mCurWorld.RedoLayerPaint();

            bool ret = DeleteLayer(mLayerIdx);
            if (ret)
            {
                DeleteTextureRecord(mTextureFilePath);
            }
        }

        private byte mLayerIdx;
        private string mTextureFilePath = String.Empty;
        private string mLayerName = String.Empty;
        private Sims3.CSHost.World mCurWorld;
        private Sims3.SimIFace.TerrainTypes mTerrainType;
    }
}
