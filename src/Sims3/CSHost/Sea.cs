/*
 * Forwards sea-level and water-geometry calls to a wrapped SeaWrap, applying changes only when the
 * owning World's TryEdit succeeds. With a null wrapper the forwarding calls do nothing and
 * GetSeaLevel returns NaN. Revision-control setup and refresh throw.
 */
using Sims3.RevisionControl;
using Sims3.Math;
using WorldBuilderCS;
using Sims3.Pipeline;

namespace Sims3.CSHost
{
	public class Sea : ToolUtil.RevisionControl.RevisionControlObject
	{
		private World	mWorld = null;
		private SeaWrap mWrapObj = null;

		public Sea(SeaWrap wrapObj, World worldObj)
		{
			mWorld = worldObj;
			mWrapObj = wrapObj;
		}

		public void SetSeaLevel(float level)
		{
			if (mWrapObj != null)
			{
				if (TryEdit())
					mWrapObj.SetSeaLevel(level);
			}
		}

		public float GetSeaLevel()
		{
			if (mWrapObj != null)
				return mWrapObj.GetSeaLevel();
			// NaN means no wrapper; test it with float.IsNaN, since NaN never equals itself.
			return float.NaN;
		}

		public void BeginEditMode()
		{
			if (mWrapObj != null)
			{
				if (TryEdit())
					mWrapObj.BeginEditMode();
			}
		}

		public void EndEditMode(bool bWholeWorldUpdated, int updateRectLeft, int updateRectTop, int updateRectRight, int updateRectBottom)
		{
			// Unlike the other changes, this runs without TryEdit, so ending an edit session never
			// depends on edit permission.
			if (mWrapObj != null)
				mWrapObj.EndEditMode(bWholeWorldUpdated, updateRectLeft, updateRectTop, updateRectRight, updateRectBottom);
		}

		public void RebuildWaterGeometry(int updateRectLeft, int updateRectTop, int updateRectRight, int updateRectBottom)
		{
			if (mWrapObj != null)
			{
				if (TryEdit())
					mWrapObj.RebuildWaterGeometry(updateRectLeft, updateRectTop, updateRectRight, updateRectBottom);
			}
		}

		public override void InitRCS()
		{
			throw new RCSException(null, WorldBuilderCS.Localization.Strings.kError_InitRCSInvalid);
		}

		public override void UpdateRCS()
		{
			throw new RCSException(null, WorldBuilderCS.Localization.Strings.kError_UpdateRCSInvalid);
		}

		public override bool TryEdit()
		{
			// Edit permission comes from the World passed to the constructor.
			return mWorld.TryEdit();
		}
	}
}
