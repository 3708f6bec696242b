using System.Windows.Forms;

using Sims3.CSHost;
using WorldBuilderCS.Localization;

namespace WorldBuilderCS
{
    sealed class CmdLotConformEdges : BaseLotCommand
    {
        /// <summary>
        /// No lot and no world, so FindLotObjectManager always returns null here. The command is
        /// never grouped with the previous one.
        /// </summary>
        public CmdLotConformEdges() : base(null, false) { }

        public override bool Execute()
        {
            // No work is done and success is always reported. Undo and Redo only show a message
            // and leave the lot as it is.
            return true;
        }

        /// <summary>
        /// Since normal undo is broken, give the user a dialog to alert them
        /// </summary>
        public override void Undo()
        {
            MessageBox.Show( Strings.kLotConformEdges_UndoDialog,
                                Strings.kLotConformEdges_UndoDialogCaption,
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// As with undo, let the user know redo is disabled
        /// </summary>
        public override void Redo()
        {
            MessageBox.Show( Strings.kLotConformEdges_RedoDialog,
                                Strings.kLotConformEdges_RedoDialogCaption,
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
