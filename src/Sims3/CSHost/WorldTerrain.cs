using System;
using System.Collections.Generic;

using Sims3.SimIFace;
using ToolUtil.RevisionControl;
using WorldBuilderCS;
using Sims3.RevisionControl;
using Vector2 = Sims3.Math.Vector2;
using Vector3 = Sims3.Math.Vector3;
using Localization = WorldBuilderCS.Localization;

namespace Sims3.CSHost
{
    /// <summary>
    /// The WorldTerrain class encapsulates game functionality provided by the management class WorldTerrainWrap.
    /// It contains several utility routines, and provides abstraction from the RevisionController.
    /// </summary>
	public class WorldTerrain : RevisionControlObject
	{
        /// <summary>
        /// A set of texture categories, each associated with a road/sidewalk/crosswalk
        /// </summary>
		public enum RoadTextureTypes
		{
            /// <summary>
            /// Values are passed to the wrap as a uint via a cast, so they depend on the explicit 0
            /// start and sequential order. kStreetTexture is 0 and kSidewalkOpacityTexture is 6,
            /// which makes kNumTextureTypes 7. It is a count, not a texture type. Inserting or
            /// reordering members changes the numbers the wrap receives.
            /// </summary>
            kStreetTexture = 0,
			kSidewalkTexture,
			kSidewalkCornerTexture,
            kCrosswalkTexture,
            kStreetDetailTexture,
            kStickerTexture,
            kSidewalkOpacityTexture,
            kNumTextureTypes
        }

		World mWorld;
		WorldTerrainWrap mTerrainWrap;


		#region Properties

        /// <summary>
        /// Set's/Get's the texture that is used by straight street segments.
        /// </summary>
		public uint DefaultStreetAtlasEntry
		{
			// Returns 0 when there is no wrap. The setter only applies the value after TryEdit
			// succeeds, so a refused edit silently keeps the old entry.
			get { return ( mTerrainWrap != null ? mTerrainWrap.DefaultStreetAtlasEntry : 0); }
			set { if ( mTerrainWrap != null && TryEdit() ) { mTerrainWrap.DefaultStreetAtlasEntry = value; } }
		}

        /// <summary>
        /// Set's/Get's the texture that is used by straight sidewalk segments.
        /// </summary>
		public uint DefaultSidewalkAtlasEntry
		{
			get { return ( mTerrainWrap != null ? mTerrainWrap.DefaultSidewalkAtlasEntry : 0); }
			set { if ( mTerrainWrap != null && TryEdit() ) { mTerrainWrap.DefaultSidewalkAtlasEntry = value; } }
		}

        /// <summary>
        /// Set's/Get's the current LOD Distance Factor
        /// </summary>
		public uint LODDistanceFactor
		{
			// With no wrap this returns 1, not 0, unlike the other numeric getters.
			get { return (mTerrainWrap != null ? mTerrainWrap.LODDistanceFactor : 1); }
			// Unlike the atlas-entry setters, this does not call TryEdit, so it takes effect even
			// when the world cannot be edited.
			set { if (mTerrainWrap != null) { mTerrainWrap.LODDistanceFactor = value; } }
		}

		#endregion

		#region Methods

        /// <summary>
        /// Establishes connections with the class it encapsulates and the parent world object
        /// </summary>
        /// <param name="wrapObj">The class this class encapsulates</param>
        /// <param name="worldObj">The parent world object</param>
        public WorldTerrain(WorldTerrainWrap wrapObj, World worldObj)
        {
            // Either argument may be null. A null wrap makes the object inert: getters return
            // their defaults (0, 1, null or String.Empty), setters do nothing, and creators return
            // null. A non-null wrap needs a non-null world, because TryEdit dereferences it.
            mWorld = worldObj;
            mTerrainWrap = wrapObj;
        }

        /// <summary>
        /// Marks y-axis min/max of rectangle register at the mouse cursor as dirty
        /// for subsequent update
        /// </summary>
        /// <param name="x">Cursor x position</param>
        /// <param name="z">Cursor z position</param>
		public void Update(float x, float z)
		{
            if (mTerrainWrap != null)
            {
                // This only marks an area for later update and does not call TryEdit.
                mTerrainWrap.Update(x, z);
            }
        }

        /// <summary>
        /// Manually manipulate a terrain heightmap in one or more regions using brush.
        /// </summary>
        /// <param name="brushParams">Brush parameters</param>
        public void ApplyBrush(ref HeightMapBrushParameters brushParams)
        {
            // The wrap is checked before TryEdit, so no edit is requested from the world when
            // there is no terrain to change. Because && short-circuits, the wrap is only touched
            // after the edit has been granted. The same order is used by every edit-gated member
            // below.
            if ( mTerrainWrap != null && TryEdit() )
            {
                mTerrainWrap.ApplyBrush(ref brushParams);
            }
        }

        /// <summary>
        /// Do a full backup of current heightmap data
        /// </summary>
        public void BackupCurrentHeightData()
        {
            if (mTerrainWrap != null && TryEdit())
            {
                // Edit-gated. With no wrap or a refused edit, no backup is taken.
                mTerrainWrap.BackupCurrentHeightData();
            }
        }

