/*
 * Undoable command that moves a fixed set of road objects by one 2D offset. Consecutive commands
 * on the same objects merge by adding their offsets. Undo moves every object back by the negated
 * total.
 */
using Sims3;
using Sims3.Math;
using Sims3.CSHost;
using WorldBuilderCS.WorldHost;

namespace WorldBuilderCS
{
    class CmdTranslateRoadObjects : Command
    {
		public CmdTranslateRoadObjects( bool groupWithPrev, Vector2 deltaPosition, RoadObject[] objectList )
		: base( groupWithPrev )
		{
			mDeltaPos = deltaPosition;
			// The array is cloned so that later changes to the caller's array do not change which
			// objects this command moves. The objects themselves are still shared.
			mObjectList = (RoadObject[])objectList.Clone();
		}
		
		public override bool Execute()
		{
			foreach( RoadObject obj in mObjectList )
			{
				obj.Translate( mDeltaPos, false );
			}

			return true;
		}
		
		public override bool IsExtendable( Command possibleExtension )
		{
			CmdTranslateRoadObjects extension = possibleExtension as CmdTranslateRoadObjects;
				
			if( extension == null )
			{
				return false;
			}
			
			// Commands can merge only when they hold the same objects in the same order, compared
			// element by element with !=.
			if( mObjectList.Length != extension.mObjectList.Length )
			{
				return false;
			}
			
			for( int i = 0; i < mObjectList.Length; ++i )
			{
				if( mObjectList[i] != extension.mObjectList[i] )
				{
					return false;
				}
			}

			return true;
		}
		
		/// <summary>
		/// This relies on IsExtendable having returned true, because the cast throws for any other
		/// command type. For example, moves of (1,0) then (2,3) become one move of (3,3), and Undo
		/// then translates by (-3,-3).
		/// </summary>
		public override void Extend( Command possibleExtension )
		{
			CmdTranslateRoadObjects extension = (CmdTranslateRoadObjects)possibleExtension;
			
			mDeltaPos.x += extension.mDeltaPos.x;
			mDeltaPos.y += extension.mDeltaPos.y;
		}
		
		public override void Undo()
		{
			Vector2 reverseDeltaPos = new Vector2( -mDeltaPos.x, -mDeltaPos.y );
			
			foreach( RoadObject obj in mObjectList )
			{
				obj.Translate( reverseDeltaPos, false );
			}
		}

		private Vector2			mDeltaPos;
		private RoadObject[]	mObjectList;
  	}
}
