using WorldBuilderCS.WorldHost;

namespace WorldBuilderCS
{
    /// <summary>
    /// Used for deleting GameObjects (ie, the lightweight game equivalent of SceneGraph Objects).
    /// </summary>
    internal sealed class CmdDeleteGameObject : BaseGameObjectCreatorCommand
    {
        /// <summary>
        /// Runs the base class in reverse. Base Undo takes the object out of the world, which
        /// serves as the delete, and base Redo puts it back.
        /// </summary>
        internal CmdDeleteGameObject(RCSGameObject gameObject, bool groupWithPreviousCommand)
            : base(gameObject, groupWithPreviousCommand)
        {
            
        }
        public override bool Execute()
        {
            Redo();
            return true;
        }

        public override void Undo()
        {
            base.Redo();
        }

        public override void Redo()
        {
            base.Undo();
        }
    }
}
