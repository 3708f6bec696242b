/*
 * Default selection tool. A left press selects a game object, then a road object, then a lot, in
 * that priority, replacing the current selection. Escape clears the selection. Delete removes the
 * selected game object, lot or road objects, the lot through an undoable command. The picking
 * helpers are protected so derived tools reuse them after calling this MouseDown.
 */
using System;
using System.Windows.Forms;
using Sims3.CSHost;
using Sims3.SimIFace;

using WorldBuilderCS.Localization;
using WorldBuilderCS.WorldHost;


namespace WorldBuilderCS
{
    internal class SelectTool : WorldBuilderTool
    {
        #region WorldBuilderTool

        public override WorldBuilderTool.eToolID GetID() 
        {
            return WorldBuilderTool.eToolID.kToolSelect;
        }

        public override string GetStatusInfo()
        {
            return Strings.kSelectTool_Status;
        }

        public override bool MouseDown(object sender, MouseEventArgs e)
        {
            if (!WorldBuilderTool.sbEnabled)
            {
                return false;
            }

            // The only way to process mouse up is by dragging,
            // since mouse clicking is handled separately by the host with our
            // WorldTerrainModifier mouse handler.
            if ((e.Button & MouseButtons.Left) == 0)
            {
                return false;
            }

            WorldBuilderMainForm mainForm = WorldBuilderMainForm.Instance;

            // Pick object
            //
            RCSGameObject obj = PickGameObject(e.X, e.Y);
            if (obj != null)
            {
                // Clear current selection
                //
                mainForm.ClearCurrentSelection();

                mainForm.SelectGameObject(obj);

                // If this is road bridge, select road spline too
                //
                GameObject gameObj = obj.GameObject;
                // A road bridge also selects its spline, so both end up selected together.
                if (gameObj != null && gameObj.HasCatalogProductTypeFlag(CatalogProductObject.eTypeFlag.RoadBridge))
                {
                    SelectRoadBridgeSpline(obj.ObjectId);
                }

                return true;
            }

            // Pick road
            //
            RoadObject roadObj = PickRoadObject(e.X, e.Y);
            if (roadObj != null)
            {
                // Clear current selection
                //
                mainForm.ClearCurrentSelection();

                mainForm.SelectRoadObject(roadObj);

                return true;
            }

            // Pick lot
            //
            Lot lot = PickLot(e.X, e.Y);
            if (lot != null)
            {
                // Clear current selection
                //
                mainForm.ClearCurrentSelection();

                // The picked lot is a temporary wrapper: the form's own lot with the same Id is
                // selected, and the picked one is disposed before returning.
                Lot lotNativeInstance = mainForm.GetLotNodeGivenId(lot.Id);

                mainForm.SelectLot(lotNativeInstance);

                // Only Shift alone, not combined with Ctrl or Alt, hands this same press to the
                // clone lot tool so the drag clones the lot just selected.
                if (Control.ModifierKeys == Keys.Shift)
                {
                    // Switch to clone tool and forward the mouse down event to it
                    //
                    mainForm.SetCurrentTool(eToolID.kToolCloneLot);

                    CloneLotTool cloneTool = mainForm.GetCurrentTool() as CloneLotTool;
                    if (cloneTool != null)
                    {
                        cloneTool.MouseDown(sender, e);
                    }
                }

                lot.Dispose();

                return true;
            }

            return false;
        }

