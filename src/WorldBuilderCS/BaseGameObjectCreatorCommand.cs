/*
 * Undo/redo base for commands that create a game object. The object is created elsewhere and lands
 * in mGameObject, so Execute does nothing. Undo detaches the object from the manager and scene
 * without destroying it and parks it in mDeletedGameObject. Redo puts it back and clears the
 * field, and Dispose destroys only an object still parked.
 */
using WorldBuilderCS.WorldHost;

using Sims3;
using Sims3.CSHost;

namespace WorldBuilderCS
{
    internal abstract class BaseGameObjectCreatorCommand : BaseGameObjectCommand
    {
        /// <summary>
        /// Non-null only while the creation is undone, meaning the object is out of the scene but
        /// kept alive for Redo.
        /// </summary>
        protected WorldHost.RCSGameObject mDeletedGameObject;

        internal BaseGameObjectCreatorCommand(bool groupWithPreviousCommand)
            : base(groupWithPreviousCommand)
        { }

        internal BaseGameObjectCreatorCommand(WorldBuilderCS.WorldHost.RCSGameObject gameObject, bool groupWithPreviousCommand)
            : base(gameObject, groupWithPreviousCommand)
        { }

        public override void Dispose()
        {
            if (mDeletedGameObject != null)
            {
                if (Sims3.CSHost.World.DestroyGameObject(mDeletedGameObject.GameObject))
                {
                    mDeletedGameObject.Dispose();
                    mDeletedGameObject = null;
                }
            }

            base.Dispose();
        }

        public override bool Execute()
        {
            // Should never get called
            return true;
        }

        public override void Undo()
        {
            WorldBuilderMainForm app = WorldBuilderMainForm.Instance;
            if (app == null)
                return;

            // Skips a second Undo while the object is already parked, and does nothing if no
            // object was ever created.
            if (mDeletedGameObject == null && mGameObject != null)
            {
                // Remove but do not destroy the game object, using the object id.
                if (app.RemoveGameObjectFromManagerAndScene(mGameObject.ObjectId))
                {
                    mDeletedGameObject = mGameObject;
                }
            }
        }

        public override void Redo()
        {
            if (mDeletedGameObject != null)
            {
                WorldBuilderMainForm app = WorldBuilderMainForm.Instance;
                if (app == null)
                    return;

                if (app.AddGameObjectToManagerAndScene(mDeletedGameObject))
                {
                    mDeletedGameObject = null;
                }
            }
        }
    }
}
