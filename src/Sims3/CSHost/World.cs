#region Using Directives
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Windows.Forms;
using Sims3;
using System.Collections.Generic;

using Sims3.SimIFace;
using Sims3.Math;

using Sims3.CSHost;
using WorldBuilderCS;
using CSWorldPackager;
using ToolUtil.RevisionControl;
using WorldBuilderCS.Localization;
#endregion

namespace Sims3.CSHost
{
	public class World : RevisionControlObject, IDisposable
	{
		#region Private Members
		private const string	kLogCategory = "World";

		// World ini file name.
		internal const string	kWorldIniFileName			= "World.ini";

		internal const string	kCharacterImportXmlFileName = "CharacterImport.xml";
		internal const string	kCharacterImportXlsFileName = "CharacterImport.xls";

		internal delegate void WorldSavedHandler(bool success);
		internal event WorldSavedHandler OnWorldSaved;

		// Core world wrapper object
		private WorldWrap mWorldWrap;

		// Should only be created when the world is valid
		private WorldTerrain mWorldTerrain;
		private Sea mSea;
		private WorldEditableObjMgrs mEditableObjMgrs = new WorldEditableObjMgrs();

		// List of Sims3SF files that are not overwritten but MUST be deleted in the view.
		private List<string> mDeletedObjMgrs = new List<string>();

		// Cache locations of all save game files in this world
		private string[] mSaveGameFiles;
		private bool mbRoutingDataNeedsRebuild;
		#endregion

		#region Properties
        public float TimeOfDay
        {
            get
            {
                if (mWorldWrap != null)
                {
                    return mWorldWrap.TimeOfDay;
                }
                // NaN is returned when there is no wrap, and NaN never equals anything, itself
                // included. Callers must test with float.IsNaN. TimeRate, SeasonTime and
                // WeatherDreariness behave the same way.
                return float.NaN;
            }
            set
            {
                // Setting a value without a wrap is silently ignored.
                if (mWorldWrap != null)
                {
                    mWorldWrap.TimeOfDay = value;
                }
            }
        }
        public float TimeRate
        {
            get
            {
                if (mWorldWrap != null)
                {
                    return mWorldWrap.TimeRate;
                }
                return float.NaN;
            }
            set
            {
                if (mWorldWrap != null)
                {
                    mWorldWrap.TimeRate = value;
                }
            }
        }
        public float SeasonTime
        {
            get
            {
                if (mWorldWrap != null)
                {
                    return mWorldWrap.SeasonTime;
                }
                return float.NaN;
            }
            set
            {
                if (mWorldWrap != null)
                {
                    mWorldWrap.SeasonTime = value;
                }
            }
        }
        public float WeatherDreariness
        {
            get
            {
                if (mWorldWrap != null)
                {
                    return mWorldWrap.WeatherDreariness;
                }
                return float.NaN;
            }
            set
            {
                if (mWorldWrap != null)
                {
                    mWorldWrap.WeatherDreariness = value;
                }
            }
        }

        public bool LotLightingSolversEnabled
        {
            get
            {
                return mWorldWrap != null && mWorldWrap.LotLightingSolversEnabled;
            }
            set
            {
                if (mWorldWrap != null)
                {
                    mWorldWrap.LotLightingSolversEnabled = value;
                }
            }
        }

		public WorldEditableObjMgrs EditableObjMgrs
		{
			get { return mEditableObjMgrs; }
		}

		public uint NumberObjectManagers
		{
			get
			{
				if ( mWorldWrap != null )
				{
					return mWorldWrap.NumberObjectManagers;
				}

				return 0;
			}
		}
		#endregion

		#region World methods

		public World()
		{
			// The texture database is reset before the components are built, so textures from a
			// previous world do not carry over.
			mWorldWrap	= new WorldWrap();

			// Clear texture DB on a new world
			TextureDatabase.Instance.Reset();
			
			CreateComponents();

			// New world is clean and does not need a rebuild.
			mbRoutingDataNeedsRebuild = false;
		}

		public WorldWrap GetWrapObject()
		{
			return mWorldWrap;
		}

		private void CreateComponents()
		{
			// This is called after construction and after every successful image init or load, so
			// Sea and WorldTerrain wrap the wrap's current sea and terrain.
			if ( mWorldWrap != null )
			{
				SeaWrap seaWrap = mWorldWrap.GetSea();
				if ( seaWrap != null )
				{
					mSea = new Sea(seaWrap, this);
				}

				WorldTerrainWrap terraiWrap = mWorldWrap.GetTerrain();
				if ( terraiWrap != null )
				{
					mWorldTerrain = new WorldTerrain(terraiWrap, this);
				}
			}

			// This runs even when mWorldWrap is null, so the editable manager entries are always
			// emptied.
			mEditableObjMgrs.ClearEntries();
		}