        /// <summary>
        /// Do a full backup of the updated heightmap data
        /// if some terrain heightmap has been sculpted.
        /// </summary>
        public void BackupUpdatedHeightData()
        {
            if (mTerrainWrap != null && TryEdit())
            {
                mTerrainWrap.BackupUpdatedHeightData();
            }
        }

        /// <summary>
        /// Undo one sculpt operation
        /// </summary>
        public void UndoHeightData()
        {
            // Edit-gated like the sculpt itself, so undo and redo are refused whenever the world
            // cannot be edited.
            if (mTerrainWrap != null && TryEdit())
            {
                mTerrainWrap.UndoHeightData();
            }
        }

        /// <summary>
        /// Redo one sculpt operation
        /// </summary>
        public void RedoHeightData()
        {
            if (mTerrainWrap != null && TryEdit())
            {
                mTerrainWrap.RedoHeightData();
            }
        }

        /// <summary>
        /// Enables the automatic cleanup of old sculpts
        /// </summary>
        public void SetUndoStackLimit(int limit)
        {
            if (mTerrainWrap != null)
            {
                // Not edit-gated. It configures the undo history rather than the terrain itself.
                mTerrainWrap.SetUndoStackLimit(limit);
            }
        }

        /// <summary>
        /// Disables the automatic cleanup of old sculpts.
        /// There are a few potential memory problems with using this functionality,
        /// so use with caution.
        /// </summary>
        public void RemoveUndoStackLimit()
        {
            if (mTerrainWrap != null)
            {
                // Not edit-gated. After this call, old sculpts are no longer removed
                // automatically.
                mTerrainWrap.RemoveUndoStackLimit();
            }
        }

		/// <summary>
		/// Get the total number of brush types loaded
		/// </summary>
		/// <returns>The total number of brush types loaded</returns>
		public static UInt32 GetBrushCount()
		{
			// Static: this goes straight to WorldTerrainWrap and works without a WorldTerrain
			// instance or a world. The same applies to the other brush helpers below.
			return WorldTerrainWrap.GetBrushCount();
		}

		/// <summary>
		/// Get a brushID for the brushes stored in the BrushList object.
		/// </summary>
		/// <param name="brushIndex">The bush index to request the brushID for</param>
		/// <returns>The brushID that corresponds to the brush at the given index in the BrushList</returns>
		public static UInt32 GetBrushID(UInt32 brushIndex)
		{
			return WorldTerrainWrap.GetBrushID(brushIndex);
		}

		/// <summary>
		/// Set the brush path.
		/// </summary>
		/// <param name="dataPath">The path to the root data directory of the game install.</param>
		public static void SetTerrainSculptBrushesPath(string dataPath)
		{
			// Static and not edit-gated. It only sets where brushes are read from.
			WorldTerrainWrap.SetTerrainSculptBrushesPath(dataPath);
		}

		/// <summary>
		/// Get the name of a brush for a given brushID
		/// </summary>
		/// <param name="brushID">The brushID to get the brush name for</param>
		/// <returns>The name of the brush that corresponds to the brushID</returns>
		public static string GetBrushName(UInt32 brushID)
		{
			return WorldTerrainWrap.GetBrushName(brushID);
		}

		/// <summary>
		/// Checks to see if the terrain height brushindicator info ini file has been modified since it has last been read in,
		/// and reads it in again if so.
		/// </summary>
		/// <returns>true, if the file has been modified</returns>
		public static bool ReadTerrainEditIniIfModified()
		{
			// Static. True means the file was re-read during this call.
			return WorldTerrainWrap.ReadTerrainEditIniIfModified();
		}

		/// <summary>
		/// Find out which road object will get hit if we click a ray through a screen position.
		/// </summary>
        /// <param name="screenX">Screen position x</param>
        /// <param name="screenY">Screen position y</param>
        /// <param name="hitGround">Whether camera ray intersects world</param>
        /// <param name="hitObject">The road object found, or null if no object exists at that position</param>
        /// <param name="hitPoint">Location on ground where camera ray intersects world</param>
        /// <param name="hitPart">Which section of a road spline has been hit. If the spline has 6 sections, this var will have a value of 0-5</param>
		public void PickRoadObject(int screenX, int screenY, out bool hitGround, out RoadObject hitObject, out Vector3 hitPoint, out int hitPart)
		{
		    // Out parameters must be assigned before the method returns, and the wrap takes them
		    // by ref, so they need defaults first. With no wrap the caller gets false, null, zero
		    // and 0. Because section 0 is also a real hit, check hitObject for null rather than
		    // hitPart.
		    hitGround = false;
		    hitObject = null;
		    hitPoint = Vector3.gZero;
			hitPart = 0;

            if (mTerrainWrap != null)
            {
                mTerrainWrap.PickRoadObject(screenX, screenY, ref hitGround, ref hitObject, ref hitPoint, ref hitPart);
            }
        }

