/*
 * Handles editing in the main world-builder form. Mouse and key input on the render panel goes to
 * the active tool, and changes to the undo stack go through wrappers that also refresh the undo
 * and redo buttons. Drag-and-drop of road atlas entries, sticker atlas entries and metadata tree
 * nodes becomes undoable commands or object placement. The road-object selection list is kept in
 * step with each object's Selected flag. Positions and rotations snap to the grid or to lots when
 * snapping is on. It also saves world settings beside the world file and imports or exports PNG
 * height maps. Many handlers check mWorld for null, but some assume a world is loaded.
 */
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Sims3;
using Sims3.CSHost;
using Sims3.DbDataLayer;
using Sims3.Math;
using Sims3.RevisionControl;
using Sims3.SimIFace;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using WorldBuilderCS.Controls;
using WorldBuilderCS.Localization;
using WorldBuilderCS.Properties;

namespace WorldBuilderCS
{
   public partial class WorldBuilderMainForm : Form
   {
      /// <summary>
      /// Writes the world settings file next to a world file. It does nothing when no world is
      /// loaded or when the world uses a single packed file. The settings path comes from swapping
      /// the given file's extension for kWorldSettingsFileExtension, so Town.world in some folder
      /// becomes Town plus the settings extension in the same folder. The settings object is
      /// created on first use.
      /// </summary>
      private void SaveWorldSettings(string settingsFileName)
      {
         try
         {
            if ((mWorld != null) && !mWorld.IsUsingSinglePackedFile())
            {
               FileInfo current = new FileInfo(settingsFileName);
               settingsFileName = settingsFileName.Replace(current.Extension, kWorldSettingsFileExtension);
               if (mWorldSettings == null)
               {
                  mWorldSettings = new WorldSettings();
               }
               // The active layer id is recorded only when no entry exists yet, so a layer already
               // stored in the settings is kept as it is.
               if (!this.mWorldSettings.ContainsKey(kActiveLayerKey))
               {
                  // The using block disposes the object manager returned by the world once its id
                  // has been read; a null manager leaves the key unset.
                  using (ObjectManager manager = this.mWorld.GetActiveObjectManager())
                  {
                     if (manager != null)
                     {
                        this.mWorldSettings[kActiveLayerKey] = manager.Id.ToString();
                     }
                  }
               }
               Setting[] settings = this.mWorldSettings.Settings;
               // Nothing is written when the settings collection is null or empty, so no empty
               // settings file is created.
               if ((settings != null) && (settings.Length > 0))
               {
                  WorldSettingsHelper.SaveSettings(settingsFileName, this.mWorldSettings);
               }
            }
         }
         catch (Exception exception)
         {
            // Any failure is logged as a warning and swallowed, so the caller never sees an
            // exception from saving settings.
            Log.gWarn(kLogCategory, exception.Message);
         }
      }

      /// <summary>
      /// Decides whether a save may go ahead at saveFilePath. A missing file returns true. An
      /// existing file under a revision-control client spec shows a notice and returns false once
      /// it is dismissed with OK. Otherwise the user is asked whether to delete the existing file
      /// when bPromptOverwrite is set. Yes deletes it and returns true; No, or no prompt at all,
      /// returns false.
      /// </summary>
      private bool CanSaveWorldFile(string saveFilePath, bool bPromptOverwrite)
      {
         if (File.Exists(saveFilePath))
         {
            if (this.mRCS.IsRCSAvailable && this.mRCS.IsFileUnderAnyClientSpec(saveFilePath))
            {
               if (MessageBox.Show(string.Format(Strings.kError_SaveAsUnderRCS, saveFilePath)) == DialogResult.OK)
               {
                  return false;
               }
            }
            // When bPromptOverwrite is false, an existing file that is not refused above still
            // ends with false at the bottom of this block.
            if (bPromptOverwrite && (MessageBox.Show(Localization.Strings.kQuery_DeleteExistingFile, Localization.Strings.kDeleteFilesCaption, MessageBoxButtons.YesNo) == DialogResult.Yes))
            {
               try
               {
                  string directoryName = Path.GetDirectoryName(saveFilePath);
                  string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(saveFilePath);
                  // The companion folder shares the file's name without extension in the same
                  // directory. For C:\Worlds\Town.world this is C:\Worlds\Town, which is removed
                  // together with the file.
                  directoryName = Path.Combine(directoryName, fileNameWithoutExtension);
                  File.Delete(saveFilePath);
                  if (Directory.Exists(directoryName))
                  {
                     // The true argument deletes the folder recursively, with all files and
                     // subfolders in it.
                     Directory.Delete(directoryName, true);
                  }
                  return true;
               }
               catch (Exception exception)
               {
                  // If the file or folder cannot be deleted, the error is logged at debug level
                  // and the save is refused.
                  Log.gDebug(kLogCategory, exception.Message);
                  return false;
               }
            }
            return false;
         }
         return true;
      }

      /// <summary>
      /// Passes the press to the active tool; with no tool set, the click is ignored.
      /// </summary>
      private void mRenderPanel_MouseDown(object sender, MouseEventArgs e)
      {
         if (this.mCurrentTool != null)
         {
            this.mCurrentTool.MouseDown(sender, e);
         }
      }
      /// <summary>
      /// Highlights the current selection in the world layers tree. A selected lot takes priority
      /// over a selected object, and nothing happens if neither exists or the control is missing.
      /// </summary>
      private void OnFindInWorldLayersPanel(object sender, EventArgs e)
      {
         if (this.mWorldLayersControl != null)
         {
            if (this.mSelectedLot != null)
            {
               this.mWorldLayersControl.SelectNode(this.mSelectedLot.Id);
            }
            else if (this.mSelectedObject != null)
            {
               this.mWorldLayersControl.SelectNode(this.mSelectedObject.ObjectId);
            }
         }
      }