        public bool InitFromImage(string imageFilePath, float heightScale, float gridScale, string baseLayerTexture, TerrainTypes terrainType,
            ResourceKey baseLayerTextureKey)
		{
			if (string.IsNullOrEmpty(imageFilePath))
			{
				throw new ArgumentNullException(Strings.kError_FilePathEmpty);
			}

			if ( mWorldWrap != null )
			{
				if ( mWorldWrap.InitFromImage(imageFilePath, heightScale, gridScale, baseLayerTexture, (uint)terrainType, baseLayerTextureKey) )
				{
					CreateComponents();
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Takes in a 16-bit grayscale image file to be used to populate the heightfield.
		/// </summary>
		public bool ImportHeightImage(string imageFilePath)
		{
			if (string.IsNullOrEmpty(imageFilePath))
			{
				throw new ArgumentNullException("imageFilePath", Strings.kError_FilePathEmpty);
			}

			// TryEdit runs before the import, so the world is marked modified and routing dirty
			// even if the import then fails.
			return (mWorldWrap != null && TryEdit() && mWorldWrap.ImportHeightImage(imageFilePath));
		}

		/// <summary>
		/// Saves the current terrain heightfield to the specified file path as a 16-bit grayscale file.
		/// </summary>
		public bool SaveHeightImage(string imageFilePath)
		{
			if (string.IsNullOrEmpty(imageFilePath))
			{
				throw new ArgumentNullException("imageFilePath", Strings.kError_FilePathEmpty);
			}

			return (mWorldWrap != null && mWorldWrap.SaveHeightImage(imageFilePath));
		}

		/// <summary>
		/// Returns whether or not the specified image is a 16-bit grayscale image.
		/// </summary>
		public static bool IsImage16bppGrayscale(string imageFilePath)
		{
			return WorldWrap.IsImage16bppGrayscale(imageFilePath);
		}

		/// <summary>
		/// Takes in a 24-bit RGB image file to be used to populate the blend layer map.
		/// </summary>
		/// <param name="layer">Which layer to import.</param>
		public bool ImportBlendLayerMap(byte layer, string imageFilePath)
		{
			if (string.IsNullOrEmpty(imageFilePath))
			{
				throw new ArgumentNullException("imageFilePath", Strings.kError_FilePathEmpty);
			}

			return (mWorldWrap != null && TryEdit() && mWorldWrap.ImportBlendLayerMap(layer, imageFilePath));
		}

		/// <summary>
		/// Saves the specified blend layer to the specified file path as a 24-bit RGB image.
		/// </summary>
		public bool ExportBlendLayerMap(byte layer, string imageFilePath)
		{
			if (string.IsNullOrEmpty(imageFilePath))
			{
				throw new ArgumentNullException("imageFilePath", Strings.kError_FilePathEmpty);
			}

			return (mWorldWrap != null && mWorldWrap.ExportBlendLayerMap(layer, imageFilePath));
		}

		/// <summary>
		/// Takes in a 24-bit RGB image file to be used to populate the mask map.
		/// </summary>
		public bool ImportMaskLayerMap(string imageFilePath)
		{
			if (string.IsNullOrEmpty(imageFilePath))
			{
				throw new ArgumentNullException("imageFilePath", Strings.kError_FilePathEmpty);
			}

			// There is no TryEdit here: mask import neither needs edit rights nor marks the world
			// modified. The mask paint methods below follow the same rule.
			return (mWorldWrap != null && mWorldWrap.ImportMaskLayerMap(imageFilePath));
		}

		public bool ExportMaskLayerMap(string imageFilePath)
		{
			if (string.IsNullOrEmpty(imageFilePath))
			{
				throw new ArgumentNullException("imageFilePath", Strings.kError_FilePathEmpty);
			}

			return (mWorldWrap != null && mWorldWrap.ExportMaskLayerMap(imageFilePath));
		}

		/// <summary>
		/// Consides the World being shut down and meant to never reload (ie. LS is exiting).
		/// No other calls should be made to the world after this is called.
		/// </summary>
		public void Shutdown()
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.Shutdown();
			}
		}

        /// <summary>
        /// Saves the current world to the specified directory.
        /// </summary>
        public bool Save(string saveFilePath, eEndianType endianType)
        {
            if (string.IsNullOrEmpty(saveFilePath))
            {
                throw new ArgumentNullException("saveFilePath", Strings.kError_FilePathEmpty);
            }

            // determine whether we are doing a save as
            bool saveAs = false;
            // The old path and directory are read before mWorldWrap.Save. After the save,
            // GetWorldDirectory is read again as the destination for the save-as copies below.
            var oldSaveFilePath = GetSaveFilePath();
            var oldWorldDirectory = GetWorldDirectory();
            // string.Compare is culture-sensitive and case-sensitive here, so "A.world" and
            // "a.world" count as a save-as. A world with no previous save path is never a save-as,
            // so it goes through the backup step.
            if ((!string.IsNullOrEmpty(oldSaveFilePath)) && 0 != string.Compare(oldSaveFilePath, saveFilePath))
            {
                saveAs = true;
            }

            //if we are not doing a save as then check for old backups and delete it after prompting the user 
            if (!saveAs)
            {
                var oldWorlds = new List<string>();

                // BackupWorld returns false when the world file or its folder is missing, as on a
                // first save, and then no prompt is shown. oldWorlds holds only the backups beyond
                // the configured limit, oldest first.
                if (BackupWorld(saveFilePath, oldWorlds) && oldWorlds.Count > 0)
                {
                    var worldBackupDeleteMsg = new StringBuilder(Strings.kWorldBackupDeleteQuery);
                    worldBackupDeleteMsg.AppendLine();
                    foreach (var currOldWorld in oldWorlds)
                    {
                        worldBackupDeleteMsg.AppendLine(currOldWorld);
                    }

                    // Cancel keeps all old backups. The save continues either way.
                    if (DialogResult.OK == MessageBox.Show(worldBackupDeleteMsg.ToString(), Strings.kDeleteFilesCaption, MessageBoxButtons.OKCancel))
                    {
                        foreach (var oldWorld in oldWorlds)
                        {
                            try
                            {
                                if (Directory.Exists(oldWorld))
                                {
                                    // This is a recursive delete. A failure on one backup is
                                    // logged, and the remaining backups are still tried.
                                    Directory.Delete(oldWorld, true);
                                }
                            }
                            catch (Exception e)
                            {
                                Log.gWarn(kLogCategory, Strings.kError_DirectoryDelete, oldWorld, e.Message);
                            }
                        }
                    }
                }
            }

            if (mWorldWrap != null)
            {
                // Force rebuild the routing data. We cannot do this automatically, because it frozes up the
                // Sim when unsaved changes are made.
                if (RoutingDataNeedsRebuild())
                {
                    // The rebuild goes through TryEdit. If edit rights are refused, the save still
                    // proceeds with the existing routing data.
                    RebuildRoutingData();
                }

                bool bRet = mWorldWrap.Save(saveFilePath, endianType);

                // save world.ini
                if (bRet && saveAs)
                {
                    try
                    {
                        var oldIniPath = Path.Combine(oldWorldDirectory, kWorldIniFileName);
                        var newIniPath = Path.Combine(GetWorldDirectory(), kWorldIniFileName);
                        // overwrite is false, so an existing World.ini at the destination throws.
                        // That failure is only logged at debug level and does not change the save
                        // result.
                        File.Copy(oldIniPath, newIniPath, false);
                    }
                    catch (Exception e)
                    {
                        Log.gDebug(kLogCategory, string.Format("Failed to copy world ini. \n{0}", e.Message));
                    }

                    // save character import template if it exists
                    try
                    {
                        var savedPath = Path.Combine(oldWorldDirectory, kCharacterImportXmlFileName);
                        if (File.Exists(savedPath))
                        {
                            var currPath = Path.Combine(GetWorldDirectory(), kCharacterImportXmlFileName);
                            // File.Copy does not overwrite here either. An existing file at the
                            // destination is kept, and the failure is logged as a warning.
                            File.Copy(savedPath, currPath);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.gWarn(kLogCategory, string.Format("Failed to copy CharacterImport.xml \n{0}", e.Message));
                    }

                    //copy the character import xls file if it exists
                    try
                    {
                        var savedPath = Path.Combine(oldWorldDirectory, kCharacterImportXlsFileName);
                        if (File.Exists(savedPath))
                        {
                            var currPath = Path.Combine(GetWorldDirectory(), kCharacterImportXlsFileName);
                            File.Copy(savedPath, currPath);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.gWarn(kLogCategory, string.Format("Failed to copy CharacterImport.xls \n{0}", e.Message));
                    }

                }

                if (OnWorldSaved != null)
                {
                    // Handlers are notified of failed saves too, and before the deleted-file
                    // cleanup runs.
                    OnWorldSaved(bRet);
                }

                // Delete any Sims3SF files that we were unable to overwrite.
                if (bRet && WorldBuilderMainForm.IsUserWorldBuilder)
                {
                    // This runs only after a successful save in user World Builder mode. Otherwise
                    // the list is kept for a later save. Delete failures are ignored, and the list
                    // is cleared regardless.
                    foreach (string objMgrFile in mDeletedObjMgrs)
                    {
                        try
                        {
                            if (File.Exists(objMgrFile))
                            {
                                File.Delete(objMgrFile);
                            }
                        }
                        catch
                        {
                            // We tried. There is nothing else we can do.
                        }
                    }
                    mDeletedObjMgrs.Clear();
                }

                return bRet;
            }

            return false;
        }

        public bool Load(string loadFilePath)
		{
            if (string.IsNullOrEmpty(loadFilePath))
			{
				throw new ArgumentNullException("loadFilePath", Strings.kError_FilePathEmpty);
			}

			if ( mWorldWrap != null && mWorldWrap.Load(loadFilePath) )
			{
				CreateComponents();
				// Since this is a newly loaded world, we mark as routing data is clean.
				mbRoutingDataNeedsRebuild = false;
				// This drops the cached save game list so GetSaveGameList queries the newly loaded
				// world. Load is the only place the cache is reset.
				mSaveGameFiles = null;
                return true;
			}
			return false;
		}

        public string GetLoadSaveLog()
        {
            return mWorldWrap.GetLoadSaveLog();
        }
        public int GetLoadSaveLogErrorStatus()
        {
            return mWorldWrap.GetLoadSaveLogErrorStatus();
        }

        public override bool Reload()
        {
            if (mWorldWrap != null && mWorldWrap.Reload())
            {
                // RCS state is refreshed only after the wrap has reloaded successfully.
                UpdateRCS();
                return true;
            }
            return false;
        }

		public Vector3 GetCenter()
		{
			if ( mWorldWrap != null )
			{
				return mWorldWrap.GetCenter();
			}

			return Vector3.gZero;
		}

		/// <summary>
		/// Given a specific point in the world, returns height of terrain at at that point
		/// </summary>
		public float GetTerrainHeight(float x, float z)
		{
			if (mWorldWrap != null)
			{
				return mWorldWrap.GetTerrainHeight(x, z);
			}

			return float.NaN;
		}

		/// <summary>
		/// Given a specific point in the world, returns height of terrain at at that point. Unlike the method above,
		/// this one accounts for the water heightMap or the ocean level.
		/// </summary>
		public float GetTerrainHeightAboveWater(float x, float z)
		{
			if (mWorldWrap != null)
			{
				return mWorldWrap.GetTerrainHeightAboveWater(x, z);
			}

			return float.NaN;
		}

		/// <summary>
		/// Given a specific point in the world, returns the normal of the terrain at that point
		/// </summary>
		public Vector3 GetTerrainNormal(float x, float z)
		{
			if (mWorldWrap != null)
			{
				return mWorldWrap.GetTerrainNormal(x, z);
			}

			return Vector3.gZero;
		}

		public Sea GetSea()
		{
			return mSea;
		}

		public WorldTerrain GetTerrain()
		{
			// This returns null without a wrap, even if a WorldTerrain was built earlier.
			if (mWorldWrap != null)
			{
				return mWorldTerrain;
			}

			return null;
		}

		/// <summary>
		/// Updates the world state. MUST be called every-frame!
		/// </summary>
		/// <param name="deltaRealTime">Delta to real time in seconds</param>
		/// <param name="deltaGameTime">Delta to game time in seconds</param>
		public void Update(float deltaRealTime, float deltaGameTime)
		{
			if (mWorldWrap != null)
			{
				mWorldWrap.Update(deltaRealTime, deltaGameTime);
			}
		}

		/// <summary>
		/// Gets the save file path for this world.
		/// </summary>
		public string GetSaveFilePath()
		{
			if (mWorldWrap != null)
			{
				return mWorldWrap.GetSaveFilePath();
			}

			return null;
		}

		public WorldRegistry RegistryDataLayer
		{
			get { return WorldWrap.RegistryDataLayer; }
		}

		/// <summary>
		/// Gets just the file name (without extension nor path) of the save file path.
		/// </summary>
		/// <returns>An empty string if failed.</returns>
		public string GetWorldFileName()
		{
			string saveFilePath = GetSaveFilePath();
			if ( !string.IsNullOrEmpty(saveFilePath) )
			{
				FileInfo fileInfo = new FileInfo(saveFilePath);
				StringBuilder sb  = new StringBuilder(fileInfo.Name);
				sb.Replace(fileInfo.Extension, string.Empty);
				return sb.ToString();
			}

			return string.Empty;
		}
		
        /// <summary>
        /// Gets the world directory for this world.
        /// </summary>
        public string GetWorldDirectory()
        {
            var worldFile = GetSaveFilePath();
            var worldName = GetWorldFileName();
            if (!string.IsNullOrEmpty(worldFile) && !String.IsNullOrEmpty(worldName))
            {
                var worldFileInfo = new FileInfo(worldFile);
                // This is the folder beside the save file, named after it: "Worlds\Foo.world"
                // gives "Worlds\Foo". The result is empty when the world has no save path.
                return Path.Combine(worldFileInfo.DirectoryName, worldName);
            }
            return string.Empty;
        }

		public ObjectManager GetGlobalObjectManager()
		{
			if ( mWorldWrap != null )
			{
				ObjectManagerWrap objMgrWrap = mWorldWrap.GetGlobalObjectManager();
				if ( objMgrWrap != null )
				{
					return CreateObjectManager(objMgrWrap);
				}
			}

			return null;
		}

		public ObjectManager GetActiveObjectManager()
		{
			if ( mWorldWrap != null )
			{
				ObjectManagerWrap objMgrWrap = mWorldWrap.GetActiveObjectManager();
				if ( objMgrWrap != null )
				{
					return CreateObjectManager(objMgrWrap);
				}
			}

			return null;
		}

		public void SetActiveObjectManager(ObjectManager objMgr)
		{
			if ( objMgr == null )
			{
				throw new ArgumentNullException("objMgr", Strings.kError_SetActiveObjMgrNull);
			}

			if ( mWorldWrap != null )
			{
				ObjectManagerWrap objMgrWrap = objMgr.GetWrapObject();
				// A manager without a wrap is silently ignored, and the active manager stays
				// unchanged.
				if ( objMgrWrap != null )
				{
					mWorldWrap.SetActiveObjectManager(objMgrWrap);
				}
			}
		}

		public bool IsValidLotLocation(ref Vector3[] lotCorners)
		{
			// Exactly four corners are required, and any other count returns false. Only x and z
			// are passed on; the height is dropped.
			if ( mWorldWrap != null && lotCorners.Length == 4 )
			{
				// Convert world space to lot space
				Vector2 corner1 = new Vector2(lotCorners[0].x, lotCorners[0].z);
				Vector2 corner2 = new Vector2(lotCorners[1].x, lotCorners[1].z);
				Vector2 corner3 = new Vector2(lotCorners[2].x, lotCorners[2].z);
				Vector2 corner4 = new Vector2(lotCorners[3].x, lotCorners[3].z);
				
				return mWorldWrap.IsValidLotLocation(ref corner1, ref corner2, ref corner3, ref corner4);
			}

			return false;
		}

		/// <summary>
		/// Create a lot for given world. This doesn't add the lot to the world yet, just create it. Once 
		/// CreateNewLot is called, the lot is in edit-mode, meaning changes to the layer/lot/world will
		/// signal the RCS system that its been modified and requires add/edit when saving/committing changes.
		/// </summary>
		public Lot CreateNewLot(ref tNewLotDescription lotDesc)
		{
			if ( mWorldWrap != null )
			{
				LotWrap lotWrap = mWorldWrap.CreateNewLot(ref lotDesc);
				if ( lotWrap != null )
				{
					return new Lot(lotWrap, this);
				}
			}

			return null;
		}

		/// <summary>
		/// Deletes a new lot and destroys any resources held by it.
		/// </summary>
		public void DeleteNewLot(Lot newLot)
		{
			if ( mWorldWrap != null && TryEdit() )
			{
				mWorldWrap.DeleteNewLot(newLot.GetWrapObject() as LotWrap);
			}
		}

		public Layer CreateNewLayer()
		{
			if ( mWorldWrap != null )
			{
				LayerWrap layerWrap = mWorldWrap.CreateNewLayer();
				if ( layerWrap != null )
				{
					return new Layer(layerWrap, this);
				}
			}

			return null;
		}

		/// <summary>
		/// Each call builds a new Layer or Lot wrapper, so every getter using it returns a fresh
		/// object. This class's own callers dispose those objects with using. A wrap that is
		/// neither LayerWrap nor LotWrap yields null.
		/// </summary>
		public ObjectManager CreateObjectManager(ObjectManagerWrap objectManagerWrap)
		{
			if (objectManagerWrap != null)
			{
				if (objectManagerWrap is LayerWrap)
				{
					LayerWrap layerWrap = objectManagerWrap as LayerWrap;
					if (layerWrap != null)
					{
						return new Layer(layerWrap, this);
					}
				}
				else if (objectManagerWrap is LotWrap)
				{
					LotWrap lotWrap = objectManagerWrap as LotWrap;
					if (lotWrap != null)
					{
						return new Lot(lotWrap, this);
					}
				}
			}

			return null;
		}

		public void AddObjectManager(ObjectManager objMgr)
		{
			if (objMgr == null)
			{
				throw new ArgumentNullException("objMgr", Strings.kError_AddNullObjMgr);
			}

			if (mWorldWrap != null)
			{
				// isOkay &= evaluates its right side every time, so every TryEdit below runs even
				// after an earlier one has failed. The manager is added only if all of them
				// succeed.
				bool isOkay = true;

				// Modifying the global or active object manager should NOT mark the file as read-only!
				if (objMgr.Id != 0)
				{
					// A layer with a non-zero Id also needs the world itself editable. A lot with
					// a non-zero Id needs only its parent here, plus the active manager below.
					if (objMgr is Layer)
					{
						isOkay &= TryEdit();
					}

					ObjectManager objMgrParent = objMgr.GetParent();
					if (objMgrParent != null)
					{
						isOkay &= objMgrParent.TryEdit();
						objMgrParent.Dispose();
					}
				}
				else
				{
					// Managers with Id 0 are gated only on the world's own edit rights.
					isOkay &= TryEdit();
				}

				if ( isOkay )
				{
					// Calling lot.TryEdit(), causes another change to be done on the active object manager.
					if (objMgr is Lot)
					{
						using (ObjectManager activeObjectManager = this.GetActiveObjectManager())
						{
							isOkay &= activeObjectManager.TryEdit();
						}
					}

				    // When a check fails, the TryEdit calls that already succeeded keep their
				    // effect. Nothing is rolled back.
				    if (!isOkay)
				    {
				        return;
				    }

				    ObjectManagerWrap objMgrWrap = objMgr.GetWrapObject();
					if (objMgrWrap != null)
					{
						mWorldWrap.AddObjectManager(objMgrWrap);
					}
				}
			}
		}

		public void RemoveObjectManager(ObjectManager objMgr, bool bIgnoreRCS)
		{
			if ( objMgr == null )
			{
				throw new ArgumentNullException("objMgr", Strings.kError_RemoveNullObjMgr);
			}

			if (mWorldWrap != null)
			{
				bool isOkay = true;

				// With bIgnoreRCS the manager is removed without any TryEdit or TryRemove, so this
				// call marks nothing modified or routing dirty.
				if ( !bIgnoreRCS )
				{
					// Removing a lot also needs the world editable. A manager without a parent
					// falls back to the world's TryEdit below.
					if (objMgr is Lot)
					{
						isOkay &= TryEdit();
					}

					ObjectManager objMgrParent = objMgr.GetParent();
					if (objMgrParent != null)
					{
						isOkay &= objMgrParent.TryEdit();
						objMgrParent.Dispose();
					}
					else
					{
						isOkay &= TryEdit();
					}

					// TryRemove runs even if the edit checks above failed, because &= does not
					// short-circuit.
					isOkay &= objMgr.TryRemove();
				}

				if ( isOkay )
				{
					ObjectManagerWrap objMgrWrap = objMgr.GetWrapObject();
					if (objMgrWrap != null)
					{
						mWorldWrap.RemoveObjectManager(objMgrWrap);
					}
				}
			}
		}

		public ObjectManager GetObjectManagerAtIndex( uint index )
		{
			if (mWorldWrap != null)
			{
				ObjectManagerWrap objMgrWrap = mWorldWrap.GetObjectManagerAtIndex(index);
				if ( objMgrWrap != null )
				{
					return CreateObjectManager(objMgrWrap);
				}
			}

			return null;
		}

		public ObjectManager GetObjectManagerGivenId( ulong objMgrId )
		{
			if (mWorldWrap != null)
			{
				ObjectManagerWrap objMgrWrap = mWorldWrap.GetObjectManagerGivenId(objMgrId);
				if ( objMgrWrap != null )
				{
					return CreateObjectManager(objMgrWrap);
				}
			}

			return null;
		}

		public bool MoveLot( Lot lotObj, ref Vector3 pos, float rotation, bool bKeepTerrain )
		{
			// && short-circuits here. The lot's TryEdit runs only after the world's has succeeded,
			// and a null lot or missing wrap skips both.
			if ( lotObj != null && mWorldWrap != null && TryEdit() && lotObj.TryEdit() )
			{
				LotWrap lotWrap = lotObj.GetWrapObject() as LotWrap;
				if ( lotWrap != null )
				{
					return mWorldWrap.MoveLot(lotWrap, ref pos, rotation, bKeepTerrain);
				}
			}

			return false;
		}

		public void OutlineSelectedLot( Lot selectedLotObj )
		{
			if ( mWorldWrap != null && selectedLotObj != null )
			{
				LotWrap selectedLotWrap = selectedLotObj.GetWrapObject() as LotWrap;
				mWorldWrap.OutlineSelectedLot(selectedLotWrap);
			}
		}

		public void OutlineAllLots()
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.OutlineAllLots();
			}
		}

		public Lot GetLotAtLocation(float locationX, float locationZ)
		{
			if ( mWorldWrap != null )
			{
				LotWrap lotWrap = mWorldWrap.GetLotAtLocation(locationX, locationZ);
				if ( lotWrap != null )
				{
					return new Lot(lotWrap, this);
				}
			}

			return null;
		}

		public bool IsWorldPosOnAnyLot(float locationX, float locationZ)
		{
			return ( mWorldWrap != null && mWorldWrap.IsWorldPosOnAnyLot(locationX, locationZ) );
		}

		public Pond GetPondAtVertex(float vertX, float vertZ)
		{
			if ( mWorldWrap != null )
			{
				PondWrap pondWrap = mWorldWrap.GetPondAtVertex(vertX, vertZ);
				if ( pondWrap != null )
				{
					return new Pond(pondWrap, this);
				}
			}

			return null;
		}

		public Pond CreateNewPond()
		{
			if ( mWorldWrap != null )
			{
				PondWrap pondWrap = mWorldWrap.CreateNewPond();
				if ( pondWrap != null )
				{
					return new Pond(pondWrap, this);
				}
			}

			return null;
		}

		public bool AddPond(Pond pondObj)
		{
			if ( pondObj == null )
			{
				throw new ArgumentNullException("pondObj", Strings.kError_AddNullPond);
			}

			if ( mWorldWrap != null && TryEdit() )
			{
				PondWrap pondWrap = pondObj.GetWrapObject();
				if ( pondWrap != null )
				{
					return mWorldWrap.AddPond(pondWrap);
				}
			}
			return false;
		}

		public void RemovePond(Pond pondObj)
		{
			if ( pondObj == null )
			{
				throw new ArgumentNullException("pondObj", Strings.kError_RemoveNullPond);
			}

			if ( mWorldWrap != null && TryEdit() )
			{
				PondWrap pondWrap = pondObj.GetWrapObject();
				if ( pondWrap != null )
				{
					mWorldWrap.RemovePond(pondWrap);
				}
			}
		}

		public Pond GetPondById(uint idx)
		{
			// The index is checked against the pond count first, so an out-of-range index gives
			// null without reaching GetPondById.
			if ( mWorldWrap != null && idx < mWorldWrap.GetPondsCount())
			{
				PondWrap pondWrap = mWorldWrap.GetPondById(idx);
				if ( pondWrap != null )
				{
					return new Pond(pondWrap, this);
				}
			}

			return null;
		}

		public uint GetPondsCount()
		{
			if ( mWorldWrap != null )
			{
				return mWorldWrap.GetPondsCount();
			}

			return 0;
		}

		/// <summary>
		/// Gets the left top and right bottom corners of the pond given pond index and thre returned
		/// coordinates are in voxel-space
		/// </summary>
		public bool GetPondRect(uint pondIdx, ref Vector2 leftTopCorner, ref Vector2 rightBottomCorner)
		{
			return (mWorldWrap != null && mWorldWrap.GetPondRect(pondIdx, ref leftTopCorner, ref rightBottomCorner));
		}

		public void TriggerCloudChange()
		{
			if ( mWorldWrap != null && TryEdit() )
			{
				mWorldWrap.TriggerCloudChange();
			}
		}

		public void StartLayerPaintBrushApply(byte lowestLayerIdx)
		{
			if ( mWorldWrap != null && TryEdit() )
			{
				mWorldWrap.StartLayerPaintBrushApply(lowestLayerIdx);
			}
		}

		public bool ApplyLayerPaintBrush(ref TerrainPaintBrushParams brushParams, uint paintModes)
		{
			if (mWorldWrap != null && TryEdit())
			{
				return mWorldWrap.ApplyLayerPaintBrush(ref brushParams, paintModes);
			}
			return false;
		}

		public void FinishLayerPaintBrushApply()
		{
			if ( mWorldWrap != null && TryEdit() )
			{
				mWorldWrap.FinishLayerPaintBrushApply();
			}
		}

		public void StartMaskPaint()
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.StartMaskPaint();
			}
		}