		/// <summary>
		/// Attempts to create a new RoadSpline using given parameters
		/// </summary>
		/// <param name="knot0">First knot (that has a velocity of zero) in vector form</param>
		/// <param name="knot1">A management variable</param>
		/// <param name="knot2">A management variable</param>
		/// <param name="knot3">Last knot (that has a velocity of zero) in vector form</param>
		/// <param name="isSidewalk">This parameter controls whether bridge dirt/sides are included with the road</param>
		/// <param name="isDirt">Whether or not the road will be dirt or street</param>
		/// <param name="isRoadBridge">Whether or not the road will be a bridge</param>
		public RoadSpline CreateRoadSpline(Vector2 knot0, Vector2 knot1, Vector2 knot2, Vector2 knot3, bool isSidewalk, bool isDirt, bool isRoadBridge)
		{
			if (mTerrainWrap != null && TryEdit())
			{
				// Null is returned both when there is no wrap and when the edit is refused.
				// Callers cannot tell these from a failure inside the wrap.
				return mTerrainWrap.CreateRoadSpline(knot0, knot1, knot2, knot3, isSidewalk, isDirt, isRoadBridge);
			}
            return null;
        }
		
		/// <summary>
		/// Creates a road intersection with the given parameters
		/// </summary>
		/// <param name="position">Position of the intersection</param>
		/// <param name="rotation">Rotation of the straight segment of road</param>
		/// <param name="isFootpath">whether or not this intersection will be footpath or street</param>
		/// <returns>roadIntersection with the given parameters</returns>
		public RoadIntersection CreateRoadIntersection(Vector2 position, float rotation, bool isFootpath, bool isDirt)
		{
			if (mTerrainWrap != null && TryEdit())
			{
				// Null is returned if there is no wrap or the edit is refused.
				return mTerrainWrap.CreateRoadIntersection(position, rotation, isFootpath, isDirt);
			}
            return null;
        }

		/// <summary>
		/// Creates a Sticker with the given parameters
		/// </summary>
		/// <param name="position"> the object's position</param>
		/// <param name="rotation"> the object's rotation</param>
        /// <param name="atlasEntry">Entry in the road atlas</param>
		public Sticker CreateSticker(Vector2 position, float rotation, uint atlasEntry)
		{
			if (mTerrainWrap != null && TryEdit())
			{
				// Null is returned if there is no wrap or the edit is refused.
				return mTerrainWrap.CreateSticker(position, rotation, atlasEntry);
			}
            return null;
        }

		/// <summary>
		/// Attempts to create a road bridge with the given parameters.
		/// </summary>
		/// <param name="roadSpline">Road spline to associate with.</param>
		/// <param name="gameObjectID">Game object id.</param>
		/// <returns>new RoadBridge.</returns>
		public RoadBridge CreateRoadBridge(RoadSpline roadSpline, UInt64 gameObjectID)
		{
			if (mTerrainWrap != null && TryEdit())
			{
				// Null is returned if there is no wrap or the edit is refused.
				return mTerrainWrap.CreateRoadBridge(roadSpline, gameObjectID);
			}
            return null;
        }

		/// <summary>
		/// Gets a bridge from the bridge list by a given game object.
		/// </summary>
		/// <param name="gameObjectID">game object associated with the bridge.</param>
		/// <returns>RoadBridge if found; null if not found.</returns>
		public RoadBridge GetRoadBridge(UInt64 gameObjectID)
		{
			if (mTerrainWrap != null)
			{
				return mTerrainWrap.GetRoadBridge(gameObjectID);
			}
            return null;
        }

		/// <summary>
		/// Gets a bridge's road spline from the bridge list by a given game object.
		/// </summary>
		/// <param name="gameObjectID">game object associated with the bridge.</param>
		/// <returns>RoadBridge's RoadSpline if bridge found; null if not found.</returns>
		public RoadSpline GetRoadBridgeSpline(UInt64 gameObjectID)
		{
			if (mTerrainWrap != null)
			{
				return mTerrainWrap.GetRoadBridgeSpline(gameObjectID);
			}
            return null;
        }

        /// <summary>
        /// Get the number of road texture sets used in the world.
        /// </summary>
        /// <returns>road texture set count</returns>
        public uint GetRoadTextureArraySize()
        {
            if (mTerrainWrap != null)
            {
                // Returns 0 when there is no wrap.
                return mTerrainWrap.GetRoadTextureArraySize();
            }
            return 0;
        }

		/// <summary>
		/// This method gets the texture index associated with road objects.
		/// </summary>
		/// <returns>ushort representing which texture to use on the road</returns>
		public ushort GetRoadTextureIdx()
		{
			if (mTerrainWrap != null)
            {
                // Returns 0 when there is no wrap. 0 may also be a real index.
                return mTerrainWrap.GetRoadTextureIdx();
            }
            return 0;
		}

		/// <summary>
		/// This method sets the texture index associated with the road.
		/// </summary>
        /// <param name="idx">Texture set index.</param>
		public void SetRoadTextureIdx(ushort idx)
		{
			if (mTerrainWrap != null)
            {
                // Not edit-gated, unlike the calls that add, update or remove texture sets.
                mTerrainWrap.SetRoadTextureIdx(idx);
            }
		}

