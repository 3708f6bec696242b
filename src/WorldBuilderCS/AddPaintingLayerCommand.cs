/*
 * Implements undoable commands that change the terrain's painting layers. The base class reads the
 * current world's terrain once, when the command is built. Its add, insert and delete helpers
 * change that terrain first. Only if the terrain accepts the change do they update the layer list
 * in the painting tool's form, and only when that tool is active. AddPaintingLayerCommand keeps
 * the index that Execute receives, so Undo can delete the same layer and then its texture record.
 */
using Sims3;
using Sims3.SimIFace;
using Sims3.CSHost;

namespace WorldBuilderCS
{
    internal abstract class BaseLayerCommand : Sims3.Command
    {
        /// <summary>
        /// Stays null when no world was open at construction; the add, insert and delete helpers
        /// then return false.
        /// </summary>
        protected WorldTerrain mCurTerrain;

        internal BaseLayerCommand()
        {
            // The terrain is read once, so the command later acts on the world that was current
            // when it was built.
            Sims3.CSHost.World world = WorldBuilderMainForm.Instance.GetCurrentWorld();
            if (world != null)
            {
                mCurTerrain = world.GetTerrain();
            }
        }

        protected bool AddNewLayer(string textureFilePath,
                                   TerrainTypes terrainType,
                                   string layerName,
                                   out byte newLayerIdx)
        {
            // The out index is 0 on every failure path, so callers must check the return value
            // rather than the index.
            newLayerIdx = 0;

            ResourceKey textureKey;
            if (mCurTerrain != null && 
                WorldBuilderUtils.ConvertImageToDDS(textureFilePath, out textureKey))
            {
                // The form gets its node only after the terrain accepts the layer, so the list
                // never shows a layer the terrain refused.
                if (mCurTerrain.AddPaintingLayer(textureKey, textureFilePath, terrainType, layerName, out newLayerIdx))
                {
                    WorldBuilderTool curTool = WorldBuilderMainForm.Instance.GetCurrentTool();
                    // With any other tool active the form is left alone, but the terrain change
                    // still counts as success.
                    if (curTool != null && curTool is PaintTerrainTool)
                    {
                        (curTool as PaintTerrainTool).ToolForm.AddLayerNode(textureFilePath, terrainType, layerName);
                    }

                    return true;
                }
            }

            return false;
        }

        protected bool InsertLayer(byte layerIdx,
                                   string textureFilePath,
                                   TerrainTypes terrainType,
                                   string layerName)
        {
            ResourceKey textureKey;
            if (mCurTerrain != null && 
                WorldBuilderUtils.ConvertImageToDDS(textureFilePath, out textureKey))
            {
                if (mCurTerrain.InsertPaintingLayer(layerIdx, textureKey, textureFilePath, terrainType, layerName))
                {
                    WorldBuilderTool curTool = WorldBuilderMainForm.Instance.GetCurrentTool();
                    if (curTool != null && curTool is PaintTerrainTool)
                    {
                        (curTool as PaintTerrainTool).ToolForm.InsertLayerNode(layerIdx, textureFilePath, terrainType, layerName);
                    }

                    return true;
                }
            }

            return false;
        }

        protected bool DeleteLayer(int layerIdx)
        {
            // This rejects index 0, anything above 255 and the -1 an AddPaintingLayerCommand holds
            // before a successful Execute, so the byte cast below cannot wrap.
            if (layerIdx > 0 && layerIdx <= 0xFF && mCurTerrain != null)
            {
                mCurTerrain.RemovePaintingLayer((byte)layerIdx);

                WorldBuilderTool curTool = WorldBuilderMainForm.Instance.GetCurrentTool();
                if (curTool != null && curTool is PaintTerrainTool)
                {
                    (curTool as PaintTerrainTool).ToolForm.RemoveLayerNode(layerIdx);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the texture's resource key from the file name through GetTextureOutputFilename,
        /// starting from ResourceKey.Zero, and removes that key from the texture database.
        /// </summary>
        protected void DeleteTextureRecord(string textureFilename)
        {
            ResourceKey resKey = ResourceKey.Zero;
            WorldBuilderUtils.GetTextureOutputFilename(textureFilename, ref resKey);
            TextureDatabase.Instance.Delete(resKey);
        }
    }

    /// <summary>
    /// AddPaintingLayerCommand - Add a new painting layer onto the terrain, and its UI list item.
    /// </summary>
    internal sealed class AddPaintingLayerCommand : BaseLayerCommand
    {
        private TerrainTypes mTerrainType;
        private string mTextureFilePath = string.Empty;
        /// <summary>
        /// This stays -1 until Execute succeeds; Undo depends on DeleteLayer rejecting that value.
        /// </summary>
        private int mLayerIdx = -1;
        private string mLayerName = string.Empty;

        internal AddPaintingLayerCommand(string textureFilePath,
                                         TerrainTypes terrainType,
                                         string layerName)
        {
            mTextureFilePath = textureFilePath;
            mTerrainType = terrainType;
            mLayerName = layerName;
        }

        public override bool Execute()
        {
            byte newLayerIdx;
            if (AddNewLayer(mTextureFilePath, mTerrainType, mLayerName, out newLayerIdx))
            {
                mLayerIdx = newLayerIdx;
                return true;
            }

            return false;
        }

        public override void Undo()
        {
            // The texture record is dropped only when the layer was really deleted, so Undo after
            // a failed Execute changes nothing.
            bool bResult = DeleteLayer(mLayerIdx);
            if (bResult)
            {
                DeleteTextureRecord(mTextureFilePath);
            }
        }
    }
}