		public void ApplyMaskPaint(ref TerrainPaintBrushParams brushParams)
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.ApplyMaskPaint(ref brushParams);
			}
		}

		public void FinishMaskPaint()
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.FinishMaskPaint();
			}
		}

		public void StartRoutableSurfacePaint()
		{
			if ( mWorldWrap != null && TryEdit() )
			{
				mWorldWrap.StartRoutableSurfacePaint();
			}
		}

		public void ApplyRoutableSurfacePaint(ref TerrainPaintBrushParams brushParams)
		{
			if ( mWorldWrap != null && TryEdit() )
			{
				mWorldWrap.ApplyRoutableSurfacePaint(ref brushParams);
			}
		}

		public void FinishRoutableSurfacePaint()
		{
			if ( mWorldWrap != null && TryEdit() )
			{
				mWorldWrap.FinishRoutableSurfacePaint();
			}
		}

		public void SetRoutableSurfaceVisible(bool bVisible)
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.SetRoutableSurfaceVisible(bVisible);
			}
		}

		public void UndoLayerPaint()
		{
			if ( mWorldWrap != null && TryEdit() )
			{
				mWorldWrap.UndoLayerPaint();
			}
		}

		public void RedoLayerPaint()
		{
			if ( mWorldWrap != null && TryEdit() )
			{
				mWorldWrap.RedoLayerPaint();
			}
		}

		public bool SetGridActive(bool bActive)
		{
			return (mWorldWrap != null && mWorldWrap.SetGridActive(bActive));
		}

		public void ShowPhysicallyUnroutableTerrain(bool bShow)
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.ShowPhysicallyUnroutableTerrain(bShow);
			}
		}

		public void SetRoutableSurfaceOpacity(float opacity)
		{
			if (mWorldWrap != null)
			{
				mWorldWrap.SetRoutableSurfaceOpacity(opacity);
			}
		}

		public int GetGridRotationAngle()
		{
			return (mWorldWrap.GetGridRotationAngle());
		}

		public void SetGridRotationAngle(int newAngle)
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.SetGridRotationAngle(newAngle);
			}
		}

		public bool GetSnapToCenterPosition(Vector3 curPos, ref Vector3 snapPos)
		{
			return (mWorldWrap != null && mWorldWrap.GetSnapPosition(curPos, ref snapPos, true));
		}

		public bool GetSnapToGridPosition(Vector3 curPos, ref Vector3 snapPos)
		{
			return (mWorldWrap != null && mWorldWrap.GetSnapPosition(curPos, ref snapPos, false));
		}

		public bool GetSnapToLotPosition(Lot pSelectedLot, ref Vector3 curpos, float threshold, float lotRadius)
		{
			return (mWorldWrap != null && mWorldWrap.GetSnapToLotPosition(pSelectedLot.GetWrapObject(), ref curpos, threshold, lotRadius));
		}

		public void InvertMaskWeight()
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.InvertMaskWeight();
			}
		}

		public void ShowBrushVisual(bool bShow)
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.ShowBrushVisual(bShow);
			}
		}

		public void SetBrushVisualPos(float posX, float posZ)
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.SetBrushVisualPos(posX, posZ);
			}
		}

		public void SetBrushVisualSize(float size)
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.SetBrushVisualSize(size);
			}
		}

		public void SetBrushVisualShape(int shapeId)
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.SetBrushVisualShape(shapeId);
			}
		}

		public void ShowChunkBoundaries(bool bShow)
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.ShowChunkBoundaries(bShow);
			}
		}

		/// <summary>
		/// This method recursively calls the modified check to all children of the world to see if any of them
		/// have been modified
		/// </summary>
		public bool IsModified()
		{
			// World
			if (mWorldWrap.IsModified())
			{
				/*
				 *		Any changes to world (often nonscene graph changes) mark the entire world as modified.
				 *		Otherwise we end up either saving too little OR saving too alot.
				 */
				return true;
			}

			// Layers
			uint NumLayers = NumberObjectManagers;
			// The loop stops at the first modified manager. Each wrapper is disposed before the
			// next index is fetched.
			for (uint i = 0; i < NumLayers; i++)
			{
				using (ObjectManager objMgr = GetObjectManagerAtIndex(i))
				{
					if (objMgr != null && objMgr.IsModified() )
					{
						return true;
					}
				}
			}

			// Global object manager
			using (ObjectManager globalObjManager = GetGlobalObjectManager())
			{
				if (globalObjManager != null && globalObjManager.IsModified() )
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Checks if routing is dirty and needs a new build. 
		/// </summary>
		/// <remarks>
		/// The current design of WorldBuilder is designed around marking all files dirty at once. Since it
		/// is reasonable to assume there is ONLY edits first. In the Create-View, routing needs to be console command. The world as whole
		/// is only marked dirty and not the routing individually.
		/// </remarks>
		public bool RoutingDataNeedsRebuild()
		{
			// Both conditions are needed. The flag alone stays set after any TryEdit, while
			// IsModified covers the world and every object manager. A new or freshly loaded world
			// starts with the flag false.
			return IsModified() && mbRoutingDataNeedsRebuild;
		}

		public void MarkRoutingDataDirty()
		{
			mbRoutingDataNeedsRebuild = true;
		}

		/// <summary>
		/// Gets the save game files saved in this world. If there are none,
		/// returns null.
		/// </summary>
		public string[] GetSaveGameList()
		{
			if (mWorldWrap != null)
			{
				// A null result from the wrap is not cached and is queried again on the next call.
				// A non-null list stays cached until Load.
				if (mSaveGameFiles == null)
				{
					mSaveGameFiles = mWorldWrap.GetSaveGameList();
				}
				return mSaveGameFiles;
			}
			return null;
		}
		#endregion

        public bool IsUsingSinglePackedFile()
        {
            // Reports true when there is no wrap.
            return (mWorldWrap == null || mWorldWrap.IsUsingSinglePackedFile());
        }

        public static bool IsSinglePackedWorldFile(string world)
        {
            return WorldWrap.IsSinglePackedWorldFile(world);
        }

		#region Camera methods
		/// <summary>
		/// This method deals moving the current world's camera so that the target position is
		/// in the center of the world view.
		/// </summary>
		public bool RequestCameraMove(ref Vector3 targetPos, float objBSphereRadius)
		{
			if (mWorldWrap != null)
			{
				mWorldWrap.RequestCameraMove(ref targetPos, objBSphereRadius);
			}
			return false;
		}
		/// <summary>
		/// This method gets the current position of the world's camera and its target position.
		/// </summary>
		public bool GetCameraParams(ref Vector3 cameraPos, ref Vector3 targetPos)
		{
			if (mWorldWrap != null)
			{
				mWorldWrap.GetCameraParams(ref cameraPos, ref targetPos);
			}
			return false;
		}
		/// <summary>
		/// This method sets the current position of the world's camera and its target position.
		/// </summary>
		public bool SetCameraParams(ref Vector3 cameraPos, ref Vector3 targetPos)
		{
			if (mWorldWrap != null)
			{
				mWorldWrap.SetCameraParams(ref cameraPos, ref targetPos);
			}
			return false;
		}
		#endregion

		/// <summary>
		/// Releases DB control of all opened Sims3SF files.
		/// </summary>
		private void ShutdownWorldDB()
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.ShutdownWorldDB();
			}
		}

		/// <summary>
		/// Initializes WorldDB and sets all opened files database file names from <paramref name="dbFileName"/>.
		/// </summary>
		private void LoadWorldDB(string dbFileName)
		{
			if (string.IsNullOrEmpty(dbFileName))
			{
				throw new ArgumentNullException("dbFileName", Strings.kError_LoadDBFileNameNull);
			}

			if (mWorldWrap != null)
			{
				mWorldWrap.LoadWorldDB(dbFileName);
			}
		}

		/// <summary>
		/// Turns the road lock-edit-mode on/off for the given road
		/// </summary>
		public void LockRoadObject(RoadObject roadObj, bool bLock)
		{
			if (mWorldWrap != null && TryEdit())
			{
				Log.gInfo(kLogCategory, Strings.kInfo_LockRoad);
				mWorldWrap.LockRoadObject(roadObj, bLock);
			}
		}

		/// <summary>
		/// Undocumented draw the routing data on top of everything else.
		/// </summary>
		public void DrawRoutingData()
		{
			if (mWorldWrap != null)
			{
				mWorldWrap.DrawRoutingData();
			}
		}

		/// <summary>
		/// Rebuilds the routing data.
		/// </summary>
		public void RebuildRoutingData()
		{
			// TryEdit sets mbRoutingDataNeedsRebuild to true, so the flag must be cleared after
			// TryEdit and after the rebuild. Clearing it earlier would be undone. If TryEdit
			// fails, nothing is rebuilt and the flag stays set.
			if (mWorldWrap != null && TryEdit())
			{
				mWorldWrap.RebuildRoutingData();

				// We just rebuild the routing data. It is not dirty anymore.
				mbRoutingDataNeedsRebuild = false;
			}
		}

        /// <summary>
        /// Instantiates the swarm renderer so we can debug it.
        /// </summary>
        public void ActivateSwarmRenderer()
        {
            if (mWorldWrap != null)
            {
                mWorldWrap.ActivateSwarmRenderer();
            }
        }

        /// <summary>
        /// Set the string table key or ID for the DETAILS section of the TRAVEL window instead of being 
        /// directly taking input from the user.
        /// </summary>
        public void SetLocalizedDetailsKey(string stringKey)
        {
            if (mWorldWrap != null && TryEdit())
            {
                mWorldWrap.SetLocalizedDetailsKey(stringKey);
            }
        }

        /// <summary>
        /// Get the string table key or ID for the DETAILS section of the TRAVEL window instead of being 
        /// directly taking input from the user.
        /// </summary>
        public string GetLocalizedDetailsKey()
        {
            if (mWorldWrap != null)
            {
                return mWorldWrap.GetLocalizedDetailsKey();
            }
            return string.Empty;
        }

        /// <summary>
        /// Set the string table key or ID for the world name in the TRAVEL window instead of being 
        /// directly taking input from the user.
        /// </summary>
        public void SetLocalizedNameKey(string stringKey)
        {
            if (mWorldWrap != null && TryEdit())
            {
                mWorldWrap.SetLocalizedNameKey(stringKey);
            }
        }

        /// <summary>
        /// Get the string table key or ID for the world name in the TRAVEL window instead of being 
        /// directly taking input from the user.
        /// </summary>
        public string GetLocalizedNameKey()
        {
            if (mWorldWrap != null)
            {
                return mWorldWrap.GetLocalizedNameKey();
            }
            return string.Empty;
        }

		/// <summary>
		/// Set the file path to the custom thumbnail .jpg
		/// </summary>
		public void SetThumbnailFilePath(string filePath)
		{
			if (mWorldWrap != null && TryEdit())
			{
				mWorldWrap.SetThumbnailFilePath(filePath);
			}
		}

		/// <summary>
		/// Gets the file path to the custom thumbnail jpg file.
		/// </summary>
		public string GetThumbnailFilePath()
		{
			if (mWorldWrap != null)
			{
				return mWorldWrap.GetThumbnailFilePath();
			}
			return string.Empty;
		}

		/// <summary>
		/// Sets the WorldName used as the preset, LocalizedName will reset when
		/// WorldName changes.
		/// </summary>
		public void SetWorldName(WorldName name)
		{
			if (mWorldWrap != null && TryEdit())
			{
				mWorldWrap.SetWorldName(name);
			}
		}

		/// <summary>
		/// Gets the WorldName used by preset names<br/>
		/// Result will be -1 in the event of an error.
		/// </summary>
		public WorldName GetWorldName()
		{
			if (mWorldWrap != null)
			{
				return mWorldWrap.GetWorldName();
			}
			// unchecked lets -1 convert even if the enum's underlying type is unsigned. The value
			// marks the no-wrap case. GetWorldType uses the same convention.
			return unchecked((WorldName)(-1));
		}

		public void SetWorldType(WorldType type)
		{
			if (mWorldWrap != null && TryEdit())
			{
				mWorldWrap.SetWorldType(type);
			}
		}

		public WorldType GetWorldType()
		{
			if (mWorldWrap != null)
			{
				return mWorldWrap.GetWorldType();
			}
			return unchecked((WorldType)(-1));
		}

		public void EnableFog(bool bEnable)
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.EnableFog(bEnable);
			}
		}

		public bool IsFogEnabled()
		{
			return ( mWorldWrap != null && mWorldWrap.IsFogEnabled() );
		}

		/// <summary>
		/// Adds a file to the delete list. This function is used by Layer objects.
		/// </summary>
		internal void AddDeletedObjMgr(string filePath)
		{
			// Empty paths and duplicates are ignored, so each file appears once in the delete
			// list.
			if (!string.IsNullOrEmpty(filePath) && !mDeletedObjMgrs.Contains(filePath))
			{
				mDeletedObjMgrs.Add(filePath);
			}
		}

		/// <summary>
		/// Cast ray from the camera into the world in search of something that is picked.
		/// </summary>
		public static bool Pick(int screenX, int screenY, CollisionLayer collisionLayer, ref RayCastHit rayHit)
		{
			return WorldWrap.Pick(screenX, screenY, collisionLayer, ref rayHit, false);
		}

		public static bool Pick(int screenX, int screenY, CollisionLayer collisionLayer, ref RayCastHit rayHit, bool bTryPickWater)
		{
			return WorldWrap.Pick(screenX, screenY, collisionLayer, ref rayHit, bTryPickWater);
		}

		public static bool GetScreenCoordinates(ref Vector3 worldPos, ref Vector2 screenPos)
		{
			return (WorldWrap.GetScreenCoordinates(ref worldPos, ref screenPos));
		}

		/// <summary>
		/// Clears the specified ObjectManager area of any GameObject
		/// Instances and imports a new set of GameObject Instances from the specified SaveGame
		/// </summary>
		public static bool ImportFromSaveGame(ObjectManager objMgr, string saveGameName)
		{
			if ( !string.IsNullOrEmpty(saveGameName) && objMgr != null && objMgr.TryEdit() )
			{
				return WorldWrap.ImportFromSaveGame(objMgr.GetWrapObject(), saveGameName);
			}

			return false;
		}

		/// <summary>
		/// Removes GameObject Instances from the Simulation
		/// </summary>
		public static bool DestroyGameObject( GameObject gameObject )
		{
			if (gameObject != null)
			{
				return WorldWrap.DestroyGameObject(gameObject);
			}

			return false;
		}

		public static bool ExportWorld(string fileName, string sims3ptPath, Dictionary<string/*Language Code*/, string> names, Dictionary<string/*Language Code*/, string> desc, uint catFlags, uint epMode, bool packageOnly, bool isUserMode)
		{
			string tempPackageFile = string.Empty;
			// Resources are repacked only outside user mode.
			bool repackResources = !isUserMode;
			
			try
			{
				// The temp file takes the output's file name in the system temp folder. The
				// finally block deletes it whatever the outcome.
				tempPackageFile = Path.Combine(Path.GetTempPath(), Path.GetFileName(fileName));

				// Package the world.
				Sims3WorldPackagerCmd packagerCmd = new Sims3WorldPackagerCmd();
				Sims3WorldPackagerCmd.ErrorCodes errCode = packagerCmd.Run(fileName, tempPackageFile, sims3ptPath, string.Empty, true, repackResources);
				if (errCode != Sims3WorldPackagerCmd.ErrorCodes.kSuccess)
				{
					Log.gError("ExportWorld", "Packager failed with error code {0}", errCode);
					return false;
				}

				if (packageOnly)
				{
					// We only packaged the world. Do not create DBPF container.
					string outputFile = Path.GetDirectoryName(fileName) + "\\" + Path.GetFileNameWithoutExtension(fileName) + "_packaged" + Path.GetExtension(fileName);
					File.Copy(tempPackageFile, outputFile);
					File.Delete(tempPackageFile);
					return true;
				}
				else
				{
                    string projectName = string.Empty;
                    string simDescription = string.Empty;
                    if (isUserMode)
                    {
                        projectName = Path.GetFileNameWithoutExtension(fileName);
                        // User mode takes the name key stored in the world file rather than the
                        // names dictionary.
                        simDescription = GetLocalizedNameKey(fileName);
                    }
                    else
				    // Create DBPF container.
				    {
					    // Both dictionaries must hold an "ENG_US" entry. A missing key throws
					    // KeyNotFoundException, which the catch below turns into false.
					    projectName = desc["ENG_US"];
                        simDescription = names["ENG_US"];
				    }

                    return ContentManager.ExportWorld(tempPackageFile, simDescription, projectName, names, desc, catFlags, epMode, isUserMode);
				}
			}
			catch (Exception e)
			{
				Log.gError("ExportWorld", e.ToString());
			}
			finally
			{
				// Always delete temporary files.
				try
				{
					if (File.Exists(tempPackageFile))
					{
						File.Delete(tempPackageFile);
					}
				}
				catch (Exception)
				{
				}
			}

			return false;
		}

        public static string GetLocalizedNameKey(string worldFile)
        {
            return WorldWrap.GetLocalizedNameKey(worldFile);
        }

        public static string GetLocalizedDetailsKey(string worldFile)
        {
            return WorldWrap.GetLocalizedDetailsKey(worldFile);
        }

        public static string GetThumbnailFilePath(string worldFile)
        {
            return WorldWrap.GetThumbnailFilePath(worldFile);
        }

        public static bool IsThumbnailValid(string worldFile)
        {
            return WorldWrap.IsThumbnailValid(worldFile);
        }

        public static PackageId GetPackageId(string worldFile)
        {
            return WorldWrap.GetPackageId(worldFile);
        }

		public void Dispose()
		{
			if ( mWorldWrap != null )
			{
				mWorldWrap.Dispose();
			}
		}

		public override void InitRCS()
		{
			if ( !EnableRCS )
			{
				return;
			}

			// This runs only when the world is not yet editable and a revision control object
			// exists.
			if (!IsEditable && RCSControl != null)
			{
				Log.gDebug(WorldBuilderMainForm.kLogCategory, "Initializing RCS for the world");

				string saveFilePath = GetSaveFilePath();
				string[] filePathArr = null;
				string changeListDescription = RCSControl.DefaultChangeListDescription;
				// The change list is named after the save file without its extension. An unsaved
				// world passes a null file list and the default description.
				if (!string.IsNullOrEmpty(saveFilePath))
				{
					FileInfo fileInfo = new FileInfo(saveFilePath);
					changeListDescription = fileInfo.Name;
					changeListDescription = changeListDescription.Replace(fileInfo.Extension, string.Empty);
					filePathArr = new[] { saveFilePath };
				}

				InitRCS(RCSControl, filePathArr, changeListDescription);

				// Init global and active object managers
				using (ObjectManager objMgr = GetGlobalObjectManager())
				{
					if (objMgr != null)
					{
						objMgr.InitRCS();
					}
				}

				// Init layers
				uint nLayers = NumberObjectManagers;
				for (uint i = 0; i < nLayers; i++)
				{
					using (ObjectManager objMgr = GetObjectManagerAtIndex(i))
					{
						if (objMgr != null)
						{
							objMgr.InitRCS();
						}
					}
				}

				Log.gDebug(WorldBuilderMainForm.kLogCategory, "Completed Initializing RCS for the world");
			}
		}

		public override void UpdateRCS()
		{
			if ( !EnableRCS || !IsRCSInited )
			{
				return;
			}

			Log.gDebug(WorldBuilderMainForm.kLogCategory, "Updating RCS for the world");

			string saveFilePath = GetSaveFilePath();
			string[] filePathArr = null;
			string changeListDescription = RCSControl.DefaultChangeListDescription;
			if (!string.IsNullOrEmpty(saveFilePath))
			{
				FileInfo fileInfo = new FileInfo(saveFilePath);
				changeListDescription = fileInfo.Name;
				changeListDescription = changeListDescription.Replace(fileInfo.Extension, string.Empty);
				filePathArr = new[] { saveFilePath };
			}

			UpdateRCS(RCSControl, filePathArr, changeListDescription);

			// Update global and active object managers
			using (ObjectManager objMgr = GetGlobalObjectManager())
			{
				if (objMgr != null)
				{
					objMgr.UpdateRCS();
				}
			}

			// Update layers
			uint nLayers = NumberObjectManagers;
			for (uint i = 0; i < nLayers; i++)
			{
				using (ObjectManager objMgr = GetObjectManagerAtIndex(i))
				{
					if (objMgr != null)
					{
						objMgr.UpdateRCS();
					}
				}
			}

			Log.gDebug(WorldBuilderMainForm.kLogCategory, "Completed Updating RCS for the world");
		}

		public override void ShutdownRCS()
		{
			Log.gDebug(WorldBuilderMainForm.kLogCategory, "ShutdownRCS for the world");

			// Shut down global and active object managers
			using (ObjectManager objMgr = GetGlobalObjectManager())
			{
				if (objMgr != null)
				{
					objMgr.ShutdownRCS();
				}
			}

			// Shut down layers
			uint nLayers = NumberObjectManagers;
			for (uint i = 0; i < nLayers; i++)
			{
				using (ObjectManager objMgr = GetObjectManagerAtIndex(i))
				{
					if (objMgr != null)
					{
						objMgr.ShutdownRCS();
					}
				}
			}

			// Child managers are shut down before the world's own RCS state.
			base.ShutdownRCS();
		}

		public override bool TryEdit()
		{
			// Edits are allowed without asking revision control when the world is already
			// editable, RCS is not initialized, or RCS is disabled. Only otherwise is the base
			// check-out attempted.
			bool result = IsEditable || !IsRCSInited || !EnableRCS;
			if ( !result )
			{
				result = base.TryEdit();
			}

            // Every successful TryEdit marks the world modified and the routing data dirty, even
            // if nothing is changed afterwards. Methods that skip TryEdit, such as mask painting,
            // leave both untouched.
            if (result && mWorldWrap != null)
            {
                mWorldWrap.SetModified();
                mbRoutingDataNeedsRebuild = true;
            }

			return result;
		}

		public override bool TryAdd()
		{
			// Without RCS, every add is reported as successful.
			if ( !EnableRCS || !IsRCSInited )
			{
				return true;
			}

			bool result = base.TryAdd();

			using (ObjectManager objMgr = GetGlobalObjectManager())
			{
				if (objMgr != null)
				{
					// &= keeps going after a failure, so every manager is still offered for add.
					result &= objMgr.TryAdd();
				}
			}

			// Add layers
			uint nLayers = NumberObjectManagers;
			for (uint i = 0; i < nLayers; i++)
			{
				using (ObjectManager objMgr = GetObjectManagerAtIndex(i))
				{
					if (objMgr != null)
					{
						result &= objMgr.TryAdd();
					}
				}
			}

			return result;
		}

		public override void OnRevertChangeList()
		{
			// This is paired with OnChangeListReverted, which reopens the database from the save
			// path after the revert.
			ShutdownWorldDB();
		}

		public override void OnChangeListReverted()
		{
			// Reload DataBase.
			string newSaveFile = GetSaveFilePath();
			LoadWorldDB(newSaveFile);
		}

		protected override void ReleaseFilesLock()
		{
			// Release world database's lock on all opened files.
			ShutdownWorldDB();
		}

		protected override void RegainFilesLock()
		{
			// Reload DataBase.
			string newSaveFile = GetSaveFilePath();

			// An unsaved world reopens the database from its first source file instead.
			if ( string.IsNullOrEmpty(newSaveFile) )
			{
				newSaveFile = SourceFiles[0];
			}

			LoadWorldDB(newSaveFile);
		}

		protected override bool SyncToHead()
		{
			bool result = base.SyncToHead();

			if ( result )
			{
				// Also sync newly added files under the world directory.
				StringBuilder sb = new StringBuilder(GetWorldDirectory());
				// For an unsaved world, GetWorldDirectory is empty and the path becomes just the
				// separator followed by "...".
				sb.Append(Path.DirectorySeparatorChar);
				sb.Append("...");
				RCSControl.SyncNewlyAddedFiles(sb.ToString());
			}
			
			return result;
		}

		/// <summary>
		/// Copies the current world files into a backup folder
		/// </summary>
        private static bool BackupWorld(string worldFilePath, List<string> oldBackups)
        {
            DirectoryInfo backupFolder = null;
            try
            {
                var world = System.IO.Path.GetFileNameWithoutExtension(worldFilePath);
                // Backup folders sit beside the world file, named
                // "<world>_Bkp_MM-dd-yyyy_HH-mm-ss" in local time, with a resolution of one
                // second.
                var backupName = string.Format("{0}_Bkp_{1:MM-dd-yyyy_HH-mm-ss}", world, DateTime.Now);
                var parentFolder = System.IO.Path.GetDirectoryName(worldFilePath);
                var backupPath = System.IO.Path.Combine(parentFolder, backupName);

                Log.gInfo(kLogCategory, Strings.kInfo_BackupWorld, worldFilePath, backupPath);
                var lotFolder = new DirectoryInfo(System.IO.Path.Combine(parentFolder, world));
                // Nothing is backed up unless both the world file and its same-named folder exist.
                if (!File.Exists(worldFilePath) || !lotFolder.Exists)
                {
                    Log.gError(kLogCategory, Strings.kError_BackupWorld_DoesNotExist, worldFilePath);
                    return false;
                }

                //create a new folder for backup
                backupFolder = Directory.CreateDirectory(backupPath);
                if (backupFolder == null)
                {
                    Log.gInfo(kLogCategory, Strings.kError_BackupWorld_CreateDir, worldFilePath, backupPath);
                    return false;
                }
				
                // backup world file
                var newWorldFile = System.IO.Path.Combine(backupPath, System.IO.Path.GetFileName(worldFilePath));
                File.Copy(worldFilePath, newWorldFile, true);

                //backup lot files, there's no other files in the folder as yet, but if there are
                // more files in future then we would need to create backup of the subfolders too.
                var lotBackupFolder = backupFolder.CreateSubdirectory(world);
                CopyAll(lotFolder, lotBackupFolder);

                Log.gInfo(kLogCategory, Strings.kInfo_BackupWorld_Success, worldFilePath, backupPath);

                // check if number of backups has exceeded the max limit, if so populate oldBackups
                // with the oldest backup folders
                oldBackups.Clear();
                // The limit comes from the WorldBuilder/NoOfBackups config value, default 5, and
                // counts the backup just made. With 7 matching folders, the 2 oldest are returned.
                // This method never deletes them itself.
                var maxBackupCount = ConfigRegistry.GetValueAsInt32("WorldBuilder", "NoOfBackups", 5);
                var worldBackupPattern = world + "_Bkp_*_*";
                var backups = Directory.GetDirectories(parentFolder, worldBackupPattern, SearchOption.TopDirectoryOnly);
                if (null != backups && backups.Length > maxBackupCount)
                {
                    Comparison<string> sortFunc = (backup1, backup2) =>
                    {
                        var dirInfo1 = new DirectoryInfo(backup1);
                        var dirInfo2 = new DirectoryInfo(backup2);

                        // For world "Foo" the pattern "Foo_Bkp_*_*" has length 11. Minus 3 gives
                        // 8, the length of "Foo_Bkp_", so the substring is just the timestamp.
                        var time1Str = dirInfo1.Name.Substring(worldBackupPattern.Length - 3);
                        var time2Str = dirInfo2.Name.Substring(worldBackupPattern.Length - 3);

                        DateTime time1;
                        // A name that does not parse leaves the time at DateTime.MinValue, so it
                        // sorts as oldest and is the first offered for deletion.
                        DateTime.TryParseExact(
                            time1Str, "MM-dd-yyyy_HH-mm-ss", null, DateTimeStyles.AssumeLocal, out time1);
                        DateTime time2;
                        DateTime.TryParseExact(
                            time2Str, "MM-dd-yyyy_HH-mm-ss", null, DateTimeStyles.AssumeLocal, out time2);
                        
                        return DateTime.Compare(time1, time2);
                    };
                    Array.Sort(backups, sortFunc);
                    
                    for (var backupIdx = 0; backupIdx < backups.Length - maxBackupCount; backupIdx++)
                    {
                        oldBackups.Add(backups[backupIdx]);   
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Log.gError(kLogCategory, Strings.kError_BackupWorld, worldFilePath, e.Message);
                // Any failure removes the partly written backup folder and returns false, so Save
                // shows no prompt.
                if ( backupFolder != null && backupFolder.Exists )
                {
					backupFolder.Delete(true);
                }
                return false;
            }
        }

        private static void CopyAll(DirectoryInfo src, DirectoryInfo dst)
        {
            if (src == null || !src.Exists || dst == null)
            {
                throw new ArgumentNullException(Strings.kError_BackupWorld_Copy);
            }

            if (!dst.Exists)
            {
                dst.Create();
            }

            // Copy subfiles
            foreach (var file in src.GetFiles())
            {
                // CopyTo does not overwrite, so a file that already exists in the destination
                // throws.
                file.CopyTo(Path.Combine(dst.FullName, file.Name));
            }

            // Copy subdirs
            foreach (var dir in src.GetDirectories())
            {
                var dstSubDir = dst.CreateSubdirectory(dir.Name);
                // Recursion copies the whole tree under src, not just its top level.
                CopyAll(dir, dstSubDir);
            }
        }
    }
}