		/// <summary>
		/// This method adds a new road texture sets.
		/// </summary>
		/// <param name="roadName">name of the road</param>
		/// <param name="streetBaseTexturePath">filepath to the street base texture</param>
		/// <param name="streetBaseTextureKey">the key in the cache to get the texture</param>
		/// <param name="streetDetailTexturePath">filepath to the street detail texture</param>
		/// <param name="streetDetailTextureKey">the key in the cache to get the texture</param>
		/// <param name="sidewalkTexturePath">filepath to the sidewalk texture</param>
		/// <param name="sidewalkTextureKey">the key in the cache to get the texture</param>
		/// <param name="sidewalkNormalMapPath">filepath to the sidewalk normal map</param>
		/// <param name="sidewalkNormalMapKey">the key in the cache to get the normal map</param>
		/// <param name="sidewalkOpacityMapPath">filepath to the sidewalk opacity map</param>
		/// <param name="sidewalkOpacityMapKey">the key in the cache to get the opacity map</param>
		/// <param name="cornerTexturePath">filepath to the corner texture</param>
		/// <param name="cornerTextureKey">the key in the cache to get the texture</param>
		/// <param name="cornerNormalMapPath">filepath to the corner normal map</param>
		/// <param name="cornerNormalMapKey">the key in the cache to get the normal map</param>
		/// <param name="crosswalkTexturePath">filepath to the crosswalk texture</param>
		/// <param name="crosswalkTextureKey">the key in the cache to get the texture</param>
		public void AddRoadTextures(
			string roadName,
			string streetBaseTexturePath,
			ResourceKey streetBaseTextureKey,
			string streetDetailTexturePath,
			ResourceKey streetDetailTextureKey,
			string sidewalkTexturePath,
			ResourceKey sidewalkTextureKey,
			string sidewalkNormalMapPath,
			ResourceKey sidewalkNormalMapKey,
			string sidewalkOpacityMapPath,
			ResourceKey sidewalkOpacityMapKey,
			string cornerTexturePath,
			ResourceKey cornerTextureKey,
			string cornerNormalMapPath,
			ResourceKey cornerNormalMapKey,
			string crosswalkTexturePath,
			ResourceKey crosswalkTextureKey)
		{
			if (mTerrainWrap != null && TryEdit())
			{
				// Nothing is reported back. With no wrap or a refused edit, the call silently does
				// nothing.
				mTerrainWrap.AddRoadTextures(
					roadName,
					streetBaseTexturePath,
					streetBaseTextureKey,
					streetDetailTexturePath,
					streetDetailTextureKey,
					sidewalkTexturePath,
					sidewalkTextureKey,
					sidewalkNormalMapPath,
					sidewalkNormalMapKey,
					sidewalkOpacityMapPath,
					sidewalkOpacityMapKey,
					cornerTexturePath,
					cornerTextureKey,
					cornerNormalMapPath,
					cornerNormalMapKey,
					crosswalkTexturePath,
					crosswalkTextureKey);
			}
		}

		/// <summary>
		/// Updates a road texture sets.
		/// </summary>
		/// <param name="idx">texture index of texture set to modify</param>
		/// <param name="streetBaseTexturePath">filepath to the street base texture</param>
		/// <param name="streetBaseTextureKey">the key in the cache to get the texture</param>
		/// <param name="streetDetailTexturePath">filepath to the street detail texture</param>
		/// <param name="streetDetailTextureKey">the key in the cache to get the texture</param>
		/// <param name="sidewalkTexturePath">filepath to the sidewalk texture</param>
		/// <param name="sidewalkTextureKey">the key in the cache to get the texture</param>
		/// <param name="sidewalkNormalMapPath">filepath to the sidewalk normal map</param>
		/// <param name="sidewalkNormalMapKey">the key in the cache to get the normal map</param>
		/// <param name="sidewalkOpacityMapPath">filepath to the sidewalk opacity map</param>
		/// <param name="sidewalkOpacityMapKey">the key in the cache to get the opacity map</param>
		/// <param name="cornerTexturePath">filepath to the corner texture</param>
		/// <param name="cornerTextureKey">the key in the cache to get the texture</param>
		/// <param name="cornerNormalMapPath">filepath to the corner normal map</param>
		/// <param name="cornerNormalMapKey">the key in the cache to get the normal map</param>
		/// <param name="crosswalkTexturePath">filepath to the crosswalk texture</param>
		/// <param name="crosswalkTextureKey">the key in the cache to get the texture</param>
		public bool UpdateRoadTextures(
			UInt16 idx,
			string streetBaseTexturePath,
			ResourceKey streetBaseTextureKey,
			string streetDetailTexturePath,
			ResourceKey streetDetailTextureKey,
			string sidewalkTexturePath,
			ResourceKey sidewalkTextureKey,
			string sidewalkNormalMapPath,
			ResourceKey sidewalkNormalMapKey,
			string sidewalkOpacityMapPath,
			ResourceKey sidewalkOpacityMapKey,
			string cornerTexturePath,
			ResourceKey cornerTextureKey,
			string cornerNormalMapPath,
			ResourceKey cornerNormalMapKey,
			string crosswalkTexturePath,
			ResourceKey crosswalkTextureKey)
        {
            if (mTerrainWrap != null && TryEdit())
            {
				// False is returned if there is no wrap, the edit is refused, or the wrap rejects
				// the update.
				return mTerrainWrap.UpdateRoadTextures(
					idx,
					streetBaseTexturePath,
					streetBaseTextureKey,
					streetDetailTexturePath,
					streetDetailTextureKey,
					sidewalkTexturePath,
					sidewalkTextureKey,
					sidewalkNormalMapPath,
					sidewalkNormalMapKey,
					sidewalkOpacityMapPath,
					sidewalkOpacityMapKey,
					cornerTexturePath,
					cornerTextureKey,
					cornerNormalMapPath,
					cornerNormalMapKey,
					crosswalkTexturePath,
					crosswalkTextureKey);
            }

			return false;
        }

