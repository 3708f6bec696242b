/*
 * An interactive tool that conforms one lot's edges to the terrain. Pressing the left button picks
 * the landform under the cursor, finds the lot at that x/z point and selects it. Releasing the
 * left button then conforms that lot's edges, submits a CmdLotConformEdges undo entry and asks to
 * be removed. Escape drops the picked lot. Every handler returns false when sbEnabled is off.
 */
using System;
using System.Windows.Forms;

using WorldBuilderCS.Localization;
using Sims3.CSHost;
using Sims3.SimIFace;

namespace WorldBuilderCS
{
  internal sealed class LotConformEdgesTool : WorldBuilderTool
  {
    private WorldBuilderMainForm mMainForm;
    private Sims3.CSHost.World mWorld;
    private Sims3.CSHost.Lot mLot;

    public LotConformEdgesTool()
    {
      mMainForm = WorldBuilderMainForm.Instance;
      mWorld = mMainForm.GetCurrentWorld();
      mLot = null;
    }

    public override WorldBuilderTool.eToolID GetID()
    {
      return WorldBuilderTool.eToolID.kToolLotConformEdges;
    }

    public override string GetStatusInfo()
    {
      return WorldBuilderCS.Localization.Strings.kLotTool_ConformEdgesStatusString;
    }

    public override bool MouseDown(Object sender, MouseEventArgs e)
    {
      if ( !sbEnabled ) return false;
      // Other mouse buttons are reported as handled without any effect.
      if ( ( ( e.Button & MouseButtons.Left ) == MouseButtons.None ) )
      {
        return true;
      }

      RayCastHit pickInfo = new RayCastHit();
      if ( Sims3.CSHost.World.Pick( e.X, e.Y, Sims3.SimIFace.CollisionLayer.kCollisionLayerLandform, ref pickInfo ) )
      {
        // Only the hit point's x and z are used to find the lot.
        Sims3.CSHost.Lot lot = mWorld.GetLotAtLocation( pickInfo.mPoint.x, pickInfo.mPoint.z );
        if ( lot != null )
        {
          mLot = lot;
          mMainForm.SelectLot( mLot );
        }
      }
      return true;
    }

    public override bool MouseUp(Object sender, MouseEventArgs e, ref Boolean bRemoveTool)
    {
      if ( !sbEnabled ) return false;
      if ( ( ( e.Button & MouseButtons.Left ) == MouseButtons.None ) )
      {
        return true;
      }

      if ( mLot != null )
      {
        mLot.ConformEdgesToTerrain();
        CmdLotConformEdges ce = new CmdLotConformEdges();
        mMainForm.SubmitUndoCommand( ce );

        // The tool is removed only when a lot had been picked; a release over empty ground leaves
        // it active.
        bRemoveTool = true;
      }
      return true;
    }

    public override bool MouseMove( Object sender, MouseEventArgs e )
    {
      return sbEnabled;
    }


    public override bool KeyDown(Object sender, KeyEventArgs e)
    {
      if ( !sbEnabled ) return false;
      //  Escape key
      if ( e.KeyCode == Keys.Escape )
      {
        if ( mLot != null )
        {
          // On Escape, the picked lot is released and mLot is cleared, so a later MouseUp does
          // nothing.
          mMainForm.SelectLot( mMainForm.GetLotNodeGivenId( mLot.Id ) );
          mLot.EnableDrawPreliminaryLot( false );
          mLot.Dispose();
          mLot = null;
        }
      }

      // Returns false whether or not Escape was handled.
      return false;
    }
  }
}