      /// <summary>
      /// Locks each selected road object through the world; an empty selection does nothing.
      /// </summary>
      private void OnLockRoadObject(object sender, EventArgs e)
      {
         foreach (RoadObject roadObject in this.mSelectedRoadObjects)
         {
            mWorld.LockRoadObject(roadObject, true);
         }
      }
	
      /// <summary>
      /// Mirror of OnLockRoadObject, passing false to unlock each selected road object.
      /// </summary>
      private void OnUnLockRoadObject(object sender, EventArgs e)
      {
         foreach (RoadObject roadObject in this.mSelectedRoadObjects)
         {
            mWorld.LockRoadObject(roadObject, false);
         }
      }

      private void mRenderPanel_MouseUp(object sender, MouseEventArgs e)
      {
         if (this.mCurrentTool != null)
         {
            bool bRemoveTool = false;
            // The tool reports through the ref flag whether its operation is finished; the tool is
            // removed only after its MouseUp has returned.
            this.mCurrentTool.MouseUp(sender, e, ref bRemoveTool);
            if (bRemoveTool)
            {
               this.RemoveCurrentTool();
            }
         }
      }

      /// <summary>
      /// Forwards mouse moves to the active tool, which is where tools apply edits that may need
      /// revision-control access.
      /// </summary>
      private void mRenderPanel_MouseMove(object sender, MouseEventArgs e)
      {
         if (this.mCurrentTool != null)
         {
            try
            {
               this.mCurrentTool.MouseMove(sender, e);
            }
            catch (RCSException exception)
            {
               // On a revision-control error the tool is dropped before the exception is thrown
               // again, so later mouse moves no longer reach a tool that could not edit.
               this.RemoveCurrentTool();
               throw exception;
            }
         }
      }

      protected override void WndProc(ref Message msg)
      {
         // Only the two message ids tested below are redirected; every other message goes straight
         // to the base form handling.
         int msgId = msg.Msg;

         bool bDidWndProc = false;

         // Forward Windows messages to the world's Direct3d canvas.
         if (mWorld != null && (msgId == 6 || msgId == 28 ))
         {
            // Get the HWND of the world's Direct3d canvas.
            IntPtr hwnd = WorldWrap_GetCanvasHWND(); 

            // Forward Windows messages to world canvas.
            // Pass the messages to the canvas now before the window loses focus.
            bDidWndProc = SendMessage(hwnd, (uint)msg.Msg, msg.WParam, msg.LParam);
         }

         // Base processing runs when the message was not forwarded, or when SendMessage returned
         // false for it.
         if (!bDidWndProc)
         {
            base.WndProc(ref msg);
         }
      }


      /// <summary>
      /// Space opens context menus at the cursor; any other key goes to the active tool first. If a
      /// lot or object and also road objects are selected, both menus are shown one after the
      /// other.
      /// </summary>
      private void mRenderPanel_KeyDown(object sender, KeyEventArgs e)
      {
         if (e.KeyCode == Keys.Space)
         {
            if ((this.mSelectedLot != null) || (this.mSelectedObject != null))
            {
               Point pos = Cursor.Position;
               pos = this.mRenderPanel.PointToClient(pos);
               // The menu only appears when the cursor, converted to panel client coordinates,
               // lies inside the panel's bounds.
               if (this.mRenderPanel.Bounds.Contains(pos))
               {
                  ContextMenu menu = new ContextMenu
                  {
                     MenuItems = {
                     new MenuItem(Strings.kRenderPanelContextMenu_FindInWorldLayersPanel, new EventHandler(this.OnFindInWorldLayersPanel))
                  }
                  };
                  menu.Show(this.mRenderPanel, pos);
               }
            }

            // Show this menu only if one or more road objects are selected
            if (this.mSelectedRoadObjects.Count > 0)
            {
               Point mousePosition = System.Windows.Forms.Cursor.Position;
               mousePosition = this.mRenderPanel.PointToClient(mousePosition);
               if (this.mRenderPanel.Bounds.Contains(mousePosition))
               {
                  ContextMenu menu = new ContextMenu
                  {
                     MenuItems = { 
                     new MenuItem( Strings.kMenu_LockRoadObject, new EventHandler(this.OnLockRoadObject)),
                     new MenuItem( Strings.kMenu_UnlockRoadObject, new EventHandler(this.OnUnLockRoadObject))
                  }
                  };
                  menu.Show(this.mRenderPanel, mousePosition);
               }
            }
         }
         else if (this.mCurrentTool != null)
         {
            // The tool gets the key first. Escape removes the tool only when the tool did not mark
            // the key as handled, which lets a tool use Escape for its own cancel step.
            e.Handled = this.mCurrentTool.KeyDown(sender, e);
            if (!e.Handled)
            {
               switch (e.KeyCode)
               {
                  case Keys.Escape:
                     this.RemoveCurrentTool();
                     e.Handled = true;
                     break;
               }
            }
         }
      }

