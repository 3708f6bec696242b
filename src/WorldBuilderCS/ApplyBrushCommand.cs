using Sims3;
using Sims3.CSHost;

namespace WorldBuilderCS
{
    /// <summary>
    /// Undo step of one painting stroke (layer, mask or routable surface). The stroke is already
    /// painted when the command is submitted; the world keeps the painted pixels to undo and redo it.
    /// </summary>
    internal sealed class ApplyBrushCommand : Command
    {
        private World mWorld;

        internal ApplyBrushCommand()
        {
            // The world is taken at construction, so undo and redo act on the world that was
            // current when the stroke was painted.
            mWorld = WorldBuilderMainForm.Instance.GetCurrentWorld();
        }

        public override bool Execute()
        {
            // Nothing is painted here; the result only reports whether a world was open.
            return mWorld != null;
        }

        public override void Undo()
        {
            mWorld.UndoLayerPaint();
        }

        public override void Redo()
        {
            mWorld.RedoLayerPaint();
        }
    }
}
