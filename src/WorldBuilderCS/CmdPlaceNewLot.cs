/*
 * Execute builds the lot from the stored description, hands it to the main form and keeps its id
 * in the inherited mLotId. Undo removes the lot that FindLotObjectManager returns from the form
 * and disposes it. Redo reruns Execute, then moves the later lot commands onto the id of the
 * remade lot.
 */
using System.Collections;

using Sims3;
using Sims3.CSHost;

namespace WorldBuilderCS
{
    /// <summary>
    /// Places a new lot from its description (PlaceNewLotTool). Undo deletes the lot; redo makes it
    /// again, under a new id that the later lot commands take over.
    /// </summary>
    internal sealed class CmdPlaceNewLot : BaseLotCommand
    {
        /// <summary>
        /// Passed by ref to CreateNewLot, so whatever that call writes into the description stays
        /// in this field and is used again when Redo calls Execute.
        /// </summary>
        private tNewLotDescription mLotDesc;

        internal CmdPlaceNewLot(World world, tNewLotDescription lotDesc, bool groupWithPreviousCommand)
            : base(world, groupWithPreviousCommand)
        {
            mLotDesc = lotDesc;
        }

        public override bool Execute()
        {
            WorldBuilderMainForm form = WorldBuilderMainForm.Instance;
            // Without a main form or a world nothing is placed, and Redo then leaves the later
            // commands as they are.
            if (form == null || mWorld == null)
                return false;

            Lot newLot = mWorld.CreateNewLot(ref mLotDesc);
            if (newLot == null)
                return false;

            // A lot the form refuses is taken out of the world and disposed, so no lot stays half
            // placed, and mLotId keeps its earlier value.
            if (!form.AddLot(newLot))
            {
                mWorld.DeleteNewLot(newLot);
                newLot.Dispose();
                return false;
            }

            mLotId = newLot.Id;
            return true;
        }

        public override void Undo()
        {
            Lot lot = FindLotObjectManager();
            if (lot != null)
            {
                WorldBuilderMainForm form = WorldBuilderMainForm.Instance;
                if (form != null)
                    form.DeleteLot(lot);
                lot.Dispose();
            }
        }

        public override void Redo()
        {
            // Kept before Execute overwrites mLotId: a lot first made as 7 and remade as 12 turns
            // every later command whose LotId is 7 into one with LotId 12.
            ulong oldLotId = mLotId;

            if (!Execute())
                return;

            ArrayList laterCommands = new ArrayList();
            UndoManager.Instance.GetCommandsOfBaseTypeAfterCurrent(typeof(BaseLotCommand), ref laterCommands);
            foreach (BaseLotCommand cmd in laterCommands)
            {
                if (cmd.LotId == oldLotId)
                    cmd.LotId = mLotId;
            }
        }
    }
}