		/// <summary>
		/// Removes a road texture based on its ID
		/// </summary>
		/// <param name="idx">The ID of the road to remove</param>
		/// <returns>Whether or not the road was removed successfully</returns>
		public bool RemoveRoadTextures(UInt16 idx)
		{
			// False covers three cases: no wrap, a refused edit, or the wrap reporting that the
			// set was not removed. The wrap is only called once the edit is granted.
			return mTerrainWrap != null && TryEdit() && mTerrainWrap.RemoveRoadTextures(idx);
		}

		/// <summary>
		/// Gets all the splines in the world that are using a specific texture set.
		/// </summary>
		/// <param name="idx">The index of the texture set to search for.</param>
		/// <returns>A list of RoadSpline objects.</returns>
		public List<RoadSpline> GetRoadTextureSetRoadSplines(ushort idx)
		{
			// Null is returned, not an empty list, when there is no wrap, so callers must check
			// for null before iterating.
			return mTerrainWrap != null ? mTerrainWrap.GetRoadTextureSetRoadSplines(idx) : null;
		}

		/// <summary>
		/// Gets all the intersections in the world that are using a specific texture set.
		/// </summary>
		/// <param name="idx">The index of the texture set to search for.</param>
		/// <returns>A list of RoadIntersection objects.</returns>
		public List<RoadIntersection> GetRoadTextureSetRoadIntersections(ushort idx)
		{
			// Null is returned, not an empty list, when there is no wrap.
			return mTerrainWrap != null ? mTerrainWrap.GetRoadTextureSetRoadIntersection(idx) : null;
		}

		/// <summary>
		/// This method returns the name of a road if the index is valid.
		/// </summary>
		/// <param name="idx">Road index to look by.</param>
		/// <returns>string representing name of road, or null if the idx is invalid.</returns>
		public string GetRoadName(ushort idx)
		{
            return ( mTerrainWrap != null ? mTerrainWrap.GetRoadName(idx) : null );
		}

		/// <summary>
		/// This method sets the name of a road if the index is valid.
		/// </summary>
		/// <param name="idx">Road index to look by.</param>
		/// <param name="roadName">Road name to set.</param>
		/// <returns>true if successful.</returns>
		public bool SetRoadName(ushort idx, string roadName)
		{
			// Null or empty names are rejected before TryEdit, so a bad name never triggers an
			// edit request. False covers a missing wrap, an empty name, a refused edit or a
			// failure in the wrap, and callers cannot tell these apart.
			return ( mTerrainWrap != null && !(String.IsNullOrEmpty(roadName)) && TryEdit() && mTerrainWrap.SetRoadName(idx, roadName) );
        }

		/// <summary>
		/// This method gets the file path of the loaded road texture in the given category with the given index
		/// </summary>
		/// <param name="textureType">The road texture type to check for</param>
		/// <param name="idx">The texture's index to check for</param>
		/// <returns>file path of loaded road texture. Returns null if no texture exists</returns>
		public string GetRoadTextureFilePath(RoadTextureTypes textureType, UInt16 idx)
		{
            // The enum is cast to its numeric value, for example kCrosswalkTexture goes as 3. Any
            // change to the enum order changes which category is queried.
            return ( mTerrainWrap != null ? mTerrainWrap.GetRoadTextureFilePath((uint) textureType, idx) : null );
		}

		/// <summary>
		/// This method gets the file path of the loaded road normal map in the given category with the given index
		/// </summary>
		/// <param name="textureType">The road texture type to check for</param>
		/// <param name="idx">The texture's index to check for</param>
		/// <returns>file path of the loaded road nomral map.  Returns null if normal map does not exists</returns>
		public string GetRoadNormalMapFilePath(RoadTextureTypes textureType, UInt16 idx)
		{
			return ( mTerrainWrap != null ? mTerrainWrap.GetRoadNormalMapFilePath((uint) textureType, idx) : null );
		}

		/// <summary>
		/// This method gets the file path of the loaded road oppacity map in the given category with the given index
		/// </summary>
		/// <param name="textureType">The road texture type to check for</param>
		/// <param name="idx">The texture's index to check for</param>
		/// <returns>file path of the loaded road opacity map.  Returns null if opacity map does not exists</returns>
		public string GetRoadOpacityMapFilePath(RoadTextureTypes textureType, UInt16 idx)
		{
			return ( mTerrainWrap != null ? mTerrainWrap.GetRoadOpacityMapFilePath((uint) textureType, idx) : null );
		}

