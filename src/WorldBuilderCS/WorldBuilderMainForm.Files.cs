/*
 * Handles the main form's world lifecycle and tool switching. It opens, creates, saves and closes
 * worlds, and it has per-frame helpers that outline lots, selections and effect objects and draw
 * name labels in the scene. The open and recent-file paths first offer to save and submit, then
 * call LoadWorldFile. LoadWorldFile checks the path, tears down the current world with
 * ShutdownCurrentlyLoadedWorld, can sync through revision control, loads the world, exports
 * textures, reads a settings file next to the world file and reinitialises the layers control.
 * Load, new-world and save work is wrapped in EnableUI(false, true), with a finally block that
 * turns the UI back on. The shared state is mWorld, mWorldSettings, mClonedLots, mCurrentTool and
 * the mbPromptSaveWorld and mbPromptSubmitFiles flags; a "No" answer clears a flag so that prompt
 * stops repeating until a load or new world sets it again.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;

using System.Runtime.InteropServices;
using System.Drawing;

using RCS = Sims3.RevisionControl;
using Sims3.CSHost;
using Sims3.SimIFace;
using Sims3.Pipeline;
using WorldBuilderCS.WorldHost;

using WorldBuilderCS.Localization;

namespace WorldBuilderCS
{
   public partial class WorldBuilderMainForm : Form
   {
      #region Called from MetadataView

      /// <summary>
      /// Deletes the lot through the layers control. The lot selection is cleared only when that
      /// call reports success, so the form never keeps a deleted lot selected. Returns false when
      /// there is no layers control.
      /// </summary>
      internal bool DeleteLot(Lot lot)
      {
         if (mWorldLayersControl != null && mWorldLayersControl.DeleteLot(lot))
         {
            ClearCurrentLotSelection();
            return true;
         }
         return false;
      }

      internal List<Lot> GetAllLots()
      {
         List<Lot> lots = new List<Lot>();
         // With no layers control the empty list is returned instead of null, so callers can
         // iterate without a null check.
         if (mWorldLayersControl != null)
         {
           lots = mWorldLayersControl.GetAllLots();
         }
         return lots;
      }

      /// <summary>
      /// Visits each object of each layer by index and collects the ones not managed by a Lot.
      /// Unlike GetAllLots, it dereferences mWorldLayersControl without a null check, so a layers
      /// control must already exist when this is called.
      /// </summary>
      internal List<RCSGameObject> GetAllWorldObjects()
      {
         List<RCSGameObject> objectList = new List<RCSGameObject>();
         List<Layer> layers = mWorldLayersControl.GetAllLayers();
         foreach (Layer layer in layers)
         {
            uint objectCount = layer.ObjectCount;
            for (uint i = 0; i < objectCount; i++)
            {
               RCSGameObject obj = layer.GetObjectAtIndex(i);
               // Null slots are skipped. Objects whose Manager is a Lot belong to that lot and are
               // left out, so only free-standing world objects are returned.
               if (obj != null && !(obj.Manager is Lot))
               {
                  objectList.Add(obj);
               }
            }
         }
         return objectList;
      }

      #endregion

      #region Calls back to WorldLayersControl

      /// <summary>
      /// Tears down everything tied to the loaded world in a fixed order: the pending-files form,
      /// the active tool, the docked info panels and their toggle buttons, the road tool form, the
      /// layers control, the snap-to-grid tool, the selection, the undo stack and finally the World
      /// itself. Afterwards mWorld is null, mWorldSettings holds fresh defaults, and the metadata
      /// filter and cloned-lot list are empty.
      /// </summary>
      private void ShutdownCurrentlyLoadedWorld(bool bPromptForSaving)
      {

         if (mPendingFilesForm != null)
         {
            mPendingFilesForm.Shutdown();
         }

         // Shutdown current tool if there is one.
         ShutdownCurrentTool();

         // Make sure the terrain vertex form is closed and untoggled
         Content vertexCountContent = mDockMgr.Contents[Strings.kTerrainVertexCountContentName];
         // The docking manager's name lookup is null-checked before hiding. The matching toolbar
         // button is unpushed too, so its toggle state matches the hidden panel.
         if (vertexCountContent != null)
         {
            mDockMgr.HideContent(vertexCountContent);
            mVertexCountToolButton.Pushed = false;
         }

         // Make sure scene statistics form is closed and untoggled
         Content sceneStatisticsContent = mDockMgr.Contents[Strings.kSceneStatisticsContentName];
         if (sceneStatisticsContent != null)
         {
            mDockMgr.HideContent(sceneStatisticsContent);
            mSceneStatisticsButton.Pushed = false;
         }

         // The time-of-day panel is hidden, but unlike the two panels above it has no toolbar
         // button to reset.
         Content timeOfDayContent = mDockMgr.Contents[Strings.kTimeOfDayContentName];
         if (timeOfDayContent != null)
         {
            mDockMgr.HideContent(timeOfDayContent);
         }

         HideRoadToolForm();

         // The layers control is shut down here, before mWorld is disposed further down.
         if (mWorldLayersControl != null)
         {
            mWorldLayersControl.Shutdown();
         }

         ShutdownSnapToGridTool();
         mSnapToGridModeButton.Pushed = false;

         ClearCurrentSelection();

         // The undo history is cleared before the world it refers to is disposed.
         ClearUndoStack();

         if (mWorld != null)
         {
            mWorld.Dispose();
            mWorld = null;
         }
         // Settings go back to defaults. LoadWorldFile replaces them only when a settings file
         // exists, so without this reset the next world would inherit the previous one's settings.
         mWorldSettings = new WorldSettings();

         mSearchableMetadataView.ClearFilter();

         // The list of lots cloned since the last save is emptied along with the world.
         mClonedLots.Clear();

         // Clear the Outlines effect register
         Sims3.CSHost.App.Update(WorldBuilderMainForm.kAppUpdateTime, WorldBuilderMainForm.kAppUpdateTime);
      }
      #endregion

      #region Tools control methods that control both world and tools menu

        /// <summary>
        /// Unpushes every toolbar button that SetCurrentTool can push, so only the newly chosen
        /// tool's button ends up pressed. The snap-to-grid, vertex-count and scene-statistics
        /// toggles are not touched.
        /// </summary>
        private void ResetToolButtons()
        {
            // Make sure all of the buttons are not pushed
            mSelectButton.Pushed = false;
            mMoveButton.Pushed = false;
            mRotateButton.Pushed = false;

            mRoadToolsButton.Pushed = false;
            mGradingRoadToolButton.Pushed = false;

            mNewLotButton.Pushed = false;
            mConformEdgesButton.Pushed = false;
            mFlattenLotButton.Pushed = false;
            mCloneLotButton.Pushed = false;

            mTerrainPaintingButton.Pushed = false;
            mChangeSeaLevelButton.Pushed = false;
        }

       /// <summary>
       /// Sets the current WorldBuilderTool that will be activate for clicking in the world.
       /// </summary>
      public void SetCurrentTool(WorldBuilderTool.eToolID toolID)
      {
         // If a tool is already active, choosing the same ID again does nothing. Otherwise the old
         // tool is removed and the buttons are reset before the new tool is built. When no tool is
         // active the buttons are not reset.
         if (mCurrentTool != null)
         {
            // If the tool was already the current tool, return
            if (mCurrentTool.GetID() == toolID)
               return;

            // Remove the current tool
            RemoveCurrentTool();

            ResetToolButtons();
         }

         // Each case builds a fresh tool instance, and several receive this form in their
         // constructor. The object, pond, terrain auto-paint and lot snap tools push no button.
         // New road and new intersection share the road tools button.
         switch (toolID)
         {
         case WorldBuilderTool.eToolID.kToolSelect:
            mCurrentTool = new SelectTool();
            mSelectButton.Pushed = true;
            break;

         case WorldBuilderTool.eToolID.kToolMove:
            mCurrentTool = new MoveManipulatorTool();
            mMoveButton.Pushed = true;
            break;

         case WorldBuilderTool.eToolID.kToolRotate:
            mCurrentTool = new RotateManipulatorTool();
            mRotateButton.Pushed = true;
            break;

         case WorldBuilderTool.eToolID.kToolObject:
           mCurrentTool = new PlaceNewObjectTool(this);
         break;

         case WorldBuilderTool.eToolID.kToolPond:
           mCurrentTool = new PondTool(this);
          break;

        case WorldBuilderTool.eToolID.kToolPlaceNewLot:
           mCurrentTool = new PlaceNewLotTool(this);
           mNewLotButton.Pushed = true;
         break;

         case WorldBuilderTool.eToolID.kToolLotLevelRect:
           mCurrentTool = new LotLevelRectTool(this);
           mFlattenLotButton.Pushed = true;
         break;

         case WorldBuilderTool.eToolID.kToolCloneLot:
           mCurrentTool = new CloneLotTool();
           mCloneLotButton.Pushed = true;
         break;

         case WorldBuilderTool.eToolID.kToolNewRoad:
         mCurrentTool = new NewRoadTool(this);
         mRoadToolsButton.Pushed = true;
         break;

         case WorldBuilderTool.eToolID.kToolNewIntersection:
           mCurrentTool = new NewIntersectionTool(this);
           mRoadToolsButton.Pushed = true;
         break;

         case WorldBuilderTool.eToolID.kToolRoadGrading:
           mCurrentTool = new RoadGradingTool(this);
           mGradingRoadToolButton.Pushed = true;
         break;

         case WorldBuilderTool.eToolID.kToolChangeSeaLevel:
           mCurrentTool = new ChangeSeaLevelTool(this);
           mChangeSeaLevelButton.Pushed = true;
         break;

         case WorldBuilderTool.eToolID.kToolPaintTerrain:
           mCurrentTool = new PaintTerrainTool(this);
           mTerrainPaintingButton.Pushed = true;
         break;

         case WorldBuilderTool.eToolID.kToolTerrainAutoPaint:
           mCurrentTool = new TerrainAutoPaintTool(this);
         break;

         case WorldBuilderTool.eToolID.kToolSnapLot:
           mCurrentTool = new LotSnapTool();
         break;

         case WorldBuilderTool.eToolID.kToolLotConformEdges:
           mCurrentTool = new LotConformEdgesTool();
           mConformEdgesButton.Pushed = true;
         break;
         }

         if (mCurrentTool != null)
         {
            // The road tool form stays open only for the two road-drawing tools; choosing any
            // other tool hides it.
            if (toolID != WorldBuilderTool.eToolID.kToolNewRoad && toolID != WorldBuilderTool.eToolID.kToolNewIntersection)
            {
               HideRoadToolForm();
            }
            // Init runs after the button state is set. The status bar text is then read from the
            // freshly initialised tool.
            mCurrentTool.Init();
            StatusInfo = mCurrentTool.GetStatusInfo();
         }
      }

      public WorldBuilderTool GetCurrentTool()
      {
         return mCurrentTool;
      }
      #endregion

      /// <summary>
      /// Turns the world-related menus, toolbars, metadata view, property browser, layers control
      /// and the static WorldBuilderTool.Enabled flag on or off together. The undo and redo buttons
      /// do not take the flag directly; RefreshUndoRedoButtons works out their state. The File menu
      /// is left alone here, and mWorldLayersControl must be non-null.
      /// </summary>
      public void EnableUI(bool enable)
      {
         mCloseWorldMenuItem.Enabled = enable;
         mEditInGameMenuItem.Enabled = enable;
         mSaveAsMenuItem.Enabled = enable;
         mSaveWorldMenuItem.Enabled = enable;
         mViewStripMenuItem.Enabled = enable;

         UpdateToolBar(mUtilitiesToolBar, enable);

         RefreshUndoRedoButtons();

         UpdateToolBar(mRoadsAndTreesToolBar, enable);
         UpdateToolBar(mTerrainToolBar, enable);
         UpdateToolBar(mLotsToolBar, enable);

         mSearchableMetadataView.Enabled = enable;
         mPropertyBrowser.Enabled = enable;
         mWorldLayersControl.Enabled = enable;

         WorldBuilderTool.Enabled = enable;
      }

      /// <summary>
      /// Use this to toggle the state of the menu as well as the buttons.
      /// </summary>
      public void EnableUI(bool bEnable, bool bIncludeFileMenu)
      {
         EnableUI(bEnable);
         // Only this overload touches the File menu. The load and save paths call it with true to
         // lock the File menu while they run, and turn it back on in their finally blocks.
         if (bIncludeFileMenu)
         {
            mFileStripMenuItem.Enabled = bEnable;
         }
      }

      #region Outlines
      /// <summary>
      /// Outlines only the selected object and passes true to Outline. The effect outlining below
      /// passes false.
      /// </summary>
      private void DrawBoundingBoxForSelectedObject()
      {
         if (mSelectedObject != null)
         {
            mSelectedObject.Outline(true);
         }
      }

      /// <summary>
      /// When a lot is selected, only that lot is outlined. Otherwise every lot in the world is
      /// outlined. Nothing is drawn without a world.
      /// </summary>
      private void DrawBoundingBoxForAllLots()
      {
         if (mWorld != null)
         {
            if (mSelectedLot != null)
            {
               mSelectedLot.Outline(); 
            }
            else
               mWorld.OutlineAllLots();
         }
      }

      /// <summary>
      /// Every non-lot object with an effect component gets the effect bounding-box colour and is
      /// outlined. The colour is assigned to the object's BoundingBoxColor property, so the object
      /// keeps it after this call.
      /// </summary>
      private void DrawBoundingBoxForAllEffects()
      {
         if (mWorld == null)
            return;

         if (mWorldLayersControl == null) return;

         List<Layer> layers = mWorldLayersControl.GetAllLayers();
         foreach (Layer layer in layers)
         {
            uint objectCount = layer.ObjectCount;
            for (uint obj = 0; obj < objectCount; obj++)
            {
               RCSGameObject gameObj = layer.GetObjectAtIndex(obj);
               if (gameObj != null && !(gameObj.Manager is Lot) && gameObj.EffectComponent != null)
               {
                  gameObj.BoundingBoxColor = WorldBuilderCS.WorldHost.RCSGameObject.eColor.kEffectObject;
                  gameObj.Outline(false);
               }
            }
         }
      }
      #endregion

      /// <summary>
      /// Draws a name label at the position of each non-lot object that has a transform, when the
      /// menu toggle for its kind is checked. An object that is both a spawner and a tree still
      /// gets one label, because the three checks are combined with OR.
      /// </summary>
      private void DrawSceneTooltips()
      {
         if (mWorld == null)
            return;

        if (mWorldLayersControl == null) return;

        List<Layer> layers = mWorldLayersControl.GetAllLayers();
        foreach (Layer layer in layers)
        {
          uint objectCount = layer.ObjectCount;
          for (uint obj = 0; obj < objectCount; obj++)
          {
            RCSGameObject gameObj = layer.GetObjectAtIndex(obj);
            if (gameObj != null && !(gameObj.Manager is Lot) && gameObj.TransformComponent != null)
            {
              bool isSpawner = IsSpawner(gameObj);
              bool isEffect = (gameObj.EffectComponent != null);
              bool isTree = (gameObj.TreeComponent != null);

              if ((isSpawner && mSpawnerNamesMenuItem.Checked) ||
                  (isEffect && mEffectNamesMenuItem.Checked) ||
                  (isTree && mTreeNamesMenuItem.Checked))
              {
                // Names are looked up by ObjectId through the layers control. Objects with a null
                // or empty node name get no label.
                string nodeName = mWorldLayersControl.GetGameObjectNodeName(gameObj.ObjectId);
                if (!string.IsNullOrEmpty(nodeName))
                {
                  mTextRenderer.DrawText(nodeName, gameObj.TransformComponent.Position);
                }
              }
            }
          }
        }
      }
      /// <summary>
      /// Case-insensitive substring test on the script class name. For example "LotSpawnerBase"
      /// becomes "lotspawnerbase", which contains "spawner" and matches. A null or empty class name
      /// never counts as a spawner.
      /// </summary>
      private bool IsSpawner(RCSGameObject obj)
      {
         string tempClassName = obj.ScriptClassName;
         return (!string.IsNullOrEmpty(tempClassName) && tempClassName.ToLower().Contains("spawner"));
      }

      /// <summary>
      /// Routing data is drawn only when a world is loaded.
      /// </summary>
      private void DrawRoutingData()
      {
         if (mWorld != null)
         {
            mWorld.DrawRoutingData();
         }
      }

      /// <summary>
      /// First offers to save the current world, which may run the save handler, then offers to
      /// submit pending files, and only then shows the file dialog. The dialog object is created
      /// once and kept in a field for later opens.
      /// </summary>
      private void mMenu_File_OpenWorld_Click(object sender, EventArgs e)
      {
         // See if we should prompt about saving the world
         PromptSaveWorld();

         // In case the user moved some files to a revision controlled source location.
         PromptSubmitOpenFiles();

         if (mOpenWorldDialog == null)
         {
            mOpenWorldDialog = new OpenFileDialog();
         }

         string initialDirectory = GetWorldFilesPath();

         // A configured, non-empty WorldFilesDataPath overrides the default folder from
         // GetWorldFilesPath.
         if (mConfigData != null && !string.IsNullOrEmpty(mConfigData.WorldFilesDataPath))
         {
            initialDirectory = mConfigData.WorldFilesDataPath;
         }

         mOpenWorldDialog.InitialDirectory = initialDirectory;
         mOpenWorldDialog.Filter = mWorldFileFilter;
         mOpenWorldDialog.FilterIndex = 1;
         mOpenWorldDialog.Multiselect = false;

         if (mOpenWorldDialog.ShowDialog() == DialogResult.OK)
         {
            string worldFilePath = mOpenWorldDialog.FileName;

            try
            {
               LoadWorldFile(worldFilePath);
            }
            catch (System.Exception exc)
            {
               // When IsUserWorldBuilder is true only the exception message is shown; otherwise
               // the full exception text, stack trace included, goes into the box.
               string message = IsUserWorldBuilder ? exc.Message : exc.ToString();
               MessageBox.Show(this, 
                  Strings.kMainForm_UnableToLoadFile + " '" + worldFilePath + "': " + message,
                  Strings.kMainForm_FileLoadError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
         }
         else // User canceled the load dialog
         {
            // Cancelling turns both prompts back on while a world is still loaded, so a "No" given
            // before opening the dialog does not silence the next save or submit prompt.
            if (mWorld != null)
            {
               // Re-enable prompting for submittal and saving
               mbPromptSubmitFiles = true;
               mbPromptSaveWorld = true;
            }
         }
      }

      /// <summary>
      /// A missing file or a single packed world file throws before the current world is touched.
      /// After ShutdownCurrentlyLoadedWorld runs, any later exception leaves no world loaded, and
      /// it propagates to the caller's error box.
      /// </summary>
      private void LoadWorldFile(string worldFilePath)
      {
         if (!File.Exists(worldFilePath))
         {
            throw new FileNotFoundException(worldFilePath);
         }

         if (Sims3.CSHost.World.IsSinglePackedWorldFile(worldFilePath))
         {
            throw new System.ApplicationException(Strings.kError_SinglePackedFile);
         }

         ShutdownCurrentlyLoadedWorld(true);

         try
         {
            EnableUI(false, true);

            FileInfo fileInfo = new FileInfo(worldFilePath);

            // Revision control is used only when a client exists, reports itself available and RCS
            // control is enabled. If not connected, it connects with the client's current server
            // and user name and the form's client spec.
            bool useRCS = (mRCS != null && mRCS.IsRCSAvailable && mbEnableRCSControl);
            if (useRCS)
            {
               if (!mRCS.Connected)
               {
                  mRCS.Connect(mRCS.ServerName, mUserDefClientSpec, mRCS.UserName, string.Empty);
               }
               bool isUnder = mRCS.IsFileUnderAnyClientSpec(worldFilePath);
               // A file mapped under a different client spec than the current one stops the load
               // with an RCSException that names the file.
               if (isUnder && mRCS.IsFileUnderDiffClientSpec(worldFilePath))
               {
                  throw new RCS.RCSException(new string[] { worldFilePath }, Strings.kFileUnderDiffClientSpecError, string.Empty);
               }

               if (isUnder) // Else we will be creating this file and no sync is necesary
               {
                  SyncWorldFiles(fileInfo);
               }
            }

            // ShutdownCurrentlyLoadedWorld has just set mWorld to null when one existed, so a new
            // World is normally created here.
            if (mWorld == null)
            {
               mWorld = new World();
            }
            mWorld.LotLightingSolversEnabled = true;

            // When Load fails, the new world is disposed and cleared before the exception, so no
            // half-loaded world stays in mWorld.
            if (!mWorld.Load(worldFilePath))
            {
               mWorld.Dispose();
               mWorld = null;
               throw new System.IO.FileLoadException(String.Format(Strings.kFileLoadError, worldFilePath));
            }
            ExportAllWorldTextures();

            FileInfo file = new FileInfo(worldFilePath);
            // The settings path swaps the file's extension for the settings extension. For example
            // "D:\Worlds\Town" + extension becomes "D:\Worlds\Town" + kWorldSettingsFileExtension.
            // Without that file the defaults set during shutdown stay in use.
            string worldSettingsFile = worldFilePath.Replace(file.Extension, WorldBuilderMainForm.kWorldSettingsFileExtension);
            if (File.Exists(worldSettingsFile))
            {
               mWorldSettings = WorldSettingsHelper.LoadSettings(worldSettingsFile);
            }

            InitializeScene();

            // RCS state is initialised only for files under the current client spec. Files under
            // no spec are loaded without it.
            if (useRCS && mRCS.IsFileUnderCurrentClientSpec(worldFilePath))
            {
              InitRCS();
            }

            mWorldLayersControl.Init(this);

            // The path is added to the recent files list only after the world has loaded and the
            // scene has been initialised.
            mRecentFiles.Item(worldFilePath);

            EnableUI(true);

            mEditInGameMenuItem.Visible = AllowEditingInGame;

            // Select first metadata entry (world information)
            if (MetadataView.Nodes.Count > 0)
            {
               // Selecting the first metadata node shows the world information entry after the
               // load.
               MetadataView.Nodes[0].Select();
            }

            // Re-enable prompting for submittal and saving
            mbPromptSubmitFiles = true;
            mbPromptSaveWorld = true;

            ActivateDefaultTool();
         }
         finally
         {
            // Runs on success and on failure alike. The UI, File menu included, is turned back on
            // and the menus are refreshed, even when the exception then goes on to the caller's
            // message box.
            EnableUI(true, true);
            UpdateMenus();
         }
      }

      private void SyncWorldFiles(FileInfo worldfileInfo)
      {
         // Builds a recursive path pattern for the folder named after the world file. For example
         // "D:\Worlds\Town.ext" becomes "D:\Worlds\Town\...". The world file and that tree are
         // checked separately.
         StringBuilder sb = new StringBuilder(worldfileInfo.FullName);
         sb.Replace(worldfileInfo.Extension, String.Empty);
         sb.Append(Path.DirectorySeparatorChar);
         sb.Append("...");

         bool outOfSyncWorld = !mRCS.IsInSync(worldfileInfo.FullName);
         bool outOfSyncWorldTree = !mRCS.IsInSync(sb.ToString());

         // The user is asked once if either the file or the tree is out of date, and a "Yes" syncs
         // both to head.
         if ((outOfSyncWorld | outOfSyncWorldTree) && (DialogResult.Yes == MessageBox.Show(Strings.kSyncFilesQuery, Strings.kSyncFilesCaption, MessageBoxButtons.YesNo)))
         {
            mRCS.SyncToHead(worldfileInfo.FullName);
            mRCS.SyncToHead(sb.ToString());
         }
      }

      private void PromptSubmitOpenFiles()
      {
         // Does nothing unless RCS control is enabled. Beyond that it prompts only when a world is
         // loaded, the submit prompt is not suppressed and the pending-files form has files to
         // submit.
         if (!mbEnableRCSControl)
            return;

         if ((mPendingFilesForm != null) && (mWorld != null)
            && mbPromptSubmitFiles && mPendingFilesForm.HasFilesToSubmit)
         {
            // Prompt user to see if they want to submit open files
            if (DialogResult.Yes == MessageBox.Show(Strings.kRCSFilesStillOpen_SubmitQuery, Strings.kRCSFilesOpenCaption, MessageBoxButtons.YesNo))
            {
               // The submit uses the world's change list description, and the outcome is reported
               // either way.
               if (mPendingFilesForm.SubmitAllFiles(mWorld.ChangeListDesc))
               {
                  MessageBox.Show(Strings.kSuccess_AllFilesSubmitted, Strings.kSuccess_Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
               }
               else
                  MessageBox.Show(Strings.kError_UnableToSubmitFiles, Strings.kRCSFailureCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
               // Answering No stops further submit prompts until a load, a new world or a
               // cancelled open sets the flag again.
               mbPromptSubmitFiles = false;
            }
         }
      }

      private void PromptSaveWorld()
      {
         // An unmodified world, or a suppressed prompt, skips the question. A "Yes" runs the
         // normal save handler, which goes through Save As when the world has no save path yet.
         if (mWorld != null && mbPromptSaveWorld && mWorld.IsModified())
         {
            // Prompt user to see if they want to save
            if (DialogResult.Yes == MessageBox.Show(Strings.kSaveCurrentWorkQuery, Strings.kSaveCurrentWorkCaption, MessageBoxButtons.YesNo))
            {
               mMenu_File_SaveWorld_Click(null, null);
            }
            else
               mbPromptSaveWorld = false;
         }
      }
 
      /// <summary>
      /// Passes every painting layer texture and, for each road texture set, the street, street
      /// detail, sidewalk (texture, normal and opacity), sidewalk corner (texture and normal) and
      /// crosswalk paths to ConvertImageToDDS. Does nothing without a world or terrain.
      /// </summary>
      private void ExportAllWorldTextures()
      {
         if (mWorld == null)
            return;

         WorldTerrain terrain = mWorld.GetTerrain();

         if (terrain == null)
            return;
         
         // Export any painting layers
         uint paintLayerCount = terrain.GetPaintingLayersCount();
         for (uint i = 0; i < paintLayerCount; i++)
         {
            // The painting layer index is passed as a byte to the terrain getter.
            string texture = terrain.GetPaintingLayerTextureFilePath((byte)i);
            WorldBuilderUtils.ConvertImageToDDS(texture);
         }

         // Export road textures
         UInt16 textureSetCount = (UInt16)terrain.GetRoadTextureArraySize();
         // Each index from 0 up to the road texture array size marks one set of seven road images.
         for (UInt16 i = 0; i < textureSetCount; i++)
         {
            string texture = terrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kStreetTexture, i);
            WorldBuilderUtils.ConvertImageToDDS(texture);

            texture = terrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kStreetDetailTexture, i);
            WorldBuilderUtils.ConvertImageToDDS(texture);

            texture = terrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kSidewalkTexture, i);
            WorldBuilderUtils.ConvertImageToDDS(texture);

            texture = terrain.GetRoadNormalMapFilePath(WorldTerrain.RoadTextureTypes.kSidewalkTexture, i);
            WorldBuilderUtils.ConvertImageToDDS(texture);

            texture = terrain.GetRoadOpacityMapFilePath(WorldTerrain.RoadTextureTypes.kSidewalkTexture, i);
            WorldBuilderUtils.ConvertImageToDDS(texture);
            
            texture = terrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kSidewalkCornerTexture, i);
            WorldBuilderUtils.ConvertImageToDDS(texture);

            texture = terrain.GetRoadNormalMapFilePath(WorldTerrain.RoadTextureTypes.kSidewalkCornerTexture, i);
            WorldBuilderUtils.ConvertImageToDDS(texture);

            texture = terrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kCrosswalkTexture, i);
            WorldBuilderUtils.ConvertImageToDDS(texture);
         }
      }

      private void mMenu_File_NewWorld_Click(object sender, EventArgs e)
      {
         // Same save and submit prompts as opening. The initial folder comes from the configured
         // HeightMapsDataPath when it is set.
         PromptSaveWorld();
         PromptSubmitOpenFiles();

         string initialDirectory = GetWorldFilesPath();

         if (mConfigData != null && !string.IsNullOrEmpty(mConfigData.HeightMapsDataPath))
         {
            initialDirectory = mConfigData.HeightMapsDataPath;
         }

         NewWorldDialog newWorldDialog = new NewWorldDialog(initialDirectory, this);

         DialogResult result = newWorldDialog.ShowDialog(this);

         if (result == DialogResult.OK)
         {
            // The current world is shut down only after the dialog is accepted. Cancelling leaves
            // it loaded.
            ShutdownCurrentlyLoadedWorld(true);
            try
            {
               EnableUI(false, true);

               bool initializedWorld = false;
               if (mWorld == null)
               {
                  mWorld = new World();
               }

               // When sbIsUserWorldBuilder is false, the world is built from the height image with
               // "default.tga" as the base texture and a resource key whose instance is the 64-bit
               // name hash of "default".
               if (!sbIsUserWorldBuilder)
               {
                  initializedWorld = mWorld.InitFromImage(newWorldDialog.FileName, newWorldDialog.HeightScale, newWorldDialog.GridScale, "default.tga", default(TerrainTypes), new ResourceKey(0xB2D882, 0, BinaryUtils.HashName64("default")));
               }
               else
               {
                  // The first default layer becomes the base texture and the rest become painting
                  // layers. If the first layer's conversion to DDS fails, initializedWorld stays
                  // false and the world is discarded.
                  string[] defaultLayers = newWorldDialog.DefaultLayers;
                  TerrainTypes[] layerTerrainTypes = newWorldDialog.LayerTerrainTypes;

                  string texture = Path.Combine(TerrainTexturesPath, defaultLayers[0]) + ".dds";
                  ResourceKey resKey;
                  if (WorldBuilderUtils.ConvertImageToDDS(texture, out resKey))
                  {
                     initializedWorld = mWorld.InitFromImage(newWorldDialog.FileName, newWorldDialog.HeightScale, newWorldDialog.GridScale, texture, layerTerrainTypes[0], resKey);
                     if (initializedWorld)
                     {
                        WorldTerrain terrain = mWorld.GetTerrain();
                        uint layers = (uint)defaultLayers.Length;
                        // Starts at 1 because layer 0 is already the base texture. A later layer
                        // whose DDS conversion fails is skipped, and the remaining layers are
                        // still added.
                        for (uint i = 1; i < layers; i++)
                        {
                           texture = Path.Combine(TerrainTexturesPath, defaultLayers[i]) + ".dds";
                           if (WorldBuilderUtils.ConvertImageToDDS(texture, out resKey))
                           {
                              // The layer index that AddPaintingLayer returns through the out
                              // parameter is not used.
                              byte dummy;
                              terrain.AddPaintingLayer(resKey, texture, layerTerrainTypes[i], Path.GetFileName(texture), out dummy);
                           }
                        }
                     }
                  }
               }

               // Only a successfully initialised world gets textures exported, the layers control
               // set up, the scene built and the default tool and swarm renderer activated.
               // Otherwise it is disposed and no world remains.
               if (initializedWorld)
               {
                  ExportAllWorldTextures();
                  mWorldLayersControl.Init(this);
                  InitializeScene();
                  ActivateDefaultTool();
                  ActivateSwarmRenderer();
               }
               else
               {
                  mWorld.Dispose();
                  mWorld = null;
               }
            }
            finally
            {
               EnableUI(true, true);
            }
         }

         // These steps run whether or not the dialog was accepted, so both prompts are turned back
         // on even after a cancel.
         UpdateMenus();

         // Select first metadata entry (world information)
         if (MetadataView.Nodes.Count > 0)
         {
            MetadataView.Nodes[0].Select();
         }

         // Re-enable prompting for submittal and saving
         mbPromptSubmitFiles = true;
         mbPromptSaveWorld = true;
      }

      public void ActivateSwarmRenderer()
      {
         if (mWorld != null)
         {
            // Turns on the world's swarm renderer, then runs one app update to clear the outline
            // effect register.
            mWorld.ActivateSwarmRenderer();
            // Clear the Outlines effect register
            Sims3.CSHost.App.Update(WorldBuilderMainForm.kAppUpdateTime, WorldBuilderMainForm.kAppUpdateTime);
         }
      }

      /// <summary>
      /// Rebuilds the recent-files submenu each time it opens, dropping entries whose files no
      /// longer exist. Each item keeps its full path in Tag for RecentFile_Click.
      /// </summary>
      private void RecentFilesMC_PopupStart(object sender, EventArgs e)
      {
         ToolStripMenuItem mi = sender as ToolStripMenuItem;
         if (mi != null)
         {
            mRecentFilesMenuItem = mi;
            mRecentFilesMenuItem.DropDownItems.Clear();
            string[] items = mRecentFiles.Items;
            foreach (string item in items)
            {
               // If the file doesn't exists anymore, we don't add it
               if (File.Exists(item))
               {
                  ToolStripMenuItem sMi = new ToolStripMenuItem(item, null, new EventHandler(RecentFile_Click));
                  sMi.Tag = item;
                  mRecentFilesMenuItem.DropDownItems.Add(sMi);
               }
            }
         }
      }

      private void RecentFile_Click(object sender, EventArgs e)
      {
         ToolStripMenuItem mi = sender as ToolStripMenuItem;
         if (mi != null)
         {
            // Offers to save and submit, then loads with the same error reporting as the open
            // dialog. There is no cancel branch, so the prompt flags are not reset here.
            string file = mi.Tag as string;
            PromptSaveWorld();
            PromptSubmitOpenFiles();
            try
            {
               LoadWorldFile(file);
            }
            catch (System.Exception exc)
            {
               string message = IsUserWorldBuilder ? exc.Message : exc.ToString();
               MessageBox.Show(this, 
                  Strings.kMainForm_UnableToLoadFile + " '" + file + "': " + message,
                  Strings.kMainForm_FileLoadError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
         }
      }


      private void mMenu_File_SaveWorld_Click(object sender, EventArgs e)
      {
         // Not quiet, so a plain success also shows a confirmation dialog.
         SaveWorldToCurrentFile(false);
      }

      /// <summary>
      /// Display world save results and return a bool indicating whether saving was successful.
      /// </summary>
      /// <param name="bQuiet">Bool indicating whether we should stay silent
      /// if the save was successful.</param>
      /// <returns>Returns a bool indicating success</returns>
      private bool DisplayWorldSaveResults (bool bQuiet)
      {
         bool bSuccess = true;
         string message;
         MessageForm msgForm;
         // Status 2 shows success with warnings, and 3 is the only value treated as failure.
         // Warning and error dialogs always appear with the load/save log appended; bQuiet
         // suppresses only the plain success dialog.
         switch (mWorld.GetLoadSaveLogErrorStatus())
         {
            case 2:
               message = Strings.kWorldSave_SuccessWithWarnings;
               string infolog = mWorld.GetLoadSaveLog();
               message = message + "\n\n" + Strings.kWorldSave_InfoLog + ":\n" + infolog;
               msgForm = new MessageForm (message, Strings.kCaption_SaveSuccessWithWarnings, SystemIcons.Warning);
               msgForm.ShowDialog (this);
               break;

            case 3:
               string error = Strings.kMainForm_FailedToSaveWorld;
               error = error + "\n\n" + Strings.kWorldSave_InfoLog + ":\n" + mWorld.GetLoadSaveLog();
               msgForm = new MessageForm (error, Strings.kMainForm_Error, SystemIcons.Error);
               msgForm.ShowDialog (this);
               bSuccess = false;
               break;

            default:
               if (!bQuiet)
               {
                  string success = Strings.kSuccess_WorldSave;
                  string successLog = mWorld.GetLoadSaveLog();
                  // The log section is added to the success message only when the log is not
                  // empty.
                  if (successLog.Length != 0)
                  {
                     success = success + "\n\n" + Strings.kWorldSave_InfoLog + ":\n" + successLog;
                  }
                  msgForm = new MessageForm (success, Strings.kCaption_SaveSuccess, SystemIcons.Information);
                  msgForm.ShowDialog (this);
               }
               break;
         }
         return bSuccess;
      }

      /// <summary>
      /// Save the world file to the current file path.
      /// </summary>
      /// <param name="bQuiet">Boolean indicating whether we should stay silent if everything is
      /// saved without problem.</param>
      /// <returns>Return a bool indicating whether the file was successfully saved.</returns>
      internal bool SaveWorldToCurrentFile(bool bQuiet)
      {
         // With no world there is nothing to save, so this counts as success.
         if (mWorld == null)
         {
            return true;
         }

         bool bSuccess;

         try
         {
            // Disable UI
            EnableUI(false, true);

            if (mWorldLayersControl != null)
            {
               // Trees are auto-clustered before every save, both on this path and in SaveWorld.
               mWorldLayersControl.AutoClusterTrees();
            }

            string pathToWorldFile = mWorld.GetSaveFilePath();
            bSuccess = true;
            // A world that has no save path yet goes through the Save As flow, and the world node
            // in the layers control is renamed after it succeeds.
            if (pathToWorldFile == null || pathToWorldFile.Length == 0)
            {
               bSuccess = SaveWorld();
               if (bSuccess)
               {
                  mWorldLayersControl.SetWorldNodeName();
               }
            }
            else
            {
               // Saves in place under a wait cursor. The settings file is written only after a
               // successful save, the results dialog follows, and revision control is updated only
               // on success.
               Cursor oldCursor = this.Cursor;
               Cursor.Current = this.Cursor = Cursors.WaitCursor;
               bSuccess = mWorld.Save(pathToWorldFile, eEndianType.kEndianTypeMustResource);
               if (bSuccess)
               {
                  SaveWorldSettings(pathToWorldFile);
               }
               this.Cursor = oldCursor;
               DisplayWorldSaveResults (bQuiet);
               if (bSuccess)
               {
                  UpdateRCS();
               }
            }
            if (bSuccess)
            {
               // Cloned lots are forgotten only once the world has been saved successfully.
               mClonedLots.Clear();
            }
         }
         finally
         {
            // Re-enable the UI
            EnableUI(true, true);
         }
         return bSuccess;
      }

      //-------------------------------------------------------------------------

      private static bool CheckLotNames()
      {
         // The lot names are checked only when IsUserWorldBuilder is false. Each lot with a null
         // or empty LotName is counted through the form's Instance, and a single error box makes
         // the method return false; otherwise it returns true.
         if (!IsUserWorldBuilder)
         {
            int badLotNameCount = 0;
            List<Lot> lots = Instance.GetAllLots();
            foreach (Lot lot in lots)
            {
               if (string.IsNullOrEmpty(lot.LotName))
               {
                  ++badLotNameCount;
               }
            }

            if (badLotNameCount > 0)
            {
               MessageBox.Show (Strings.kError_LotNameInvalid, Strings.kError_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
               return false;
            }
         }
         return true;
      }

      //-------------------------------------------------------------------------

      private void mMenu_File_SaveAs_Click(object sender, EventArgs e)
      {
         // The Save As menu item ignores the result of SaveWorld.
         SaveWorld();
      }

      /// <summary>
      /// Shows a save dialog, then either falls back to an in-place save or writes the world to a
      /// new path. Revision control is shut down around the write and started again afterwards. The
      /// dialog is disposed on every return path.
      /// </summary>
      private bool SaveWorld()
      {
         SaveFileDialog saveWorldDialog = new SaveFileDialog();

         string initialDirectory = GetWorldFilesPath();

         if (mConfigData != null && !string.IsNullOrEmpty(mConfigData.WorldFilesDataPath))
         {
            initialDirectory = mConfigData.WorldFilesDataPath;
         }

         saveWorldDialog.InitialDirectory = initialDirectory;
         saveWorldDialog.Filter = mWorldFileFilter;

         saveWorldDialog.AddExtension = true;
         saveWorldDialog.DefaultExt = WorldBuilderMainForm.kWorldFileExtension;
         // The dialog itself does not ask before overwriting an existing file. The chosen path is
         // checked below with CanSaveWorldFile.
         saveWorldDialog.OverwritePrompt = false;
         saveWorldDialog.FilterIndex = 1;
         saveWorldDialog.FileOk += new System.ComponentModel.CancelEventHandler(
            delegate(object sender, CancelEventArgs e)
            {
               // The path length checks run only when IsUserWorldBuilder is true. Setting e.Cancel
               // keeps the dialog open so the user can choose a shorter path.
               if (WorldBuilderMainForm.IsUserWorldBuilder)
               {
                  SaveFileDialog saveWorldDialog2 = sender as SaveFileDialog;
                  try
                  {
                     string saveFilePath = saveWorldDialog2.FileName;
                     string dirFilePath  = Path.GetDirectoryName(saveFilePath);
                     string baseFileName = Path.GetFileNameWithoutExtension(saveFilePath);
                     string dirAndBaseName = Path.Combine(dirFilePath, baseFileName);

                     // At least one STBL file is going to have the form:
                     // <save_path>\<world_name><world_name>_strings.prop_names.0xFFFFFFEB.0x5BC4D1E3.stbl
                     // which has an expected max length of 30.
                     if ((saveFilePath.Length >= 260) ||
                         (dirFilePath.Length >= 248) ||
                         (dirAndBaseName.Length >= 240) ||
                         (baseFileName.Length >= 30))
                     {
                        MessageBox.Show(Strings.kError_PathTooLong, Strings.kError_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        e.Cancel = true;
                     }
                  }
                  catch (PathTooLongException)
                  {
                     // A PathTooLongException thrown by the Path helpers is treated the same way
                     // as a length limit being reached.
                     MessageBox.Show(Strings.kError_PathTooLong, Strings.kError_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                     e.Cancel = true;
                  }
               }
            }
         );

         
         // Start the editing where the world was previously saved.
         string oldPath = mWorld.GetSaveFilePath();
         // Preselects the world's current save path, if it has one.
         if (!string.IsNullOrEmpty(oldPath))
         {
            saveWorldDialog.FileName = oldPath;
         }

         bool bSuccess = false;
         if (saveWorldDialog.ShowDialog() == DialogResult.OK && saveWorldDialog.FileName.Length > 0)
         {
            string filePath = saveWorldDialog.FileName;
            // Choosing the current path again, compared case-insensitively, goes to the in-place
            // save and shows its success dialog.
            if (String.Compare(filePath, oldPath, true) == 0)
            {
               saveWorldDialog.Dispose();
               return SaveWorldToCurrentFile (false);
            }

            if (!CanSaveWorldFile(filePath, true))
            {
               saveWorldDialog.Dispose();
               return false;
            }

            if (mWorldLayersControl != null)
            {
               mWorldLayersControl.AutoClusterTrees();
            }

            Cursor oldCursor = this.Cursor;
            Cursor.Current = this.Cursor = Cursors.WaitCursor;
            // Revision control is shut down before writing to the new location and started again
            // afterwards with InitRCS, whether or not the save succeeded.
            ShutdownRCS();
            bSuccess = mWorld.Save(filePath, eEndianType.kEndianTypeMustResource);

            // The settings file is written and the property browser refreshed only when the world
            // itself saved successfully.
            if (bSuccess)
            {
               SaveWorldSettings(filePath);
               // This will refresh the property browser.
               mPropertyBrowser.Refresh();
            }

            this.Cursor = oldCursor;

            // The results dialog is not quiet here, so a plain success is also confirmed to the
            // user.
            DisplayWorldSaveResults (false);
            InitRCS();
         }
         saveWorldDialog.Dispose();

         if (bSuccess)
         {
            // As with the in-place save, the cloned-lot list is cleared only after a successful
            // save.
            mClonedLots.Clear();
         }

         return bSuccess;
      }
   }
}
