/*
 * Mouse tool for terrain ponds. A left press picks a terrain vertex, then deletes the pond there
 * if Ctrl is held, or reuses that pond, or creates a new one a fixed depth above the ground. When
 * the pond is reused or created, the tool registers for per-frame updates. Each frame then raises
 * the water level, or lowers it while Ctrl is held, until the button is released or the pond
 * drains away in deletion mode. mbActive, mPond and the seed vertex carry the drag from MouseDown
 * through DoPerFrameUpdate to MouseUp.
 */
using System;
using System.Windows.Forms;

using Sims3.Math;
using Sims3.SimIFace;


namespace WorldBuilderCS
{
    public class PondTool : WorldBuilderTool, IPerFrameUpdateTarget
    {
        private Sims3.CSHost.World mWorld;
        private WorldBuilderMainForm mApp;
        /// <summary>
        /// True from a left press that picked a pond until the matching release; it stops a second
        /// drag from starting.
        /// </summary>
        private bool mbActive;

        /// <summary>
        /// Vertex where the drag started; every water level change is applied from this seed.
        /// </summary>
        private int mSeedVertX;
        private int mSeedVertZ;

        private const float kInitialPondWaterDepth = 2.0f;

        // amount of units per second the water level changes
        private const float kWaterLevelChangeRate = 0.0001f;

        private Sims3.CSHost.Pond mPond;

        public PondTool(WorldBuilderMainForm app)
        {
            mApp = app;
            mWorld = mApp.GetCurrentWorld();

            mbActive = false;
        }

        public override WorldBuilderTool.eToolID GetID()
        {
            return WorldBuilderTool.eToolID.kToolPond;
        }

        // derived classes implement this to provide a status info string that will be displayed
        // in the tool's window when the tool enabled
        public override string GetStatusInfo()
        {
            return Localization.Strings.kPondTool_StatusString;
        }

        public override bool MouseDown(Object sender, MouseEventArgs e)
        {
            // While sbEnabled is false, the event passes on unconsumed.
            if (!sbEnabled)
                return false;

            const bool kConsume = true;
            const bool kNoConsume = false;

            int x = e.X;
            int y = e.Y;

            if ((e.Button & MouseButtons.Left) != 0 && !mbActive)
            {
                Sims3.CSHost.RayCastHit hit = default(Sims3.CSHost.RayCastHit);

                if (Sims3.CSHost.World.Pick(x, y, Sims3.SimIFace.CollisionLayer.CollisionMask_AllTerrain, ref hit))
                {
                    // The hit point is truncated to whole vertex coordinates, so (12.7, 8.3)
                    // becomes vertex (12, 8).
                    float vertX = (int)hit.mPoint.x;
                    float vertZ = (int)hit.mPoint.z;

                    mPond = mWorld.GetPondAtVertex((int)vertX, (int)vertZ);
                    if (mPond == null && !InDeletionMode())
                    {
                        float vertY = mWorld.GetTerrainHeight((int)vertX, (int)vertZ);

                        // ponds can only be created at sea depth or higher
                        Sims3.CSHost.Sea sea = mWorld.GetSea();

                        if (sea == null)
                            return kNoConsume;

                        float seaLevel = sea.GetSeaLevel();
                        // Ground at or below sea level gets no pond and the click is not consumed;
                        // ground at 5 above a sea at 3 gives a new pond at level 7.
                        if (vertY <= seaLevel)
                        {
                            return kNoConsume;
                        }

                        float waterLevel = vertY + kInitialPondWaterDepth;

                        mPond = mWorld.CreateNewPond();
                        // If Init fails, the new pond is disposed before it is ever added to the
                        // world.
                        if (!mPond.Init((int)vertX, (int)vertZ, waterLevel))
                        {
                            mPond.Dispose();
                            mPond = null;
                            return kNoConsume;
                        }
                        mWorld.AddPond(mPond);
                    }

                    if (mPond != null)
                    {
                        // A Ctrl press on an existing pond removes it at once, so gradual draining
                        // happens only when Ctrl is pressed after the drag has started.
                        if (InDeletionMode())
                        {
                            // we found a pond and we are in deletion mode
                            mWorld.RemovePond(mPond);
                            mPond.Shutdown();
                            mPond.Dispose();
                            mPond = null;
                        }
                        else
                        {
                            // we either already found a pond or we just created one
                            mbActive = true;
                            mSeedVertX = (int)vertX;
                            mSeedVertZ = (int)vertZ;

                            // add ourselves as a per-frame update target
                            mApp.AddPerFrameUpdateTarget(this);
                        }
                    }
                }
            }

            // The event is consumed even when nothing was picked, created or removed, as with a
            // right click or Ctrl on bare ground.
            return kConsume;
        }

        public override bool MouseUp(Object sender, MouseEventArgs e, ref bool bRemoveTool)
        {
            if (!sbEnabled)
                return false;

            const bool kConsume = true;

            if ((e.Button & MouseButtons.Left) != 0 && mbActive)
            {
                // indicate to world that we are done
                mbActive = false;
                // The release asks the caller to drop the tool; mPond is disposed and cleared
                // without RemovePond, so the pond stays in the world.
                bRemoveTool = true;

                if (mPond != null)
                {
                    mPond.Dispose();
                    mPond = null;
                }
            }

            // remove ourselves as a per-frame update target
            mApp.RemovePerFrameUpdateTarget(this);

            return kConsume;
        }

        #region IPerFrameUpdateTarget member functions

        public void DoPerFrameUpdate(float elapsedMilliSecs)
        {
            if (mbActive && mPond != null)
            {
                float waterLevel = mPond.GetWaterLevel();
                bool bInDeletionMode = InDeletionMode();
                if (bInDeletionMode)
                {
                    // The change scales with frame time: 500 ms at the 0.0001 rate moves the level
                    // by 0.05 units.
                    waterLevel -= (elapsedMilliSecs * kWaterLevelChangeRate);
                }
                else
                {
                    waterLevel += (elapsedMilliSecs * kWaterLevelChangeRate);
                }

                bool bShouldBeRemoved = false;
                mPond.SetWaterLevel(mSeedVertX, mSeedVertZ, waterLevel, ref bShouldBeRemoved);
                // bShouldBeRemoved is acted on only in deletion mode; a rising pond ignores it.
                if (bInDeletionMode && bShouldBeRemoved)
                {
                    // the pond has receded to nothing in deletion mode
                    // so let's auto-self-destruct
                    mWorld.RemovePond(mPond);
                    mPond.Shutdown();
                    mPond.Dispose();
                    mPond = null;

                    mApp.RemovePerFrameUpdateTarget(this);
                }
            }
        }

        #endregion

        #region Misc helper functions

        private bool InDeletionMode()
        {
            // Requires Ctrl alone; Ctrl together with Shift or Alt does not count as deletion
            // mode.
            return (Control.ModifierKeys == Keys.Control);
        }

        #endregion
    }
}