		/// <summary>
		/// This method requests detailed information on the world's road atlas texture.
		/// </summary>
		/// <param name="roadAtlasTexture">The loaded road atlas texture, or System.IntPtr.Zero if no texture is returned</param>
		/// <param name="width">The atlas texture's width, in pixels.  Returns 0 if failed</param>
		/// <param name="height">The atlas texture's height, in pixels.  Returns 0 if failed</param>
		/// <param name="horizontalEntries">The texture's pixel width/height "run" to help determine the quantity of horizontal entries. Returns 0 if failed</param>
		/// <param name="verticalEntries">The texture's pixel width/height "rise" to help determine the quantity of vertical entries. Returns 0 if failed</param>
		public void GetRoadAtlasTextureInfo(out System.IntPtr roadAtlasTexture, out UInt32 width, out UInt32 height,
											out UInt32 horizontalEntries, out UInt32 verticalEntries)
		{
            // These defaults are what the caller sees when there is no wrap. They also let the
            // values be passed by ref. The chained assignment sets all four sizes to 0.
            roadAtlasTexture = System.IntPtr.Zero;
            horizontalEntries = verticalEntries = height = width = 0;

            if (mTerrainWrap != null)
            {
                mTerrainWrap.GetRoadAtlasTextureInfo(ref roadAtlasTexture, ref width, ref height, ref horizontalEntries,
                                                     ref verticalEntries);
            }
        }

		/// <summary>
		/// This method requests detailed information on the world's sticker atlas texture.
		/// </summary>
		/// <param name="stickerAtlasTexture">The loaded sticker atlas texture, or System.IntPtr.Zero if no texture is returned</param>
		/// <param name="width">The atlas texture's width, in pixels.  Returns 0 if failed</param>
		/// <param name="height">The atlas texture's height, in pixels.  Returns 0 if failed</param>
		/// <param name="horizontalEntries">The texture's pixel width/height "run" to help determine the quantity of horizontal entries. Returns 0 if failed</param>
		/// <param name="verticalEntries">The texture's pixel width/height "rise" to help determine the quantity of vertical entries. Returns 0 if failed</param>
		public void GetStickerAtlasTextureInfo(out System.IntPtr stickerAtlasTexture, out UInt32 width, out UInt32 height, out UInt32 horizontalEntries, out UInt32 verticalEntries)
		{
            // Same defaults as the road atlas query: a zero pointer and four zero sizes when there
            // is no wrap.
            stickerAtlasTexture = System.IntPtr.Zero;
            horizontalEntries = verticalEntries = width = height = 0;

            if (mTerrainWrap != null)
            {
                mTerrainWrap.GetStickerAtlasTextureInfo(ref stickerAtlasTexture, ref width, ref height, ref horizontalEntries,
                                                        ref verticalEntries);
            }
        }

		/// <summary>
		/// Attempts to snap any open road port to any road endpoint if in range.
		/// </summary>
		/// <param name="movingObject">road object to be snapped to another</param>
		/// <param name="movingPort">moving object's endpoint for snapping to</param>
        /// <param name="foundObject">fixed (not moving) object found to snap to</param>
		/// <param name="foundPort">fixed (not moving) object's endpoint that was snapped to</param>
		/// <returns>true if snap performed</returns>
		public bool CanSnapRoadObjectToAnyEmptyPort(RoadObject movingObject, UInt32 movingPort, out RoadObject foundObject, out UInt32 foundPort)
		{
            // These defaults are required before passing by ref. With no wrap the method returns
            // false with foundObject null and foundPort 0. Port 0 may be a real port, so test the
            // return value.
            foundObject    = null;
            foundPort      = 0;
			return ( mTerrainWrap != null && mTerrainWrap.CanSnapRoadObjectToAnyEmptyPort(movingObject, movingPort, ref foundObject, ref foundPort) );
        }

		/// <summary>
		/// Sets the parameter of the specified terrain LOD type
		/// </summary>
		/// <param name="lodType">The LOD type to read</param>
		/// <param name="terrainParams">The parameter to update</param>
		/// <returns>Whether or not the parameters were set successfully</returns>
		public bool SetParams(LodTypes lodType, ref TerrainBuilderParams terrainParams)
        {
            // Setting parameters is edit-gated, but GetParams is not. A refused edit and a
            // rejection by the wrap both come back as false.
            return ( mTerrainWrap != null && TryEdit() && mTerrainWrap.SetParams(lodType, ref terrainParams) );
        }

		/// <summary>
		/// Retrieves the parameters used in the generation of the specified LOD terrain type
		/// </summary>
		/// <param name="lodType">The LOD type to read</param>
		/// <param name="terrainParams">The output parameters</param>
		/// <returns>Whether or not the parameters were successfully retrieved</returns>
		public bool GetParams(LodTypes lodType, ref TerrainBuilderParams terrainParams)
		{
			// Read-only, so no TryEdit. terrainParams is left as the caller passed it when there
			// is no wrap.
			return ( mTerrainWrap != null && mTerrainWrap.GetParams(lodType, ref terrainParams) );
		}

