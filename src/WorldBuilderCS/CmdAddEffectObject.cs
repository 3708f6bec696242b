using System.Drawing;

using Sims3.CSHost;

namespace WorldBuilderCS
{
    /// <summary>
    /// Adds a visual effect object to the active layer (PlaceNewObjectTool.AddEffectObject).
    /// CreateEffectObject makes it before the command is submitted; undo takes it out of the world,
    /// redo puts it back (BaseGameObjectCreatorCommand).
    /// </summary>
    internal sealed class CmdAddEffectObject : BaseGameObjectCreatorCommand
    {
        private string mEffectName;
        private string mLocalizedName;

        internal CmdAddEffectObject(string effectName, string localizedName, bool groupWithPreviousCommand)
            : base(groupWithPreviousCommand)
        {
            mEffectName = effectName;
            mLocalizedName = localizedName;
        }

        /// <summary>
        /// Must run before the command is submitted, because it fills mGameObject, which undo and
        /// redo act on. Returns false when there is no main form or the object is not added.
        /// </summary>
        internal bool CreateEffectObject()
        {
            WorldBuilderMainForm app = WorldBuilderMainForm.Instance;
            if (app == null)
                return false;

            PointF droppingCoordinates = app.GetDroppingCoordinates();
            // The effect is placed at the current dropping coordinates. When the localized name is
            // null or empty, the effect name is used as the instance name.
            AddGameObjectEventArgs addGameObjectEventArgs = new AddGameObjectEventArgs(
                new ResourceKey(),                          // effects have no resource
                0,                                          // no variation
                mEffectName,                                // effect to instance
                PlaceNewObjectTool.eToolSubType.kEffect,
                droppingCoordinates.X,
                droppingCoordinates.Y,
                0)
            {
                InstanceName = string.IsNullOrEmpty(mLocalizedName) ? mEffectName : mLocalizedName
            };

            return app.AddGameObject(addGameObjectEventArgs, out mGameObject);
        }
    }
}
