/*
 * Undoable command that moves the knots of one or more road splines, batched per spline. Before
 * Execute, callers record relative moves with AddMove or absolute targets with AddSet. Each spline
 * gets one Move entry, which stores its four knot positions as they were when the spline was first
 * added, plus four accumulated deltas. Execute sends a single TranslateKnots per spline, and Undo
 * writes the saved originals back with SetKnots. Consecutive commands that touch the same splines
 * merge by adding their deltas.
 */
using System.Collections;
using Sims3;
using Sims3.Math;
using Sims3.CSHost;
using WorldBuilderCS.WorldHost;


namespace WorldBuilderCS
{
	public class CmdTranslateSplineKnots : Command
	{
		#region Constructor

		public CmdTranslateSplineKnots( bool groupWithPrev ) : base( groupWithPrev )
		{
		}

		#endregion

		#region Public methods

		/// <summary>
		/// knotIndex must be 0 to 3. Repeated moves of the same knot add up, so (1,0) then (0,2)
		/// gives (1,2). The original knots are read only the first time a spline is seen, so they
		/// show the state before any change from this command.
		/// </summary>
		public void AddMove( RoadSpline spline, int knotIndex, Vector2 deltaPosition )
		{
            if (mMoveTable.ContainsKey(spline))
            {
                Vector2[] deltaPos = ((Move)mMoveTable[spline]).mDeltaPos;
                deltaPos[knotIndex] += deltaPosition;
            }
            else
            {
                Move newMove = new Move();
                spline.GetKnots(ref newMove.mOrigPos[0], ref newMove.mOrigPos[1],
                                ref newMove.mOrigPos[2], ref newMove.mOrigPos[3]);
                newMove.mDeltaPos[knotIndex] = deltaPosition;
                mMoveTable.Add(spline, newMove);
            }
		}

		/// <summary>
		/// Add a command to set a knot.
		/// This optimizes interactions with WorldHost because at most one setKnot operation
		/// is sent for each spline even if AddSet is called multiple times.
		/// </summary>
		public void AddSet( RoadSpline spline, int knotIndex, Vector2 newPosition )
		{
			// The delta is measured from the saved original, so a set replaces any earlier moves
			// of that knot. For example, an original of (5,5) set to (8,5) gives a delta of (3,0).
			if( mMoveTable.ContainsKey( spline ) )
			{
				Move move = (Move)mMoveTable[spline];
				move.mDeltaPos[knotIndex] = newPosition - move.mOrigPos[knotIndex];
			}
			else
			{
				Move move = new Move();
				spline.GetKnots( ref move.mOrigPos[0], ref move.mOrigPos[1], ref move.mOrigPos[2], ref move.mOrigPos[3]);
				move.mDeltaPos[knotIndex] = newPosition - move.mOrigPos[knotIndex];
				mMoveTable.Add( spline, move );
			}
		}

		public override bool Execute()
		{
			foreach( DictionaryEntry entry in mMoveTable )
			{
				RoadSpline	spline	= (RoadSpline)entry.Key;
				Move		move	= (Move)entry.Value;
				
				// If any spline rejects the translation, Undo resets every spline in the table to
				// its originals, including those already moved in this loop.
				if( !spline.TranslateKnots( move.mDeltaPos[0], move.mDeltaPos[1], move.mDeltaPos[2], move.mDeltaPos[3], false ) )
				{
				    Undo();
				    return false;
				}
			}
			return true;
		}

		public override bool IsExtendable( Command possibleExtension )
		{
			// The extension may touch only some of this command's splines. This check matters
			// because Extend reads mMoveTable[spline] and would get null for a spline not found
			// here.
			CmdTranslateSplineKnots extension = possibleExtension as CmdTranslateSplineKnots;

			if( extension == null )
			{
				return false;
			}
			
			// Only extendable if possibleExtension refers to same splines
			foreach( DictionaryEntry entry in extension.mMoveTable )
			{
				RoadSpline	spline	= (RoadSpline)entry.Key;
				Move		move	= (Move)entry.Value;
				if( !mMoveTable.ContainsKey( spline ))
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// This command's original positions are kept, so Undo after a merge restores the state
		/// from before the first merged command.
		/// </summary>
		public override void Extend( Command possibleExtension )
		{
			CmdTranslateSplineKnots extension = (CmdTranslateSplineKnots)possibleExtension;
			
			foreach( DictionaryEntry entry in extension.mMoveTable )
			{
				RoadSpline	spline		= (RoadSpline)entry.Key;
				Move		extMove		= (Move)entry.Value;
				Move		thisMove	= (Move)mMoveTable[spline];
				
				thisMove.mDeltaPos[0] += extMove.mDeltaPos[0];
				thisMove.mDeltaPos[1] += extMove.mDeltaPos[1];
				thisMove.mDeltaPos[2] += extMove.mDeltaPos[2];
				thisMove.mDeltaPos[3] += extMove.mDeltaPos[3];
			}
		}
		
		public override void Undo()
		{
			foreach( DictionaryEntry entry in mMoveTable )
			{
				RoadSpline	spline	= (RoadSpline)entry.Key;
				Move		move	= (Move)entry.Value;
				
				// Undo sets absolute positions rather than translating back, so it does not depend
				// on whether Execute finished.
				spline.SetKnots( move.mOrigPos[0], move.mOrigPos[1], move.mOrigPos[2], move.mOrigPos[3] );
			}
		}

		#endregion
		
		#region Private data

		/// <summary>
		/// Each array has four slots, one per knot that GetKnots returns.
		/// </summary>
		private class Move
		{
			public Vector2[] mDeltaPos = new Vector2[4];
			public Vector2[] mOrigPos = new Vector2[4];
		}
		
		/// <summary>
		/// The table is keyed by spline reference. Hashtable order is unspecified, so the order in
		/// which splines are translated or restored is not defined.
		/// </summary>
		private Hashtable mMoveTable = new Hashtable();
		#endregion
	}
}
