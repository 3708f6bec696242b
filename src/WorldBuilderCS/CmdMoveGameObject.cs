using Sims3.Math;
using WorldBuilderCS.WorldHost;

namespace WorldBuilderCS
{
    /// <summary>
    /// Moves and turns a game object (RCSGameObject.Move). The tools have usually moved the object
    /// already when they submit this; Execute and Redo put it at the new place, Undo back at the old one.
    /// </summary>
    internal sealed class CmdMoveGameObject : BaseGameObjectCommand
    {
        private Vector3 mNewPosition;
        private Vector3 mNewRotation;
        private Vector3 mPrevPosition;
        private Vector3 mPrevRotation;

        internal CmdMoveGameObject(RCSGameObject gameObject, Vector3 newPosition, Vector3 newRotation,
                                   Vector3 prevPosition, Vector3 prevRotation, bool groupWithPreviousCommand)
            : base(gameObject, groupWithPreviousCommand)
        {
            mNewPosition = newPosition;
            mNewRotation = newRotation;
            mPrevPosition = prevPosition;
            mPrevRotation = prevRotation;
        }

        /// <summary>
        /// Places the object even if a tool has already moved it, so Execute gives the same result
        /// either way.
        /// </summary>
        public override bool Execute()
        {
            return Place(mNewPosition, mNewRotation);
        }

        public override void Undo()
        {
            Place(mPrevPosition, mPrevRotation);
        }

        public override void Redo()
        {
            Place(mNewPosition, mNewRotation);
        }

        /// <summary>
        /// Returns false and changes nothing when there is no object or no transform component.
        /// </summary>
        private bool Place(Vector3 position, Vector3 rotation)
        {
            RCSTransformComponent transform = (mGameObject != null) ? mGameObject.TransformComponent : null;
            if (transform == null)
                return false;

            transform.EulerRotation = rotation;
            transform.Position = position;
            // Called once, after both the rotation and the position are set.
            mGameObject.UpdateData();

            // Keep the manipulator of the selected object on it.
            WorldBuilderMainForm form = WorldBuilderMainForm.Instance;
            // Runs only when the moved object is selected. The move manipulator takes the new
            // position, the rotate manipulator re-reads the transform, and the property browser is
            // refreshed.
            if (form != null && form.GetCurrentlySelectedObject() == mGameObject)
            {
                WorldBuilderTool tool = form.GetCurrentTool();
                if (tool is MoveManipulatorTool)
                    ((MoveManipulatorTool)tool).UpdatePosition(position);
                else if (tool is RotateManipulatorTool)
                    ((RotateManipulatorTool)tool).UpdateTransform(typeof(RCSGameObject));
                form.RefreshPropertyBrowser();
            }
            return true;
        }
    }
}
