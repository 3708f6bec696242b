/*
 * An undoable command that clones a lot into a new position and rotation. Execute gets the source
 * lot from FindLotObjectManager and builds a new-lot description from its type, subtype, size and
 * extra values. It creates the new lot in the world, registers it with the main form and copies
 * the source's data into it. It also records in the form's ClonedLots map which lot the clone
 * first came from. Undo deletes the clone by its stored id; Redo re-executes and moves later lot
 * commands over to the new clone's id.
 */
using System;
using System.Collections.Generic;

using Sims3.CSHost;
using Sims3.Math;
using Sims3.SimIFace;
using System.Windows.Forms;

namespace WorldBuilderCS
{
  /// <summary>
  /// Command for clone the given lot.
  /// </summary>
  internal sealed class CmdCloneLot : BaseLotCommand
  {
    /// <summary>
    /// Id of the clone made by the last Execute, or 0 when creation or registration failed; Undo
    /// looks the clone up by it and Redo remaps it.
    /// </summary>
    ulong  mClonedLotId;
    Vector3 mNewPosition;
    float mNewRotation;
    internal ulong ClonedLotId
    {
      get { return mClonedLotId; }
    }

    /// <summary>
    /// BUilds a CmdCloneLot
    /// </summary>
    /// <param name="sourceLot">The lot to be cloned.</param>
    /// <param name="world">The world holding the lot.</param>
    /// <param name="newPosition">The position of the new lot.</param>
    /// <param name="newRotation">The rotation of the new lot.</param>
    /// <param name="groupWithPreviousCommand">Boolean for grouping with previous command.</param>
    internal CmdCloneLot(Lot sourceLot, Sims3.CSHost.World world, Vector3 newPosition, float newRotation, bool groupWithPreviousCommand) :
      base(sourceLot, world, groupWithPreviousCommand)
    {
      mNewPosition = newPosition;
      mNewRotation = newRotation;
    }


    public override bool Execute()
    {
      Lot newLot;

      Boolean result = false;
      Lot oldLot = FindLotObjectManager();
      if (oldLot == null)
        return false;

      WorldBuilderMainForm form = WorldBuilderMainForm.Instance;
      if ((form == null) || (mWorld == null))
        return false;
      Dictionary<ulong, ulong> clonedLots = form.ClonedLots;
      if ( clonedLots == null )
         return false;

      tNewLotDescription lotDesc = new tNewLotDescription();
      lotDesc.mLotType = oldLot.LotType;
      lotDesc.mPosition = mNewPosition;
      lotDesc.mRotation = mNewRotation;
      lotDesc.mWidth = oldLot.SizeX;
      lotDesc.mHeight = oldLot.SizeZ;
      lotDesc.mAdditionalPropertyValue = oldLot.AdditionalValue;
      lotDesc.mBeautifulVistaBuf = oldLot.BeautifulVistaBuf;
      lotDesc.mLotSubtype = oldLot.LotSubType;

      newLot = mWorld.CreateNewLot(ref lotDesc);
      // If creation failed, AddLot is never called; if AddLot returns false, the created lot is
      // disposed in the else branch.
      if (newLot != null && form.AddLot(newLot))
      {
        mClonedLotId = newLot.Id;
        ulong origLotId = oldLot.Id;
        // If the source is itself a clone, its stored origin is used instead, so the map always
        // points at the first lot. For example, cloning lot 5 into 7 records 7→5, and cloning 7
        // into 9 looks up 7 and records 9→5.
        if ( clonedLots.ContainsKey( origLotId ) )
          origLotId = clonedLots[ origLotId ];
        newLot.CopyData( oldLot, origLotId );

        clonedLots.Add( mClonedLotId, origLotId );
        form.RefreshWorldLayersNode( mClonedLotId );
        // The source lot object is disposed on both the success and failure paths once the data
        // has been copied.
        oldLot.Dispose();
        result = true;
      }
      else
      {
        mClonedLotId = 0;
        if (newLot != null)
          newLot.Dispose();
        oldLot.Dispose();
      }
      return result;
    }

    public override void Undo()
    {
      Lot newLot = FindLotObjectManager(mClonedLotId);
      if (newLot != null)
      {
        WorldBuilderMainForm mainForm = WorldBuilderMainForm.Instance;
        if (mainForm != null)
          mainForm.DeleteLot(newLot);
        newLot.Dispose();
      }
    }

    public override void Redo()
    {
      // Execute creates a new lot with a new id and overwrites mClonedLotId, so the old id is
      // saved first.
      ulong oldLotId = mClonedLotId;

      if (!Execute())
        return;

      // Later lot commands still hold the id of the clone that Undo deleted. Here they are pointed
      // at the recreated clone so that redoing them acts on a lot that exists.
      System.Collections.ArrayList laterCommands = new System.Collections.ArrayList();
      Sims3.UndoManager.Instance.GetCommandsOfBaseTypeAfterCurrent(typeof(BaseLotCommand), ref laterCommands);
      foreach (BaseLotCommand cmd in laterCommands)
      {
        if (cmd.LotId == oldLotId)
          cmd.LotId = mClonedLotId;
      }      
    }
  }
}
