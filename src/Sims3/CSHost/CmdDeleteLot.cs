using System;
using System.Collections;
using Sims3.RevisionControl;
using Sims3.SimIFace;
using Sims3.Math;
using WorldBuilderCS;

namespace Sims3.CSHost
{
	/// <summary>
	/// Classes stores information about deleting a lot for use with cntl-z undo and cntrl-y redo.
	/// </summary>
	internal sealed class CmdDeleteLot : BaseLotCommand
    {
		/// <summary>
		/// Snapshot of the lot taken in Execute. Undo rebuilds the lot from it, so every field
		/// CreateNewLot needs must be filled before the delete.
		/// </summary>
		tNewLotDescription mLotDesc;

		/// <summary>
		/// Initializes a new instance of the CmdDeleteLot class.
		/// </summary>
		/// <param name="lotObj">lot being deleted</param>
		/// <param name="curWorld">world that the object is in.</param>
		internal CmdDeleteLot(Lot lotObj, World curWorld) : base(lotObj, curWorld, false)
		{ }

		/// <summary>
		/// A restore point, in order to restore previous information before a change has been made to an target.
		/// </summary>
		/// <returns>true if the restore point is successfully created.</returns>
		public override bool Execute()
		{
			Lot lotObj = FindLotObjectManager();
			if (lotObj == null)
			{
				return false;
			}

			// Save off the lot desciption before we delete it.
			mLotDesc.mWidth = lotObj.SizeX;
			mLotDesc.mHeight = lotObj.SizeZ;
			mLotDesc.mPosition = lotObj.Position;
			// The lot reports degrees, while the description is filled in radians.
			mLotDesc.mRotation = ( Sims3.Math.Geometry.Radians(lotObj.RotationDegree) );
			mLotDesc.mLotType = lotObj.LotType;
			mLotDesc.mLotSubtype = lotObj.LotSubType;
	
			bool success = false;
			WorldBuilderMainForm form = WorldBuilderMainForm.Instance;
			if (form != null)
			{
				success = form.DeleteLot(lotObj);
			}

			// Now just free the memory.
			lotObj.Dispose();

			return success;
		}


        /// <summary>
		/// This method will undo the previous change to the target.
		/// </summary>
        public override void Undo()
        {
			if (mWorld == null)
			{
				return;
			}
 
			WorldBuilderMainForm form = WorldBuilderMainForm.Instance;
			if (form == null)
			{
				return;
			}

			// Replace the lot.
			Lot lotObj = mWorld.CreateNewLot(ref mLotDesc);
			if (lotObj != null)
			{
				if (form.AddLot(lotObj))
				{
					// Any commands that reference the lot must now use the new lot Id
					ArrayList commands = new ArrayList();
					// The recreated lot has a new Id, and earlier commands still hold the old one.
					// They are retargeted before mLotId is overwritten below, because the match
					// here uses the old value.
					UndoManager.Instance.GetCommandsOfBaseTypeBeforeCurrent(typeof(BaseLotCommand), ref commands);
					foreach (BaseLotCommand cmd in commands)
					{
						if (cmd.LotId == mLotId)
						{
							cmd.LotId = lotObj.Id;
						}
					}

					mLotId = lotObj.Id;

					Command flattenCmd = UndoManager.Instance.GetMostRecentCommandOfType(typeof(CmdFlattenLot));
					if (flattenCmd != null)
					{
						CmdFlattenLot flattenLotCmd = flattenCmd as CmdFlattenLot;
						// By now mLotId is the new Id, so this matches only a flatten command that
						// was retargeted above.
						if (flattenLotCmd.LotId == mLotId)
						{
							// Recreate the flatten.
							flattenLotCmd.Redo();
						}
					}
				}
			}
        }

		/// <summary>
		/// This method will perform an undone command.
		/// </summary>
		public override void Redo()
		{
			Lot lotObj = FindLotObjectManager();
			if (lotObj != null)
			{
				WorldBuilderMainForm form = WorldBuilderMainForm.Instance;
				if (form != null)
				{
					form.DeleteLot(lotObj);
				}

				// Now just free the memory.
				lotObj.Dispose();
			}
		}
	}
}
