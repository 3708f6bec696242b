/*
 * Undoable command that builds a road bridge between the first and last routing slots of a game
 * object. Execute turns both slot transforms into 2D points by taking their x and z, makes an open
 * road spline between them, and creates the bridge on that spline. Undo and Redo only toggle the
 * bridge's visibility and do not destroy or rebuild it.
 */
using Sims3;
using Sims3.CSHost;
using Sims3.CSHost.SlotComponent;
using Sims3.Math;

namespace WorldBuilderCS
{
    class CmdCreateRoadBridge : WorldHost.BaseGameObjectCommand
    {
		public CmdCreateRoadBridge( WorldTerrain worldTerrain, WorldHost.RCSGameObject gameObject, bool groupWithPreviousCommand )
		: base( gameObject, groupWithPreviousCommand )
		{
			mWorldTerrain = worldTerrain;
		}
		
		public override bool Execute()
		{
			SlotList slotList = mGameObject.GameObject.SlotComponent.RoutingSlots;

			int numSlots = slotList.Count;
			// With fewer than two routing slots there are no end points, so nothing is created and
			// the command reports failure.
			if( numSlots < 2 )
			{
				return false;
			}

			Slot slotA = slotList[0];
			Matrix44 transformA = slotA.GetTransform( mGameObject.GameObject );
			Vector2 positionA = new Vector2( transformA.pos.x, transformA.pos.z );
			Slot slotB = slotList[ numSlots - 1 ];
			Matrix44 transformB = slotB.GetTransform( mGameObject.GameObject );
			Vector2 positionB = new Vector2( transformB.pos.x, transformB.pos.z );

			// The first two arguments are both positionA and the last two are both positionB, so
			// the spline is defined only by the two slot points.
			RoadSpline roadSpline = mWorldTerrain.CreateRoadSpline( 
				positionA, positionA, positionB, positionB, 
				false, //bool axisAlignedA,
				false, //bool axisAlignedB,
				true //openSpline
			);
			
			mNewRoadBridge = mWorldTerrain.CreateRoadBridge( roadSpline, mGameObject.GameObject.ObjectId );
			mNewRoadBridge.GameObjectID = mGameObject.ObjectId;
			mNewRoadBridge.RoadSpline = roadSpline;
			
			return true;
		}
		
		/// <summary>
		/// mNewRoadBridge is set only by a successful Execute, so Undo and Redo depend on Execute
		/// having returned true.
		/// </summary>
		public override void Undo()
		{
			mNewRoadBridge.Visible = false;
		}
		
		public override void Redo()
		{
			mNewRoadBridge.Visible = true;
		}
		
		private WorldTerrain	mWorldTerrain;
		private RoadBridge		mNewRoadBridge;
    }
}