      /// <summary>
      /// Moves the camera to frame the current selection, with a selected lot taking priority over
      /// a selected object. For a lot, the target is its center and the distance is its bounding
      /// sphere radius, falling back to 1.0 when that radius is NaN. For an object, the sphere
      /// around its bounding box gives both values, and the sphere center is offset by the object's
      /// position. For example, an object at (10,0,5) with sphere center (0,1,0) targets (10,1,5).
      /// If the object has no bounding box, the camera is not moved.
      /// </summary>
      internal void FocusOnSelectedObject()
      {
         bool bFocusOnObject = false;
         Vector3 cameraPos = new Vector3();
         float cameraDist = 1.0f;

         if (this.mSelectedLot != null)
         {
            this.mSelectedLot.GetCenterPos(ref cameraPos);
            float lotRadius = this.mSelectedLot.GetBoundingShereRadius();
            if (!float.IsNaN(lotRadius))
            {
               cameraDist = lotRadius;
            }
            bFocusOnObject = true;
         }
         else if ((this.mSelectedObject != null))
         {
            BoundingBox box;
            if (this.mSelectedObject.GetBoundingBox(out box))
            {
               Vector3 sphereCenter = new Vector3();
               box.ComputeSphere(ref sphereCenter, ref cameraDist);

               cameraPos = this.mSelectedObject.Position + sphereCenter;

               bFocusOnObject = true;
            }
         }

         if (bFocusOnObject)
         {
            mWorld.RequestCameraMove(ref cameraPos, cameraDist);
         }
      }

      private void RefreshUndoRedoButtons()
      {
         // The button states are read from the shared UndoManager instance, so they must be
         // refreshed after any change to its stacks.
         this.mUndoButton.Enabled = UndoManager.Instance.CanUndo;
         this.mRedoButton.Enabled = UndoManager.Instance.CanRedo;
      }

      // Subclasses should call this method instead of "UndoManager.Instance.Submit",
      // because this method will also refresh the undo and redo buttons automatically.
      public bool SubmitUndoCommand(Command cmd)
      {
         // Shows a wait cursor while the command runs through UndoManager.Submit, then restores
         // the previous cursor. The undo and redo buttons are refreshed after the submit. The
         // result of Submit is returned unchanged.
         Cursor oldCursor = this.Cursor;
         Cursor.Current = this.Cursor = Cursors.WaitCursor;
         bool bResult = UndoManager.Instance.Submit(cmd);
         this.Cursor = oldCursor;
         this.RefreshUndoRedoButtons();
         return bResult;
      }

      // Subclasses should this method instead of "UndoManager.Instance.ClearUndoStack",
      // because this method will also refresh the undo and redo buttons automatically.
      private void ClearUndoStack()
      {
         // Empties the shared undo stack and refreshes the buttons, so neither stays enabled for
         // commands that are gone.
         UndoManager.Instance.ClearUndoStack();
         this.RefreshUndoRedoButtons();
      }

      /// <summary>
      /// Undoes the last command under a wait cursor. The property browser is refreshed as well as
      /// the buttons, since the undone edit may have changed values it shows. The cursor is
      /// restored only after both refreshes.
      /// </summary>
      public void CallUndo()
      {
         Cursor oldCursor = this.Cursor;
         Cursor.Current = this.Cursor = Cursors.WaitCursor;
         UndoManager.Instance.Undo();
         this.RefreshUndoRedoButtons();
         this.RefreshPropertyBrowser();
         this.Cursor = oldCursor;
      }

      /// <summary>
      /// Same steps as CallUndo but redoes the last undone command.
      /// </summary>
      public void CallRedo()
      {
         Cursor oldCursor = this.Cursor;
         Cursor.Current = this.Cursor = Cursors.WaitCursor;
         UndoManager.Instance.Redo();
         this.RefreshUndoRedoButtons();
         this.RefreshPropertyBrowser();
         this.Cursor = oldCursor;
      }

      /// <summary>
      /// Enables or disables the move and rotate buttons together.
      /// </summary>
      public void EnableMoveRotateButtons(bool bEnable)
      {
         this.mMoveButton.Enabled = bEnable;
         this.mRotateButton.Enabled = bEnable;
      }


      #region Event Handlers
      /// <summary>
      /// Form-level shortcuts. Escape lets the active tool handle the key before removing the tool.
      /// Ctrl+Z undoes, Ctrl+Y redoes and Ctrl+F frames the selection. The modifier test is an
      /// equality, so a combination such as Ctrl+Shift+Z does nothing here.
      /// </summary>
      private void mMainForm_KeyDown(object sender, KeyEventArgs e)
      {
         switch (e.KeyCode)
         {
            case Keys.Escape:
               if (this.mCurrentTool != null)
               {
                  e.Handled = this.mCurrentTool.KeyDown(sender, e);
                  if (!e.Handled)
                  {
                     // Didn't handle key escape so remove the current tool.
                     this.RemoveCurrentTool();

                     // If the road tool is removed, stop showing the road tool form
                     if (this.mRoadToolForm != null)
                     {
                        // The road tool form is hidden whenever it exists, whichever tool was
                        // removed.
                        this.HideRoadToolForm();
                     }
                  }
               }
               break;
            case Keys.Z:
               if ((Control.ModifierKeys == Keys.Control))
               {
                  this.CallUndo();
                  e.Handled = true;
               }
               break;
            case Keys.Y:
               if ((Control.ModifierKeys == Keys.Control))
               {
                  this.CallRedo();
                  e.Handled = true;
               }
               break;
            case Keys.F:
               if ((Control.ModifierKeys == Keys.Control))
               {
                  this.FocusOnSelectedObject();
                  e.Handled = true;
               }
               break;
         }
      }

      private void mMenu_File_Exit_Click(object sender, EventArgs e)
      {
         // Exit only clears mbRunning and does not close the form here.
         this.mbRunning = false;
      }