		/// <summary>
		/// Shows/hides the current terrain painting mask
		/// </summary>
		/// <param name="bShow">Whether the mask should be shown or not</param>
		/// <param name="bShowAlpha">Whether the alpha channel of the mask should also be shown</param>
		public void ShowPaintingMask(bool bShow, bool bShowAlpha)
		{
			if (mTerrainWrap != null)
			{
                // Display only, so there is no TryEdit.
                mTerrainWrap.ShowPaintingMask(bShow, bShowAlpha);
            }
        }

		/// <summary>
		/// This method rebuilds the default blend shader. This just changes the way that shader
		/// is generated. It is the 2X painting functionality generally, but with color, opacity,
		/// and texture bits also included.
		/// </summary>
		public void RebuildDefaultBlends()
		{
            if (mTerrainWrap != null && TryEdit())
            {
                mTerrainWrap.RebuildDefaultBlends();
            }
        }

        /// <summary>
        /// This method clears the current painting mask and sets
        /// the base layer to fully opaque.
        /// </summary>
		public void ClearToBaseLayer()
        {
            if (mTerrainWrap != null && TryEdit())
            {
                mTerrainWrap.ClearToBaseLayer();
            }
        }

		/// <summary>
		/// This method uses the terrain concavity map to build a painting mask
		/// </summary>
		public void BuildPaintingMaskFromConcavityMap()
        {
            if (mTerrainWrap != null)
            {
                // Not edit-gated, unlike ClearToBaseLayer and RebuildDefaultBlends.
                mTerrainWrap.BuildPaintingMaskFromConcavityMap();
            }
        }

		/// <summary>
		/// Adds a new painting layer to the end of the painting mask stack.
		/// </summary>
		/// <param name="textureKey">key of the texture to add</param>
		/// <param name="textureFilePath">filepath of the texture to add</param>
		/// <param name="terrainType">The type of the terrain this layer represents (grass, dirt, sand, etc)</param>
		/// <param name="layerName">The name to add to the new layer</param>
		/// <param name="newLayerIdx">Contains the idx of the new layer, if sucessfully added</param>
		/// <returns>Whether or not the layer was added successfully</returns>
		public bool AddPaintingLayer(ResourceKey textureKey, string textureFilePath, TerrainTypes terrainType, string layerName, out byte newLayerIdx)
        {
			newLayerIdx   = 0;
            if (mTerrainWrap != null && TryEdit())
            {
				// The wrap's return value is the new index, not a success flag. So true here only
				// means the wrap was reached and the edit was granted. On false, newLayerIdx stays
				// 0, which is also a valid layer index, so callers must test the bool and not the
				// index.
				newLayerIdx = mTerrainWrap.AddPaintingLayer(textureKey, textureFilePath, (uint) terrainType, layerName);
                return true;
            }
            return false;
        }

