using System;

using Sims3.CSHost;
using Sims3.Math;

namespace WorldBuilderCS
{
  /// <summary>
  /// Command for rotating a RoadSquare
  /// </summary>
  public class CmdRotateRoadSquare : Sims3.Command
  {
    private RoadSquare mRoadSquare = null;
    private float mDeltaRot = 0;
    private float mOrigRot = 0;

    /// <summary>
    /// Builds a CmdRotateRoadSquare
    /// </summary>
    /// <param name="groupWithPrev">Boolean for grouping with previous command.</param>
    /// <param name="square">The RoadSquare that will be rotated.</param>
    /// <param name="deltaRot">Amount that the RoadSquare will be rotated, expressed in radians. </param>
    public CmdRotateRoadSquare( bool groupWithPrev, RoadSquare square, float deltaRot ) : base( groupWithPrev )
    {
      mRoadSquare = square;
      mDeltaRot = deltaRot;
      // Captured before Execute, so Undo restores the rotation from before this command and any
      // merged extensions.
      mOrigRot = square.Rotation;
    }

    public override bool Execute()
    {
      // Applies the delta relative to the current rotation; Undo restores mOrigRot instead of
      // subtracting.
      mRoadSquare.Rotate( mDeltaRot, false );
      return true;
    }

    public override void Undo()
    {
      mRoadSquare.Rotation = mOrigRot;
    }

    public override bool IsExtendable( Sims3.Command possibleExtension )
    {
      CmdRotateRoadSquare ExtendRot = possibleExtension as CmdRotateRoadSquare;
      // Only rotations of one square merge: 0.1 then 0.2 radians become a single 0.3 step.
      return ( ExtendRot != null && this.mRoadSquare == ExtendRot.mRoadSquare );
    }

    public override void Extend( Sims3.Command possibleExtension )
    {
      CmdRotateRoadSquare ExtendRot = possibleExtension as CmdRotateRoadSquare;
      mDeltaRot += ExtendRot.mDeltaRot;
    }

  }

}