      private void mMenu_Tools_Object_Click(object sender, EventArgs e)
      {
         // Each of these buttons only picks a tool id; SetCurrentTool creates and installs the
         // matching tool.
         SetCurrentTool(WorldBuilderTool.eToolID.kToolObject);
      }
      private void mNewPondButton_Click(object sender, EventArgs e)
      {
         SetCurrentTool(WorldBuilderTool.eToolID.kToolPond);
      }
      private void mNewLotButton_Click(object sender, EventArgs e)
      {
         SetCurrentTool(WorldBuilderTool.eToolID.kToolPlaceNewLot);
      }
      private void mFlattenLotButton_Click(object sender, EventArgs e)
      {
         SetCurrentTool(WorldBuilderTool.eToolID.kToolLotLevelRect);
      }
      private void mChangeSeaLevelButton_Click(object sender, EventArgs e)
      {
         SetCurrentTool(WorldBuilderTool.eToolID.kToolChangeSeaLevel);
      }

      // Set all Tool Bar terrain menu items enabled or disabled.
      private void UpdateToolBar(ToolStrip toolBar, bool enabled)
      {
         // Applies one enabled state to every item on the tool strip.
         foreach (ToolStripItem item in toolBar.Items)
         {
            // The cast makes the assignment go through CAWBaseButtonControl's type, so if that
            // class declares its own Enabled, its version runs instead of the base ToolStripItem
            // one.
            if (item is CAWBaseButtonControl)
               ((CAWBaseButtonControl)item).Enabled = enabled;
            else
               item.Enabled = enabled;
         }
      }

      // Update View, Edit and Tools menus.
      private void UpdateMenus()
      {
         // The menus are enabled only while a world is loaded; EnableUI gets that flag at the end
         // whether or not a world exists.
         bool enabled = (mWorld != null);

         if (mWorld != null)
         {
            mFogToolStripMenuItem.Checked = mWorld.IsFogEnabled();
         }

         if (mWorld != null)
         {
            WorldTerrain terrain = mWorld.GetTerrain();
            if (terrain != null)
            {
               // Applies the menu item's current check state for chunk boundaries to the world, as
               // long as the world has terrain.
               mWorld.ShowChunkBoundaries(mShowChunkBoundariesMenuItem.Checked);
            }
         }

         EnableUI(enabled);
      }

      // Update View toggle menu checkboxes.
      private void UpdateToggleMenus()
      {
         // Copies the scene manager's current render flags into the View menu check marks. This is
         // the opposite direction to the click handlers below, which push menu state into the
         // scene manager.
         if (mSceneManager != null)
         {
            mBoundingBoxesMenuItem.Checked = mSceneManager.GetBoundingBoxesEnabled();
            mCustomBoundingBoxesMenuItem.Checked = mSceneManager.GetCustomBoundingBoxesEnabled();
            mBackfaceCullMenuItem.Checked = mSceneManager.GetBackfaceCullingEnabled();
            mWireframeMenuItem.Checked = mSceneManager.GetWireframeEnabled();
            mCullMenuItem.Checked = mSceneManager.GetCullingEnabled();
            mShadowsMenuItem.Checked = mSceneManager.GetShadowsEnabled();
         }
      }

      private void mMenu_ShowBoundingBoxes_Click(object sender, EventArgs e)
      {
         // The item's Checked value is used as the new state, so the check mark and the scene
         // manager agree after the click. Clicks from non-menu senders, or clicks made before the
         // scene manager exists, are ignored.
         ToolStripMenuItem checkableMenu = sender as ToolStripMenuItem;
         if ((mSceneManager != null) && (checkableMenu != null))
         {
            mSceneManager.SetBoundingBoxesEnabled(checkableMenu.Checked);
         }
      }

      private void mMenu_ShowCustomBoundingBoxes_Click(object sender, EventArgs e)
      {
         ToolStripMenuItem checkableMenu = sender as ToolStripMenuItem;
         if ((mSceneManager != null) && (checkableMenu != null))
         {
            mSceneManager.SetCustomBoundingBoxesEnabled(checkableMenu.Checked);
         }
      }

      private void mMenu_View_BackfaceCull_Click(object sender, EventArgs e)
      {
         ToolStripMenuItem checkableMenu = sender as ToolStripMenuItem;
         if ((mSceneManager != null) && (checkableMenu != null))
         {
            mSceneManager.SetBackfaceCullingEnabled(checkableMenu.Checked);
         }
      }

      // Toggle wireframe mode.
      private void mMenu_View_WireframeMode_Click(object sender, EventArgs e)
      {
         ToolStripMenuItem checkableMenu = sender as ToolStripMenuItem;
         if ((mSceneManager != null) && (checkableMenu != null))
         {
            mSceneManager.SetWireframeEnabled(checkableMenu.Checked);
         }
      }

      /// <summary>
      /// Chunk boundaries belong to the world rather than the scene manager, so this handler checks
      /// mWorld instead.
      /// </summary>
      private void mMenu_View_ShowChunkBoundaries_Click(object sender, EventArgs e)
      {
         ToolStripMenuItem checkableMenu = sender as ToolStripMenuItem;
         if ((mWorld != null) && (checkableMenu != null))
         {
            mWorld.ShowChunkBoundaries(checkableMenu.Checked);
         }
      }

      // Toggle culling mode.
      private void mMenu_View_Cull_Click(object sender, EventArgs e)
      {
         ToolStripMenuItem checkableMenu = sender as ToolStripMenuItem;
         if ((mSceneManager != null) && (checkableMenu != null))
         {
            mSceneManager.SetCullingEnabled(checkableMenu.Checked);
         }
      }

      private void mShadowsMenuItem_Click(object sender, EventArgs e)
      {
         ToolStripMenuItem checkableMenu = sender as ToolStripMenuItem;
         if ((mSceneManager != null) && (checkableMenu != null))
         {
            mSceneManager.SetShadowsEnabled(checkableMenu.Checked);
         }
      }