		/// <summary>
		/// Inserts a new painting layer into the index specified in the painting mask
		/// </summary>
		/// <param name="layerIdx">index of the new layer</param>
		/// <param name="textureKey">key of the texture of the new layer</param>
		/// <param name="textureFilePath">file path of the texture of the new layer</param>
		/// <param name="terrainType">The type of the terrain this layer represents (grass, dirt, sand, etc)</param>
		/// <param name="layerName">The name to add to the new layer</param>
		/// <returns>Whether or not a new layer was added successfully</returns>
		public bool InsertPaintingLayer(byte layerIdx, ResourceKey textureKey, string textureFilePath, TerrainTypes terrainType, string layerName)
        {
            if (mTerrainWrap != null && TryEdit())
            {
				// Nothing from this call is checked. True means the edit was granted and the call
				// was made, not that the wrap accepted layerIdx.
				mTerrainWrap.InsertPaintingLayer(layerIdx, textureKey, textureFilePath, (uint) terrainType, layerName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method removes an existing painting layer from the painting mask stack.
        /// </summary>
        /// <param name="layerIdx">index of the new layer</param>
        public void RemovePaintingLayer(byte layerIdx)
        {
            if (mTerrainWrap != null && TryEdit())
            {
                // With no wrap or a refused edit, nothing is removed and nothing is reported.
                mTerrainWrap.RemovePaintingLayer(layerIdx);
            }
        }

		/// <summary>
		/// This method updates an existing layer in the painting mask stack based on the passed parameters.
		/// </summary>
		/// <param name="layerIdx">index of existing texture</param>
		/// <param name="textureKey">key of new texture</param>
		/// <param name="textureFilePath">file path of new texture</param>
		/// <param name="terrainType">The type of the terrain this layer represents (grass, dirt, sand, etc)</param>
		/// <param name="layerName">The name to add to the new layer</param>
		public void UpdatePaintingLayer(byte layerIdx, ResourceKey textureKey, string textureFilePath, TerrainTypes terrainType, string layerName)
        {
            if (mTerrainWrap != null && TryEdit())
            {
				// With no wrap or a refused edit, the layer is left unchanged and nothing is
				// reported.
				mTerrainWrap.UpdatePaintingLayer(layerIdx, textureKey, textureFilePath, (uint) terrainType, layerName);
            }
        }

		/// <summary>
		/// This method returns the number of terrain painting layers loaded
		/// </summary>
		/// <return>Number of painting layers added</return>
		public uint GetPaintingLayersCount()
		{
			// Returns 0 when there is no wrap.
			return ( mTerrainWrap != null ? mTerrainWrap.GetPaintingLayersCount() : 0);
		}

		/// <summary>
		/// This method returns the path to the texture loaded for the given paint layer.
		/// </summary>
		/// <param name="layerIdx">index of layer</param>
		/// <returns>file path of existing texture</returns>
		public string GetPaintingLayerTextureFilePath(byte layerIdx)
		{
            return ( mTerrainWrap != null ? mTerrainWrap.GetPaintingLayerTextureFilePath(layerIdx) : null );
		}

		/// <summary>
		/// Returns the terrain type (grass, sand, dirt) of a given painting layer
		/// </summary>
		/// <param name="layerIdx">the index of the painting layer to get the terrain type of</param>
		/// <returns>The TerrainTypes of a given painting layer</returns>
		public TerrainTypes GetLayerTerrainType(byte layerIdx)
		{
			// default(TerrainTypes) is the enum's zero value, which may also be a real terrain
			// type, so this does not mark the absence of a wrap.
			return ( mTerrainWrap != null ? ((TerrainTypes) mTerrainWrap.GetLayerTerrainType(layerIdx)) : default(TerrainTypes));
		}

		/// <summary>
		/// Returns the name of a give painting layer
		/// </summary>
		/// <param name="layerIdx">the index of the painting layer to get the name of</param>
		/// <returns>The name of a given painting layer</returns>
		public string GetLayerName(byte layerIdx)
		{
			// Returns String.Empty, while the other string getters here return null when there is
			// no wrap.
			return ( mTerrainWrap != null ? mTerrainWrap.GetLayerName(layerIdx) : String.Empty);
		}

		/// <summary>
		/// WorldToWorldBuilder converts a painting layer in World to a painting layer in WorldBuilder.
		/// </summary>
		/// <param name="worldLayerId">ID of a painting layer in World</param>
		/// <param name="worldBuilderLayerId">ID of a painting layer in WorldBuilder. NOTE: This must be a unique layer ID.</param>
		/// <returns>True if the method succeeds, False otherwise.</returns>
		public bool WorldToWorldBuilderLayer(byte worldLayerId, byte worldBuilderLayerId)
		{
			// Unlike WorldBuilderToWorldLayer, no edit is requested here, so this runs even when
			// the world cannot be edited.
			return ( mTerrainWrap != null && mTerrainWrap.WorldToWorldBuilderLayer(worldLayerId, worldBuilderLayerId) );
		}

		/// <summary>
		/// WorldBuilderToWorldLayer converts a painting layer in WorldBuilder to a painting layer in World.
		/// </summary>
		/// <param name="worldBuilderLayerId">ID of a painting layer in WorldBuilder.</param>
		/// <param name="worldLayerId">ID of a painting layer in World. NOTE: This must be a unique layer ID.</param>
		/// <returns>True if the method succeeds, False otherwise.</returns>
		public bool WorldBuilderToWorldLayer(byte worldBuilderLayerId, byte worldLayerId)
		{
			// Only this direction, into World, requests an edit. WorldToWorldBuilderLayer does not
			// call TryEdit.
			return ( mTerrainWrap != null && TryEdit() && mTerrainWrap.WorldBuilderToWorldLayer(worldBuilderLayerId, worldLayerId) );
        }

        /// <summary>
        /// During a commit, files that are modified during file check-in need to be
        /// added to the list that is checked-in. This function will ensure that we
        /// don't forget anything important.
        /// </summary>
        public override void InitRCS()
        {
            // Always throws, so a WorldTerrain cannot take part in RCS initialisation or update
            // itself. Its edit state is reached only through TryEdit, which goes to the parent
            // world.
            throw ( new RCSException(null, Localization.Strings.kError_InitRCSInvalid, null ) );
        }

        /// <summary>
        /// Files are modified during file check-in to adjust strings. This function
        /// finds which files have been modified since the commit and updates
        /// the file lists so that the correct files get checked in.
        /// </summary>
        public override void UpdateRCS()
        {
            // Always throws, like InitRCS, so callers must not run an RCS update through this
            // object.
            throw ( new RCSException(null, Localization.Strings.kError_UpdateRCSInvalid, null ) );
        }

        /// <summary>
        /// This function calls the TryEdit function of its underlying world object
        /// </summary>
        /// <returns>Whether or not it succeeds</returns>
        public override bool TryEdit()
        {
            // Every edit-gated member depends on this call. mWorld is not checked for null, so a
            // WorldTerrain built with a non-null wrap and a null world throws
            // NullReferenceException on the first gated edit instead of returning false.
            return mWorld.TryEdit();
        }
		#endregion
	}
}
