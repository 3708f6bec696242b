#region Imports
using System;
using Sims3.CSHostWrap;
using Sims3.RevisionControl;
using WorldBuilderCS.Localization;
using Sims3.Math;
#endregion


#region Notes
/*	MSDN: Always call Dispose before you release your last reference to the Pond.
 *  Otherwise, the resources it is using will not be freed until the garbage collector calls Pond's Finalize method.
 */
#endregion

namespace Sims3.CSHost
{
	public class Pond : ToolUtil.RevisionControl.RevisionControlObject, IDisposable
	{
		#region Revision Control
		public override void InitRCS()
		{
			// Always throws, because revision control setup is not valid for a pond.
			throw new RCSException(null, Strings.kError_InitRCSInvalid, null);
		}

		public override void UpdateRCS()
		{
			throw new RCSException(null, Strings.kError_UpdateRCSInvalid, null);
		}

		public override bool TryEdit()
		{
			// A pond can be edited only when its owning world can be edited.
			return mWorld.TryEdit();
		}
		#endregion


		#region Member Variables
		private World mWorld;
		private PondWrap mWrapObj;
		#endregion


		public PondWrap GetWrapObject()
		{
			return mWrapObj;
		}

		#region Constructor
		public Pond(PondWrap wrapObj, World worldObj)
		{
			mWorld = worldObj;
			mWrapObj = wrapObj;
		}
		#endregion


		#region Pond Methods
		public bool Init(int seedVertX, int seedVertZ, float initialWaterLevel)
		{
			if (mWrapObj == null)
				return false;

			return mWrapObj.Init(seedVertX, seedVertZ, initialWaterLevel);
		} // Init()

		public void Shutdown()
		{
			if (mWrapObj != null)
				mWrapObj.Shutdown();
		} // Shutdown()

		public float GetWaterLevel()
		{
			if (mWrapObj != null)
				return mWrapObj.GetWaterLevel();

			// NaN means there is no wrapped object. Callers must test with float.IsNaN, since NaN
			// never equals itself.
			return float.NaN;
		} // GetWaterLevel()

		public bool SetWaterLevel(int seedVertX, int seedVertZ, float newLevel, ref bool bPondVanished)
		{
			if (mWrapObj == null)
				return false;

			// If the world cannot be edited, the method returns false before any change, and
			// bPondVanished keeps the caller's value.
			if (!TryEdit())
				return false;

			return mWrapObj.SetWaterLevel(seedVertX, seedVertZ, newLevel, ref bPondVanished);
		} // SetWaterLevel()
		#endregion


		#region Clean up
		// When we are done with the obj, we need to break the reference that we are holding onto in this.
		// So the GC will be able to collect us.
		public void Dispose()
		{
			if (mWrapObj != null)
				mWrapObj.Dispose();

			// Dropping the world reference lets the garbage collector reclaim the world.
			mWorld = null;
		} // Dispose
		#endregion
	} // class Pond
} // namespace Sims3.CSHost