      /// <summary>
      /// Fog is also set on the world; UpdateMenus reads it back from the world into this item's
      /// check mark.
      /// </summary>
      private void fogToolStripMenuItem_Click(object sender, EventArgs e)
      {
         ToolStripMenuItem checkableMenu = sender as ToolStripMenuItem;
         if ((mWorld != null) && (checkableMenu != null))
         {
            mWorld.EnableFog(checkableMenu.Checked);
         }
      }

      // Cause weather to change by creating a new Cloud Scenario
      private void mMenu_View_TriggerCloudChange_Click(object sender, EventArgs e)
      {
         // Calls TriggerCloudChange on the world directly.
         mWorld.TriggerCloudChange();
      }

      /// <summary>
      /// Sets the main camera's field of view and its near and far clip distances, 0.1 and 5500,
      /// which bound the depth range drawn. It also sets the fly control style. Requires
      /// mSceneManager to be set.
      /// </summary>
      private void InitMainCamera()
      {
         mSceneManager.MainCamera.FOV = 70.0f;
         mSceneManager.MainCamera.NearClip = 0.1f;
         mSceneManager.MainCamera.FarClip = 5500.0f;
         mSceneManager.MainCamera.ControlStyle = Sims3.CSHost.Camera.CameraControllerType.Fly;
      }

      /// <summary>
      /// Installs the new-road tool and then sets its spline mode. If the installed tool is not a
      /// NewRoadTool, the mode is ignored.
      /// </summary>
      public void StartNewRoadTool(NewRoadTool.Mode mode)
      {
         this.SetCurrentTool(WorldBuilderTool.eToolID.kToolNewRoad);

         // Can itterate on this concept if adding more road tool menu options
         NewRoadTool road_tool = this.mCurrentTool as NewRoadTool;
         if (road_tool != null)
         {
            // Done instead of adding an argument to the constructor in order
            //   to keep the general nature of the NewItem concept.
            road_tool.SplineMode = mode;
         }

      }
      /// <summary>
      /// Same pattern for the intersection tool, whose mode property is RoadMode.
      /// </summary>
      public void StartNewIntersectionTool(NewRoadTool.Mode mode)
      {
         this.SetCurrentTool(WorldBuilderTool.eToolID.kToolNewIntersection);

         // Can itterate on this concept if adding more road tool menu options
         NewIntersectionTool road_intersection_tool = this.mCurrentTool as NewIntersectionTool;
         if (road_intersection_tool != null)
         {
            // Done instead of adding an argument to the constructor in order
            //   to keep the general nature of the NewItem concept.
            road_intersection_tool.RoadMode = mode;
         }

      }

      private void mMenu_View_time_Click(object sender, EventArgs e)
      {
         // The docking content is looked up by its localized name; when it is found, it is shown
         // and the time-of-day form rebuilds its controls.
         Content c = mDockMgr.Contents[Localization.Strings.kTimeOfDayContentName];
         if (c != null)
         {
            mDockMgr.ShowContent(c);
            mTimeOfDayForm.InitUI();
         }
      }

      private void mUndoButton_Click(object sender, System.EventArgs e)
      {
         this.CallUndo();
      }

      private void mRedoButton_Click(object sender, System.EventArgs e)
      {
         this.CallRedo();
      }

      private void Toolbar_Click(object sender, ToolBarButtonClickEventArgs e)
      {
         // Each toolbar button's Tag holds a menu item, and PerformClick runs that item's handler,
         // so the button and the menu share one code path.
         MenuItem menuItem = (MenuItem)e.Button.Tag;
         menuItem.PerformClick();
      }
      #endregion

      #region Drag and Drop
      /// <summary>
      /// Allows a copy drop only when a world is loaded, the data is a road or sticker atlas entry,
      /// the allowed effect is exactly Copy, and the cursor is over terrain. Any other case shows
      /// no drop.
      /// </summary>
      private void mRenderPanel_DragOver(object sender, DragEventArgs e)
      {
         // Drag coordinates arrive in screen space and are converted to panel client coordinates
         // before picking.
         Point mousePosition = mRenderPanel.PointToClient(new Point(e.X, e.Y));

         if (mWorld != null &&
             (e.Data.GetDataPresent(typeof(RoadAtlasEntry)) ||
              e.Data.GetDataPresent(typeof(StickerAtlasEntry))) &&
             e.AllowedEffect == DragDropEffects.Copy)
         {
            RayCastHit hit = new RayCastHit();
            // Picks only against the terrain collision layer, so other objects under the cursor do
            // not decide the result.
            if (World.Pick(mousePosition.X, mousePosition.Y, CollisionLayer.Terrain, ref hit))
            {
               e.Effect = DragDropEffects.Copy;
            }
            else
            {
               e.Effect = DragDropEffects.None;
            }
         }
         else
         {
            e.Effect = DragDropEffects.None;
         }
      }

