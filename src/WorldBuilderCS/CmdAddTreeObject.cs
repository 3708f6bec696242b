using System.Drawing;

using Sims3.CSHost;

namespace WorldBuilderCS
{
    /// <summary>
    /// Adds a tree to the active layer (PlaceNewObjectTool.AddSpeedTreeObject); the random seed picks
    /// the tree's variation. CreateTreeObject makes it before the command is submitted; undo takes it
    /// out of the world, redo puts it back (BaseGameObjectCreatorCommand).
    /// </summary>
    internal sealed class CmdAddTreeObject : BaseGameObjectCreatorCommand
    {
        private ResourceKey mTreeKey;
        private string mTreeName;
        private uint mRandomSeed;

        internal CmdAddTreeObject(ResourceKey treeKey, string treeName, uint randomSeed, bool groupWithPreviousCommand)
            : base(groupWithPreviousCommand)
        {
            mTreeKey = treeKey;
            mTreeName = treeName;
            mRandomSeed = randomSeed;
        }

        /// <summary>
        /// Must run before the command is submitted, because it fills mGameObject, which undo and
        /// redo act on. Returns false when there is no main form or the object is not added.
        /// </summary>
        internal bool CreateTreeObject()
        {
            WorldBuilderMainForm app = WorldBuilderMainForm.Instance;
            if (app == null)
                return false;

            PointF droppingCoordinates = app.GetDroppingCoordinates();
            // mRandomSeed goes in the variation slot, where effects pass 0. The tree name becomes
            // the instance name, and no effect name is given.
            AddGameObjectEventArgs addGameObjectEventArgs = new AddGameObjectEventArgs(
                mTreeKey,                                   // tree to instance
                mRandomSeed,                                // variation
                null,                                       // no effect
                PlaceNewObjectTool.eToolSubType.kSpeedTree,
                droppingCoordinates.X,
                droppingCoordinates.Y,
                0)
            {
                InstanceName = mTreeName
            };

            return app.AddGameObject(addGameObjectEventArgs, out mGameObject);
        }
    }
}