        public override bool KeyDown(object sender, KeyEventArgs e)
        {
            if (!WorldBuilderTool.sbEnabled)
            {
                return false;
            }

            Keys key = e.KeyCode;

            // Escape: Unselect all if there is something selected
            if (key == Keys.Escape)
            {
                // Reported as handled even when nothing was selected.
                WorldBuilderMainForm.Instance.ClearCurrentSelection();
                return true;
            }
            // Delete: Delete selected objects
            else if (key == Keys.Delete)
            {
                WorldBuilderMainForm mainForm = WorldBuilderMainForm.Instance;

                // Delete game object
                //
                RCSGameObject obj = mainForm.GetCurrentlySelectedObject();
                // Deletion tries game object, then lot, then road objects; a successful game
                // object or lot delete returns early, otherwise the next kind is tried, and Delete
                // always reports handled.
                if (obj != null)
                {
                    if (WorldBuilderUtils.DeleteGameObject(obj, false))
                    {
                        mainForm.ClearCurrentObjectSelection();
                        return true;
                    }
                }

                // Delete lot
                Lot lot = mainForm.GetCurrentlySelectedLot();
                if (lot != null)
                {
                    // Any answer other than Yes, including Cancel, leaves the lot in place but
                    // still consumes the key.
                    if (MessageBox.Show(Strings.kLayers_DoYouWantDeleteLot, Strings.kLayers_Delete, MessageBoxButtons.YesNoCancel) != DialogResult.Yes)
                    {
                        return true;
                    }

                    // Preliminary lot drawing is turned off before the delete command is submitted
                    // through the undo system; the lot selection is cleared only if the submit
                    // succeeds.
                    lot.EnableDrawPreliminaryLot(false);
                    CmdDeleteLot cmdDeleteLot = new CmdDeleteLot(lot, mainForm.GetCurrentWorld());
                    if (mainForm.SubmitUndoCommand(cmdDeleteLot))
                    {
                        mainForm.ClearCurrentLotSelection();
                        return true;
                    }
                } 

                // Delete road object
                //
                mainForm.DeleteAllSelectedRoadObjects();
                return true;
            }
            return false;
        }
        #endregion

        #region Internal methods

        protected RCSGameObject PickGameObject(int screenX, int screenY)
        {
            RayCastHit info = new RayCastHit();
            // Ray cast against the EditTown and VeryLarge layers. A hit the form does not know is
            // wrapped in a new RCSGameObject only if the native factory finds its id.
            if (!World.Pick(screenX, screenY, CollisionLayer.EditTown | CollisionLayer.VeryLarge, ref info))
            {
                return null;
            }

            WorldBuilderMainForm mainForm = WorldBuilderMainForm.Instance;
            RCSGameObject gameObject = mainForm.GetGameObjectGivenId(info.mObjectId);
            if (gameObject == null)
            {
                // Try to find game object in the managed object list
                //
                IntPtr nativeObj = GameObjectFactory.Find(info.mObjectId);

                if(nativeObj == IntPtr.Zero)
                {
                    return null;
                }

                gameObject = new RCSGameObject(info.mObjectId);
            }

            return gameObject;
        }

        protected Lot PickLot(int screenX, int screenY)
        {
            RayCastHit info = new RayCastHit();
            // Looks up the lot by the hit's x and z, so height plays no part; the returned lot is
            // the caller's to dispose, as MouseDown does.
            if (World.Pick(screenX, screenY, CollisionLayer.RawTerrain, ref info))
            {
                World world = WorldBuilderMainForm.Instance.GetCurrentWorld();
                if (world != null)
                {
                    Lot lot = world.GetLotAtLocation(info.mPoint.x, info.mPoint.z);
                    if (lot != null)
                    {
                        return lot;
                    }
                }
            }

            return null;

        }

        protected RoadObject PickRoadObject(int screenX, int screenY)
        {
            World world = WorldBuilderMainForm.Instance.GetCurrentWorld();
            if (world != null)
            {
                WorldTerrain terrain = world.GetTerrain();
                if (terrain != null)
                {
                    bool bHitGround;
                    RoadObject obj;
                    Sims3.Math.Vector3 pickedWorldPos;
                    int hitPart;

                    // Picked position and hit part are discarded; the object is returned only when
                    // the ground flag is set.
                    terrain.PickRoadObject(screenX, screenY, out bHitGround, out obj, out pickedWorldPos, out hitPart);
                    if (bHitGround)
                    {
                        return obj;
                    }
                }
            }

            return null;
        }

        private void SelectRoadBridgeSpline(ulong roadBrigeObjectId)
        {
            WorldBuilderMainForm mainForm = WorldBuilderMainForm.Instance;

            World world = mainForm.GetCurrentWorld();
            if (world != null)
            {
                WorldTerrain terrain = world.GetTerrain();
                if (terrain != null)
                {
                    // The spline is found by the bridge object's id and added without clearing the
                    // selection, so the bridge stays selected.
                    RoadSpline spline = terrain.GetRoadBridgeSpline(roadBrigeObjectId);
                    if (spline != null)
                    {
                        mainForm.SelectRoadObject(spline);
                    }
                }
            }
        }
        #endregion
    }
}