      // This is where the mouse button is let up after a drag and drop
      private void mRenderPanel_DragDrop(object sender, DragEventArgs e)
      {
         // Without a world there is nothing to pick or edit, so the drop is rejected at once.
         if (mWorld == null)
         {
            e.Effect = DragDropEffects.None;
            return;
         }

         Point mousePosition = mRenderPanel.PointToClient(new Point(e.X, e.Y));

         // Will take any road object, e.g. Road, Square, Corner, or Intersection
         // This gets the actual objects that is being picked
         bool                hitGround;
         RoadObject          hitObj;
         Vector3             hitPos;
         int                 hitData;
         // One pick serves both atlas branches. It reports whether the ground was hit, which road
         // object was hit if any, and the world position.
         mWorld.GetTerrain().PickRoadObject(mousePosition.X, mousePosition.Y,
            out hitGround, out hitObj, out hitPos, out hitData);

         // Sticker data is tested first, so data carrying both kinds is handled as a sticker.
         if(  e.Data.GetDataPresent(typeof(StickerAtlasEntry)) &&
              e.AllowedEffect == DragDropEffects.Copy)
         {
            StickerAtlasEntry stickerAtlasEntry =
               (StickerAtlasEntry)e.Data.GetData(typeof(StickerAtlasEntry));
            if( this.DropStickerAtlasEntry( stickerAtlasEntry,
                                             hitGround,
                                             hitObj,
                                             hitPos) == true )
            {
               e.Effect = DragDropEffects.Copy;
            }
            else
            {
               e.Effect = DragDropEffects.None;
            }
         }
         else if(  e.Data.GetDataPresent(typeof(RoadAtlasEntry)) &&
                    e.AllowedEffect == DragDropEffects.Copy)
         {
            RoadAtlasEntry roadAtlasEntry =
               (RoadAtlasEntry)e.Data.GetData(typeof(RoadAtlasEntry));
            if( this.DropRoadAtlasEntry(  roadAtlasEntry,
                                             hitGround,
                                             hitObj,
                                             hitPos,
                                             e ) == true)
            {
               e.Effect = DragDropEffects.Copy;
            }
            else
            {
               e.Effect = DragDropEffects.None;
            }
         }
         // Tree-node drops are handled separately from the atlas branches and only when the sender
         // is the MetadataView tree control.
         if ((sender as TreeControl) == this.MetadataView &&
             e.Data.GetDataPresent(typeof(Node)))
         {
            Node node = e.Data.GetData(typeof(Node)) as Node;
            if (node != null)
            {
               if (IsUserWorldBuilder)
               {
                  // For world-builder users the node Tag is a resource key, placed as a single
                  // asset instance through the object tool.
                  ResourceKey key = (ResourceKey)node.Tag;

                  // The object placement tool is installed before the instance is added; the type
                  // check guards against another tool being current.
                  SetCurrentTool(WorldBuilderTool.eToolID.kToolObject);

                  if ((this.mCurrentTool != null) && (this.mCurrentTool is PlaceNewObjectTool))
                  {
                     (this.mCurrentTool as PlaceNewObjectTool).AddNewAssetInstance(key, node.Text);
                  }
               }
               else
               {
                  // For other users the Tag is a database item key. A key that appears in
                  // mDbPrototypes expands to its stored list; otherwise the list holds just that
                  // key.
                  ItemKey key = (ItemKey)node.Tag;
                  List<ItemKey> itemList = new List<ItemKey>();

                  if (mDbPrototypes.ContainsKey(key))
                  {
                     itemList = mDbPrototypes[key];
                  }
                  else
                  {
                     itemList.Add(key);
                  }

                  SetCurrentTool(WorldBuilderTool.eToolID.kToolObject);

                  if ((this.mCurrentTool != null) && (this.mCurrentTool is PlaceNewObjectTool))
                  {
                     (this.mCurrentTool as PlaceNewObjectTool).AddNewDatabaseInstance(itemList);
                  }
               }
            }
         }
      }
      /// <summary>
      /// Drops a sticker only when the pick hit the ground; otherwise it returns false. The sticker
      /// goes at the hit point's x and z, so a hit at (12,3,40) uses (12,40), with the fixed 0.0f
      /// argument and the entry's index. The command goes through SubmitUndoCommand so it can be
      /// undone. A null NewSticker after the submit means nothing was created.
      /// </summary>
      private bool DropStickerAtlasEntry( StickerAtlasEntry stickerAtlasEntry,
                                          bool hitGround,
                                          RoadObject hitObj,
                                          Vector3 hitPos)
      {
         // nothing to do with sticker, return false
         if (hitGround == false)
         {
            return false;
         }

         // Drop the sticker at the hit position
         CmdCreateSticker command = new CmdCreateSticker( false,
                                                          mWorld.GetTerrain(),
                                                          new Vector2(hitPos.x, hitPos.z),
                                                          0.0f,
                                                          stickerAtlasEntry.IndexNumber );

         this.SubmitUndoCommand( command );

         if( command.NewSticker == null )
         {
            // no sticker object was created
            return false;
         }

         // The new sticker joins the road-object selection.
         this.SelectRoadObject( command.NewSticker );

         return true;

      }
      /// <summary>
      /// Applies a road atlas entry at the drop point and requires a ground hit. Empty ground gets
      /// a new square intersection, which is then selected. An intersection has all its texture
      /// entries set to the index. A road spline gets either all entries or one entry at the mouse
      /// position, depending on Shift. A hit on any other road object type changes nothing but
      /// still returns true.
      /// </summary>
      private bool DropRoadAtlasEntry( RoadAtlasEntry roadAtlasEntry,
                                       bool hitGround,
                                       RoadObject hitObj,
                                       Vector3 hitPos,
                                       DragEventArgs eventArgs )
      {
            // nothing to do with road textures, return false
            if( hitGround == false )
            {
               return false;
            }

            uint index = roadAtlasEntry.IndexNumber;

            if( hitObj == null )
            {
               // Create a square intersection and set the specified road atlas entry for it
               CmdCreateRoadIntersection command = new CmdCreateRoadIntersection(false, mWorld.GetTerrain(),
                  new Vector2(hitPos.x, hitPos.z), 0.0f, false, false);

               this.SubmitUndoCommand( command );

               if( command.NewRoadIntersection == null )
               {
                  // no square was created
                  return false;
               }

               this.SelectRoadObject( command.NewRoadIntersection );
            }
            else
            {
               if ( hitObj is RoadIntersection )
               {
                  // set the road square's atlas entry
                  this.SubmitUndoCommand( new CmdSetAllTextureAtlasEntries( false, hitObj, index ) );
               }
               else if ( hitObj is RoadSpline )
               {
                  // With Shift held, the whole spline is retextured and the index also becomes the
                  // terrain's default. A footpath sets the default sidewalk entry, and any other
                  // spline sets the default street entry.
                  if( DragEventKeyState.IsShift( eventArgs ) == true )
                  {
                     // change all the road spline's texture atlas entries
                     this.SubmitUndoCommand(new CmdSetAllTextureAtlasEntries( false, hitObj, index ) );

                     // make this the terrain's default sidewalk or street atlas entry
                     if( ((RoadSpline)hitObj).IsFootpath == true )
                     {
                        mWorld.GetTerrain().DefaultSidewalkAtlasEntry = index;
                     }
                     else
                     {
                        mWorld.GetTerrain().DefaultStreetAtlasEntry = index;
                     }

                  }
                  else
                  {
                     // Create a spline point at the mouse position and set the atlas entry
                     this.SubmitUndoCommand( new CmdSetRoadSplineTextureAtlasEntry( false,
                                                   (RoadSpline)hitObj,
                                                   new Vector2(hitPos.x, hitPos.z),
                                                   index ) );
                  }
               }
            }
            return true;
      }
      #endregion

      #region Road Tool Interface

      /// <summary>
      /// Selection state lives on the object itself. mSelectedRoadObjects must hold exactly the
      /// objects whose Selected flag is set, and the methods below keep the two in step.
      /// </summary>
      public bool IsSelected(RoadObject obj)
      {
         return obj.Selected;
      }

      public void SelectRoadObject(RoadObject obj)
      {
         // Checking the flag first means selecting an object twice adds no duplicate to the list.
         if (!obj.Selected)
         {
            this.mSelectedRoadObjects.Add(obj);
            obj.Selected = true;
         }
      }

      public void DeselectRoadObject(RoadObject obj)
      {
         // An object that is not flagged as selected is left alone, so deselecting twice is
         // harmless.
         if (obj.Selected)
         {
            this.mSelectedRoadObjects.Remove(obj);
            obj.Selected = false;
         }
      }

      public void ToggleRoadObjectSelection(RoadObject obj)
      {
         // Toggling decides from list membership rather than the flag; both agree while the
         // invariant holds.
         if (this.mSelectedRoadObjects.Contains(obj))
         {
            this.mSelectedRoadObjects.Remove(obj);
            obj.Selected = false;
         }
         else
         {
            this.mSelectedRoadObjects.Add(obj);
            obj.Selected = true;
         }
      }

      public void DeselectAllRoadObjects()
      {
         // Each flag is cleared before the list is emptied; clearing the list alone would leave
         // objects still marked as selected.
         foreach (RoadObject obj in this.mSelectedRoadObjects)
         {
            obj.Selected = false;
         }
         this.mSelectedRoadObjects.Clear();
      }

      public void DeleteAllSelectedRoadObjects()
      {
         // The count is tested first, so TryEdit is not attempted when nothing is selected. When
         // TryEdit fails, nothing is deleted and the selection stays.
         if (this.mSelectedRoadObjects.Count > 0
             && this.mWorld.TryEdit())
         {
            this.SubmitUndoCommand(new CmdDeleteRoadObjects(false, this.SelectedRoadObjects));
            // The deleted objects are removed from the selection after the delete command is
            // submitted.
            this.DeselectAllRoadObjects();
         }
      }

      // WorldBuilder uses only one selected road object at a time,
      //   therefore this allows no more than one to be in the array.
      public RoadSquare GetSingleSelectedRoadSquare()
      {
         // Returns null unless exactly one road object is selected and it is a RoadSquare; two
         // selected squares also give null.
         if (this.mSelectedRoadObjects.Count == 1 &&
             this.mSelectedRoadObjects[0] is RoadSquare)
         {
            return (RoadSquare)this.mSelectedRoadObjects[0];
         }

         return null;
      }

      // WorldBuilder uses only one selected road object at a time,
      //   therefore this allows no more than one to be in the array.
      public RoadIntersection GetSingleSelectedRoadItersection()
      {
         // Same rule as above for a single selected RoadIntersection.
         if (this.mSelectedRoadObjects.Count == 1 &&
             this.mSelectedRoadObjects[0] is RoadIntersection)
         {
            return (RoadIntersection)this.mSelectedRoadObjects[0];
         }

         return null;
      }
      #endregion

      #region Snap System
      public void SnapToCenterPosition(ref Vector3 pos)
      {
         // Snaps pos in place to the center position the world gives, only while grid snapping is
         // active and a world exists; otherwise pos is unchanged.
         if (this.mbSnapToGridToolActive && mWorld != null)
         {
            this.mWorld.GetSnapToCenterPosition(pos, ref pos);
         }
      }

      // Only use when a lot is selected
      public bool SnapToClosestLot(Lot lot, ref Vector3 pos)
      {
         // Snaps pos in place toward the given lot, using the snap threshold and lot search radius
         // from the snap settings form. The returned flag comes from the world. This method does
         // not check whether snapping is active or whether a world exists.
         return this.mWorld.GetSnapToLotPosition(lot, ref pos, this.mSnapToLotSettingsForm.SnapThreshold, this.mSnapToLotSettingsForm.LotSearchRadius);
      }

      // Only use when no lots are selected
      public bool SnapToGridPosition(ref Vector3 pos)
      {
         // The return value tells the caller whether pos was replaced by the grid position, so it
         // can fall back to the unsnapped value.
         if (this.mbSnapToGridToolActive && this.mWorld != null)
         {
            this.mWorld.GetSnapToGridPosition(pos, ref pos);
            return true;
         }
         return false;
      }

      // Only use when no lots are selected
      public bool SnapEulerRotationY(ref float rotY)
      {
         if (this.mbSnapToGridToolActive && this.mWorld != null)
         {
            // The rotation is not snapped relative to its old value; it is replaced by the negated
            // grid angle passed through Geometry.Radians.
            rotY = Geometry.Radians(-mWorld.GetGridRotationAngle());
            return true;
         }
         return false;
      }
      #endregion

      #region "Height Map Import/Export"
      /// <summary>
      /// Exports the terrain heights to a PNG chosen by the user. The dialog starts in the
      /// configured height-map folder when one is set, and in the world files path otherwise. A
      /// failed save shows an error box.
      /// </summary>
      private void mExportHeightMapButton_Click(object sender, EventArgs e)
      {
         // Query user for filename and path to save height field
         SaveFileDialog dlg = new SaveFileDialog();
         string sPath = this.GetWorldFilesPath();
         if (mConfigData != null && !string.IsNullOrEmpty(mConfigData.HeightMapsDataPath))
            sPath = mConfigData.HeightMapsDataPath;
         dlg.InitialDirectory = sPath;
         dlg.Filter = Strings.kHeightMapFilter_PNG + " (*.png)|*.png";
         dlg.FilterIndex = 1;
         // The "*.png" file name starts the dialog with a pattern rather than a real name, and is
         // replaced by whatever the user picks.
         dlg.FileName = "*.png";
         if (dlg.ShowDialog() == DialogResult.OK)
         {
            // Save height image
            if (dlg.FileName.Length > 0)
            {
               string sFilePath = dlg.FileName;

               if (!mWorld.SaveHeightImage(sFilePath))
               {
                  MessageBox.Show(Strings.kMainForm_FailedToSaveHeightMap, Strings.kMainForm_Error,
                     MessageBoxButtons.OK, MessageBoxIcon.Error);
               }
            }
         }
         // Release resources used by dialog
         dlg.Dispose();
      }

      private void mImportHeightMapButton_Click(object sender, EventArgs e)
      {
         // The open dialog is created once and kept in a field, so it is reused on later imports.
         if (this.mChooseHtFieldDialog == null)
         {
            this.mChooseHtFieldDialog = new OpenFileDialog();
         }

         string sPath = this.GetWorldFilesPath();
         if (mConfigData != null && !string.IsNullOrEmpty(mConfigData.HeightMapsDataPath))
            sPath = mConfigData.HeightMapsDataPath;

         this.mChooseHtFieldDialog.InitialDirectory = sPath;
         this.mChooseHtFieldDialog.Filter = Strings.kHeightMapFilter_PNG + " (*.png)|*.png";
         this.mChooseHtFieldDialog.FilterIndex = 1;
         if (this.mChooseHtFieldDialog.ShowDialog() == DialogResult.OK)
         {
            // The terrain is fetched from mWorld without a null check on the world, so this
            // handler expects a loaded world.
            WorldTerrain terrain = this.mWorld.GetTerrain();
            string filename = this.mChooseHtFieldDialog.FileName;

            if (!string.IsNullOrEmpty(filename) && terrain != null)
            {
               Bitmap image = new Bitmap(filename);
               if (image != null)
               {
                  // Create an undo command block for this user edit operation.
                  HeightMapUpdateRect updateRect = new HeightMapUpdateRect();
                  // The update rectangle covers the whole image. A 1024 by 1024 PNG gives left 0,
                  // top 0, right 1024 and bottom 1024.
                  updateRect.mLeft = updateRect.mTop = 0;
                  updateRect.mRight = image.Width;
                  updateRect.mBottom = image.Height;
                  // The undo command is built before ImportHeightImage runs, so it is made against
                  // the terrain as it was before the import.
                  SculptingBrushCmd cmd = new SculptingBrushCmd(terrain, updateRect, true);
                  // The bitmap is only used for its size and is disposed before the import, so
                  // GDI+ no longer holds the file open while the world reads it.
                  image.Dispose();

                  // The command is submitted only if the import succeeded, so a failed import
                  // leaves no undo entry.
                  if (this.mWorld.ImportHeightImage(filename))
                  {
                     this.SubmitUndoCommand(cmd);
                  }
               }
            }
         }
      }
      #endregion

      private void mCloneLotButton_Click(object sender, EventArgs e)
      {
         // Installs the lot cloning tool through the same tool-id path as the other tool buttons.
         SetCurrentTool(WorldBuilderTool.eToolID.kToolCloneLot);
      }

      #region Treeview
      /// <summary>
      /// Sets the metadata tree's look and single-selection behaviour, and turns off inline label
      /// editing. It then hooks its select and double-click handlers. Each call adds the handlers
      /// again, so this should run once per tree control.
      /// </summary>
      private void InitMetadataTreeViewUI()
      {
         this.MetadataView.FocusNode = null;
         this.MetadataView.GroupDoubleClickExpand = ClickExpandAction.Toggle;
         this.MetadataView.HotBackColor = Color.Empty;
         this.MetadataView.HotForeColor = Color.Empty;
         this.MetadataView.Name = "mMetaDataView";
         this.MetadataView.SelectedNode = null;
         this.MetadataView.SelectedNoFocusBackColor = System.Drawing.SystemColors.Control;
         this.MetadataView.SelectMode = SelectMode.Single;
         this.MetadataView.AutoEdit = false;

         this.MetadataView.AfterSelect += new NodeEventHandler(mMetaDataView_AfterSelect);
         this.MetadataView.DoubleClick += new EventHandler(mMetaDataView_DoubleClick);
      }
      #endregion
   }
}
