using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;
using Sims3.SimIFace;
using Sims3.CSHost;
using Sims3;
using Sims3.Math;
using Sims3.DbDataLayer;
using Sims3.Metadata;

using WorldBuilderCS.Localization;
using WorldBuilderCS.WorldHost;

namespace WorldBuilderCS
{
    /// <summary>
    /// Places a new game object, which is either effect, speed tree, or rcol, instance into the world.
    /// </summary>
    internal sealed class PlaceNewObjectTool : WorldBuilderTool
    {
        private const string kContentCategoryElement = "contentCategory";
        private const string kContentCategoryQuery = "//contentCategory";
        private const float kAltitudeIncrement = 0.1f;

        private Random mRandGen = new Random();
        private Point mCurMousePt = new Point(0, 0);
        internal enum ToolMode
        {
            kNone = 0,
            kPlaceNewObject,
            kRotateNewObject
        }
        private WorldBuilderMainForm mApp;

        private int mRotationAnchorX;
        private int mRotationAnchorY;

        private Vector3 mSavedPosition;
        private Vector3 mSavedRotation;
        private Vector3 mSavedWorldOffset;
        private Vector3 mSavedRotationBeforeRotationOp;

        private ResourceKey[] mSpeedTreeResourceKeys = null;

        private ToolMode mMode;
        private Command mPendingCommand;

        /// <summary>
        /// Sets the current tool mode and updates the status information.
        /// </summary>
        internal ToolMode Mode
        {
            set
            {
                // Leaving the place and rotate modes drops the app selection. Entering them keeps
                // the object that was just created or cloned selected.
                if (mApp != null && value != ToolMode.kPlaceNewObject && value != ToolMode.kRotateNewObject)
                {
                    mApp.ClearCurrentSelection();
                }
                mMode = value;
                if (mApp != null)
                {
                    mApp.StatusInfo = GetStatusInfo();
                }
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="app">Save a pointer to the main application to
        /// communicate user actions to.</param>
        internal PlaceNewObjectTool(WorldBuilderMainForm app)
        {
            this.mApp = app;
        }

        /// <summary>
        /// Tool initialization.
        /// </summary>
        /// <returns>Whether the init was successful.</returns>
        public override bool Init()
        {
            // A fresh tool starts with no grab offset, so the first placed object is positioned by
            // its origin.
            this.mSavedWorldOffset.Set(0.0f, 0.0f, 0.0f);
            this.Mode = ToolMode.kNone;
            return true;
        }

        /// <summary>
        /// Tool Shutdown
        /// </summary>
        public override void Shutdown()
        {
            this.ClearCurrentSelection();
        }

        /// <summary>
        /// Clear the current selection and return the current mode to "None"
        /// </summary>
        private void ClearCurrentSelection()
        {
            // Delete the game object from the world.
            if ( this.mMode == ToolMode.kPlaceNewObject )
            {
                // In placement mode the selected object is the new instance that has not been
                // placed yet, so it is deleted rather than left in the world.
                RCSGameObject thisObject = mApp.GetCurrentlySelectedObject();
                this.mApp.DeleteGameObject(thisObject);
            }
            else
            {
                this.mApp.ClearCurrentObjectSelection();
            }

            // Setting any mode other than placement or rotation calls mApp.ClearCurrentSelection,
            // so the selected object must be fetched and handled before this line.
            Mode = ToolMode.kNone;

            this.mSavedWorldOffset.Set(0.0f, 0.0f, 0.0f);
        }

        /// <summary>
        /// Retrieve the ID of this tool
        /// </summary>
        /// <returns>The ID of this tool</returns>
        public override eToolID GetID()
        {
            return eToolID.kToolObject;
        }

        /// <summary>
        /// Retrieve a text string with information on this tool in its current mode (for status bar display).
        /// </summary>
        /// <returns>Text string with statusinformation on this tool</returns>
        public override string GetStatusInfo()
        {
            switch (mMode)
            {
                case ToolMode.kPlaceNewObject:
                case ToolMode.kRotateNewObject:
                    return Strings.kObjectTool_PlaceNewObjectModeStatusString;
                default:
                    break;
            }
            return String.Empty;
        }

        /// <summary>
        /// Selects the object where the mouse is positioned (its world coordinates).
        /// </summary>
        /// <param name="e">The mouse event args to obtain the X and Y coordinates from.</param>
        /// <returns>The RCSGameObject that was just selected.  Null if no object was found.</returns>
        private RCSGameObject PickObject(MouseEventArgs e)
        {
            RayCastHit hit = new RayCastHit();
            bool bResult = World.Pick(e.X, e.Y, CollisionLayer.kObject, ref hit);
            if (!bResult)
            {
                return null;
            }
            RCSGameObject targetObject = mApp.GetGameObjectGivenId(hit.mObjectId);
            if (targetObject == null)
            {
                // An object the app does not track but the factory still knows gets a fresh
                // wrapper for its id.
                IntPtr ptr = GameObjectFactory.Find(hit.mObjectId);
                if (ptr == IntPtr.Zero)
                {
                    return null;
                }
                targetObject = new RCSGameObject(hit.mObjectId);
            }

            return targetObject;
        }

        /// <summary>
        /// Clones the given gameObject.
        /// </summary>
        /// <param name="gameObject">The gameObject to clone.</param>
        /// <returns>The newly cloned object.  Null if cloning was not successful.</returns>
        private RCSGameObject CloneObject(RCSGameObject sourceObject)
        {
            if (sourceObject != null)
            {
                mPendingCommand = new CmdCloneGameObject(sourceObject, false);
                if ((mPendingCommand as CmdCloneGameObject).CreateGameObjectClone())
                {
                    return (mPendingCommand as CmdCloneGameObject).GetClonedObject();
                }
            }
            return null;
        }

        /// <summary>
        /// Saves the current gameobjects original location.
        /// This is used when moving an object.
        /// </summary>
        /// <param name="gameObject">RCSGameObject to save the original location for.</param>
        /// <param name="e">Event data for storing mouse pick of the object.</param>
        private void SaveObjectOriginalLocation(RCSGameObject gameObject, MouseEventArgs e)
        {
            if (gameObject == null)
                return;

            RCSTransformComponent transform = gameObject.TransformComponent;

            if ( transform == null )
                return;

            this.mSavedPosition = transform.Position;
            this.mSavedRotation = transform.EulerRotation;

            RayCastHit hit = new RayCastHit();
            // The offset is only updated on a terrain hit. Otherwise the previous offset is kept.
            if (World.Pick(e.X, e.Y, CollisionLayer.kTerrain, ref hit, true))
            {
                this.mSavedWorldOffset = hit.mPoint - this.mSavedPosition;
            }
        }

        /// <summary>
        /// Moves an RCSGameObject.
        /// </summary>
        /// <param name="gameObject">Object to move.</param>
        /// <param name="e">Mouse event data.</param>
        /// <returns>Whether the move was processed (even if it could not be done because the screen location was invalid).</returns>
        private bool MoveObject( RCSGameObject gameObject, MouseEventArgs e, bool bSnapRotation)
        {
            if (gameObject == null)
                return false;

            // Objects managed by a Lot are never moved or rotated by this tool.
            if (gameObject.Manager != null && gameObject.Manager is Lot)
            {
                return false;
            }

            RayCastHit hit = new RayCastHit();
            if (!World.Pick(e.X, e.Y, CollisionLayer.kTerrain, ref hit, true))
                return false;

            Vector3 position = new Vector3();
            // The offset saved at pick time keeps the grabbed point under the cursor. The object
            // origin is then projected to the screen and picked again, so it lands on the terrain
            // height beneath the origin rather than beneath the cursor.
            position = hit.mPoint - this.mSavedWorldOffset;
            Vector2 screenPt = new Vector2();
            if (!World.GetScreenCoordinates(ref position, ref screenPt))
                return false;

            RayCastHit hit2 = new RayCastHit();
            if (!World.Pick((int)screenPt.x, (int)screenPt.y, CollisionLayer.kTerrain, ref hit2, true))
                return false;
            World world = mApp.GetCurrentWorld();
            // Positions over any lot are rejected, and the object stays where the last valid move
            // put it.
            if (world != null && world.IsWorldPosOnAnyLot(hit2.mPoint.x, hit2.mPoint.z))
            {
                return false;
            }

            // Snap to center if the Ctrl button is also down.
            mApp.SnapToCenterPosition(ref hit2.mPoint);

            // Adjust the position if this is a speedtree (they have a vertical offset).
            gameObject.ApplyTreeVerticalOffset(ref hit2.mPoint);

            // Set the new location without updating the position values in the Property Grid.
            gameObject.SetPreliminaryPosition(ref hit2.mPoint);

            // Snap to nearest 15 on y-axis
            if (bSnapRotation)
            {
                Vector3 rotation = gameObject.Rotation;
                float rotationY = 0.0f;
                // When snapping succeeds, X and Z are reset to zero and only the snapped Y is
                // kept. Otherwise the existing rotation is reapplied unchanged.
                if (mApp.SnapEulerRotationY(ref rotationY))
                {
                    rotation.Set(0, rotationY, 0.0f);
                }
                gameObject.ReplaceEulerRotation(rotation);
            }
            return true;
        }

        /// <summary>
        /// Rotates an RCSGameObject.
        /// </summary>
        /// <param name="gameObject">Object to rotate.</param>
        /// <param name="e">Mouse event data.</param>
        /// <returns>Whether the rotation was successfully performed.</returns>
        private bool RotateObject(RCSGameObject gameObject, MouseEventArgs e)
        {
            if (gameObject == null)
                return false;

            if (gameObject.Manager != null && gameObject.Manager is Lot)
            {
                return false;
            }

            // Snap the rotation if the Shift key is down.
            bool bSnapRotation = this.SnapRotation();

            // Compute the rotation offset
            int offset = e.X - mRotationAnchorX;
            // The offset wraps every 152 pixels, keeping its sign. With the 8-pixel dead zone
            // removed below, each lap maps to 0..143 steps of 2.5 degrees, so dragging 50 pixels
            // right gives (50 - 8) * 2.5 = 105 degrees, while 160 pixels wraps to 8 and gives 0.
            int absOffset = Math.Abs(offset) % 152;
            offset = (offset < 0) ? -absOffset : absOffset;
            if (Math.Abs(offset) < 8) // anti-wobble
            {
                offset = 0;
                // Inside the dead zone, snapping is switched off so the object returns exactly to
                // the rotation saved at mouse down.
                bSnapRotation = false;
            }
            else
                offset += (offset > 0) ? - 8 : + 8;

            float fRotationAngle = (float)(offset);
            float fRotationAngleSize = Geometry.Radians(2.5f);
            float fAngle = fRotationAngle * fRotationAngleSize;

            // Snap to nearest 15 degrees
            if (bSnapRotation)
            {
                float fSnappedRotationAngleSize = Geometry.Radians(15.0f);
                // The int cast truncates toward zero rather than rounding: 40 degrees becomes 30,
                // -40 becomes -30, and 105 stays 105.
                int snappedFAngleMod2Pi = (int)(fAngle / fSnappedRotationAngleSize);
                fAngle = snappedFAngleMod2Pi * fSnappedRotationAngleSize;
            }

            // Adjust the existing euler angles based on the computed angle above.
            Vector3 eulerRotation = this.mSavedRotationBeforeRotationOp;
            eulerRotation.y = (eulerRotation.y + fAngle);
            gameObject.ReplaceEulerRotation(eulerRotation);

            return true;
        }

        /// <summary>
        /// Helper method to actual pick the object and save data based on the mouse move/click.
        /// </summary>
        /// <param name="e">MouseEventArgs for memory variable to reference.</param>
        /// <param name="bCheckForCloneRequest">If true, clone the picked object if necessary.</param>
        private void PickAndSelectObject(MouseEventArgs e, bool bCheckForCloneRequest)
        {
            RCSGameObject thisObject = PickObject(e);
            if (thisObject != null)
            {
                // If the picked object happens to be a lot, just select it - but do not
                // assume we are going to move it.  This allows us to switch lots when
                // clicking on them.  Also note that currently, we do not associate world
                // objects with RCSGameObject instances in the WB.
                if (thisObject.Manager != null && thisObject.Manager is Lot)
                {
                    mApp.SelectGameObject(thisObject);
                }
                else
                {
                    bool bClonedObject = false;
                    if (bCheckForCloneRequest)
                    {
                        // This requires exactly Shift, so Shift combined with Ctrl or Alt does not
                        // clone. SnapRotation, by contrast, accepts Shift together with any other
                        // key.
                        if (Control.ModifierKeys == Keys.Shift)
                        {
                            thisObject = CloneObject(thisObject);
                            bClonedObject = true;
                        }
                    }
                    if (thisObject != null)
                    {
                        SaveObjectOriginalLocation(thisObject, e);
                        mApp.SelectGameObject(thisObject);
                        if (bClonedObject)
                        {
                            // Only a clone enters placement mode. A plain pick only selects the
                            // object and saves its location.
                            Mode = ToolMode.kPlaceNewObject;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles all mouse down messages.
        /// </summary>
        /// <param name="sender">Who sent the mouse down message</param>
        /// <param name="eventArgs">Mouse event args</param>
        /// <returns>Whether or not the mouse down message was handled</returns>
        public override bool MouseDown(object sender, MouseEventArgs e)
        {
            if (!sbEnabled)
                return false;

            if ((e.Button & MouseButtons.Left) == 0)
                return false;

            mCurMousePt.X = e.X;
            mCurMousePt.Y = e.Y;

            switch (mMode)
            {
                case ToolMode.kPlaceNewObject:
                    {
                        RCSGameObject thisObject = mApp.GetCurrentlySelectedObject();
                        if (thisObject != null)
                        {
                            // The anchor and the saved rotation define the starting point of the
                            // drag. RotateObject measures its offset from the anchor X.
                            Mode = ToolMode.kRotateNewObject;
                            mRotationAnchorX = e.X;
                            mRotationAnchorY = e.Y;
                            // Saved before any mouse move so the rotation can be computed from a
                            // fixed base.
                            this.mSavedRotationBeforeRotationOp = thisObject.Rotation;
                        }
                        else
                        {
                            Mode = ToolMode.kNone;
                        }
                        mApp.RefreshPropertyBrowser();
                    }
                    break;
            }

            // Any left-button press is reported as handled, even when the tool is not in placement
            // mode.
            return true;
        }

        /// <summary>
        /// Handles all mouse up messages.
        /// </summary>
        /// <param name="sender">Who sent the mouse up message.</param>
        /// <param name="e">Mouse event args.</param>
        /// <param name="bRemoveTool">Whether or not to remove the tool.</param>
        /// <returns>Whether or not the mouse up message was handled.</returns>
        public override bool MouseUp(object sender, MouseEventArgs e, ref bool bRemoveTool)
        {
            if (!sbEnabled)
                return false;

            if ((e.Button & MouseButtons.Left) == 0)
                return false;

            switch (mMode)
            {
                case ToolMode.kRotateNewObject:
                    {
                        RCSGameObject thisObject = mApp.GetCurrentlySelectedObject();
                        if (thisObject != null)
                        {
                            // Undo / redo support.  Build up an action path and file it with the mApp.
                            // Undo has already been dealt with by the move command.
                            if (mPendingCommand != null)
                            {
                                mApp.SubmitUndoCommand(mPendingCommand);
                                mPendingCommand = null;
                            }
 
                           // Passes both the final pose and the pose saved at pick time.
                           thisObject.Move(thisObject.Position, thisObject.Rotation, this.mSavedPosition, this.mSavedRotation, true);
 
                            // Special case for road bridges.
                            if (thisObject.GameObject.HasCatalogProductTypeFlag(CatalogProductObject.eTypeFlag.RoadBridge))
                            {
                                CmdCreateRoadBridge cmdCreateRoadBridge = new CmdCreateRoadBridge(mApp.GetCurrentWorld().GetTerrain(), thisObject, true);
                                mApp.SubmitUndoCommand(cmdCreateRoadBridge);
                            }
                            
                            // Selection is cleared before the mode changes. The following Mode
                            // assignment then clears the app selection a second time.
                            mApp.ClearCurrentObjectSelection();
                        }
                        Mode = ToolMode.kNone;
                        // With the grab offset reset, the next clone is positioned with its origin
                        // at the terrain point under the cursor.
                        mSavedWorldOffset.Set(0.0f, 0.0f, 0.0f);

                        // Clone the object when in placement mode.
                        if (thisObject != null)
                        {
                            // A placed object is immediately cloned and selected again, so the
                            // user can keep stamping copies. Escape deletes the copy that is still
                            // pending.
                            RCSGameObject clonedObject = CloneObject(thisObject);
                            if (clonedObject != null)
                            {
                                mApp.SelectGameObject(clonedObject);
                                Mode = ToolMode.kPlaceNewObject;
                                break;
                            }
                        }
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Handles all mouse move messages.
        /// </summary>
        /// <param name="sender">Who sent the mouse move message.</param>
        /// <param name="e">Mouse event args.</param>
        /// <returns>Whether the mouse move was handled.</returns>
        public override bool MouseMove(object sender, MouseEventArgs e)
        {
            if (!sbEnabled)
                return false;

            // Repeated events at the same point are ignored, so a stationary mouse does not
            // re-pick terrain.
            if (e.X == mCurMousePt.X && e.Y == mCurMousePt.Y)
                return false;

            mCurMousePt.X = e.X;
            mCurMousePt.Y = e.Y;

            RCSGameObject thisObject = mApp.GetCurrentlySelectedObject();
            if (thisObject == null)
                return false;

            bool bProcessedInput = false;
            switch (mMode)
            {
                case ToolMode.kPlaceNewObject:
                    bProcessedInput = MoveObject(thisObject, e, true);
                    break;
                case ToolMode.kRotateNewObject:
                    bProcessedInput = RotateObject(thisObject, e);
                    break;
            }

            return bProcessedInput;
        }

        /// <summary>
        /// Handles all key down messages.
        /// </summary>
        /// <param name="sender">Who sent the key down message.</param>
        /// <param name="e">Key event args.</param>
        /// <returns>Whether the key down message was handled.</returns>
        public override bool KeyDown(object sender, KeyEventArgs e)
        {
            if (!sbEnabled)
                return false;

            if ( e.KeyCode == Keys.Escape )
            {
                if ((mMode == ToolMode.kPlaceNewObject) || (mMode == ToolMode.kRotateNewObject))
                {
                    RCSGameObject thisObject = mApp.GetCurrentlySelectedObject();
                    if (thisObject != null)
                    {
                        // The pending command is disposed only when the delete succeeds. If the
                        // delete fails, the command is kept.
                        if (mApp.DeleteGameObject(thisObject))
                        {
                            if (mPendingCommand != null)
                            {
                                mPendingCommand.Dispose();
                                mPendingCommand = null;
                            }
                        }
                    }
                    Mode = ToolMode.kNone;
                }
            }

            // Always returns false, even after handling Escape.
            return false;
        }


        /// <summary>
        /// Helper method to get the content category of an object given its database instance key.
        /// </summary>
        /// <param name="instanceKey">ItemKey representing the database instance key of the object.</param>
        /// <returns>The ContentCategory enum value for the object.  This will return 0 {"Unspecified"} if data was unavailable or exception happens.</returns>
        private ContentCategory GetContentCategory(ItemKey instanceKey)
        {
            try
            {
                DataStore store = DataStore.Instance;

                string strContentCategoryXML = store.GetInstanceData(instanceKey);

                // XML block can be empty, which is okay.  Just return 0 {"Unspecified"}.
                ContentCategory contentCategory = ContentCategory.Unspecified;
                if (!String.IsNullOrEmpty(strContentCategoryXML))
                {
                    // Load the string into an XmlDocument so we can get at the content category (if present).
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, no external resources are fetched while the XML is parsed.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(strContentCategoryXML);

                    // Create a navigator over the XmlDocument.
                    XPathNavigator xpNavigator = xmlDoc.CreateNavigator();

                    // Select the node for the content category.
                    XPathNavigator xpNavigatorCategoryNode = xpNavigator.SelectSingleNode(kContentCategoryQuery);

                    // If the content category node was present, we will use that.
                    if (xpNavigatorCategoryNode != null && !String.IsNullOrEmpty(xpNavigatorCategoryNode.Value))
                    {
                        // Get the content category enum value as an int to combine with the existing group to compose the resource key
                        contentCategory = (ContentCategory)Enum.Parse(typeof(ContentCategory), xpNavigatorCategoryNode.Value);
                    }
                }
                return contentCategory;
            }
            catch (Exception) { }
            return ContentCategory.Unspecified;
        }

        /// <summary>
        /// Adds a new asset instance to the city.
        /// </summary>
        /// <param name="resKey">ResourceKey of the asset whose tuning is instanced.</param>
        /// <param name="objectName">The object name to instance, may also be the full object name for sim assets with slot names.</param>
        internal void AddNewAssetInstance(ResourceKey resKey, string objectName)
        {
            ClearCurrentSelection();

            // Only the type is replaced. The group and instance come from the given key.
            ResourceKey instanceKey = new ResourceKey(47985727u, resKey.mGroup, resKey.mInstance);
            mPendingCommand = new CmdAddDatabaseObject(instanceKey, CmdAddDatabaseObject.KeyType.kResourceKey, objectName, false);
            if ((mPendingCommand as CmdAddDatabaseObject).CreateGameObject())
            {
                Mode = ToolMode.kPlaceNewObject;
            }
            else MessageBox.Show(Strings.kObjectTool_ErrorCreatingInstance, Strings.kObjectTool_Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Adds a new database instance to the city.
        /// </summary>
        /// <param name="instanceKeys">List of ItemKeys of database instances which will populate the city.</param>
        internal void AddNewDatabaseInstance(List<ItemKey> instanceKeys)
        {
            ClearCurrentSelection();

            bool bResult = false;
            int currentInstanceIdx = 0;
            int numInstancesToCreate = instanceKeys.Count;
            // Retry is neither Abort nor Ignore, so it leaves the index unchanged and the same key
            // is attempted again.
            while (currentInstanceIdx < numInstancesToCreate)
            {
                ItemKey instanceKey = instanceKeys[currentInstanceIdx];

                // Get the prototype record for the current instance
                ItemKey protoTypeKey = DataStore.Instance.GetInstancePrototypeKey(instanceKey);

                // Get the class based on this prototype key (using this strange way to access it).
                uint classId = (uint)DataStore.Instance.GetClassResourceIdByPrototype(protoTypeKey);

                // Get the content category for the object.
                ContentCategory resCategory = GetContentCategory(instanceKey);

                // For metadata prototypes, we can create the resource keys directly from the instance key.
                if (instanceKey.ResourceType == 329217425L)
                {
                    ResourceKey resKey = new ResourceKey((uint)instanceKey.ResourceType, (uint)instanceKey.GroupId, (ulong)instanceKey.Id);
                    // The content category is ORed into the group bits of the key. Unspecified
                    // leaves the group as it is.
                    resKey.mGroup |= (uint)resCategory;
                    // mPendingCommand is overwritten on each pass, so only the last created
                    // object's command remains pending.
                    mPendingCommand = new CmdAddDatabaseObject(resKey, CmdAddDatabaseObject.KeyType.kMetadataKey, instanceKey.Name, false);
                    bResult = (mPendingCommand as CmdAddDatabaseObject).CreateGameObject();
                }
                else
                {
                    // Since this is a class (object), create the resource key from its name, its type id, and its group id.
                    // This should be better handled per SDK changes, but it works.
                    ResourceKey instanceResKey = ResourceMgr.CreateKeyFromName(instanceKey.Name, classId, (uint)instanceKey.GroupId);
                    instanceResKey.mGroup |= (uint)resCategory;
                    mPendingCommand = new CmdAddDatabaseObject(instanceResKey, CmdAddDatabaseObject.KeyType.kResourceKey, instanceKey.Name, false);
                    bResult = (mPendingCommand as CmdAddDatabaseObject).CreateGameObject();
                }

                // Determine if we were successful in creating that RCSGameObject
                if (bResult)
                {
                    // If so, then we still need to process the remaining objects.
                    currentInstanceIdx++;
                    continue;
                }
                else
                {
                    DialogResult result = MessageBox.Show( Strings.kObjectTool_ErrorCreatingInstance + " \"" + instanceKey.Name + "\".  " + Strings.kObjectTool_MakeSureItemExported, Strings.kObjectTool_Error, MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button3);
                    if (result == DialogResult.Abort)
                    {
                        // If the user clicks Abort, then Break out of the loop and not process any more resource files and report a failure.
                        currentInstanceIdx = numInstancesToCreate;
                        break;
                    }
                    else if (result == DialogResult.Ignore)
                    {
                        // If the user clicks Ignore, then skip this resource file, and processes the remaining resource files.
                        currentInstanceIdx++;
                        continue;
                    }
                }
            }

            // Only set the tool mode to kPlaceNewObject if we created all the instances without aborting.
            if (bResult == true)
            {
                Mode = ToolMode.kPlaceNewObject;
            }
        }

        /// <summary>
        /// Adds a new effect object.
        /// </summary>
        /// <returns>If effect was added successfully.</returns>
        internal bool AddEffectObject(string instanceName, string localizedName)
        {
            if (!String.IsNullOrEmpty(instanceName))
            {
                mPendingCommand = new CmdAddEffectObject(instanceName, localizedName, false);
                if ((mPendingCommand as CmdAddEffectObject).CreateEffectObject())
                {
                    Mode = ToolMode.kPlaceNewObject;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Static function to get a list of effects that can be instanced.
        /// </summary>
        /// <param name="bUserMode">Whether or not this tool is in user mode.</param>
        public static List<String> GetEffectNames(bool bUserMode)
        {
            // In user mode, only names listed in ValidUserFX are kept.
            List<String> effectNames = new List<String>((String[])EffectComponent.GetEffectNameList().ToArray(typeof(String)));

            if (bUserMode)
            {
                effectNames.RemoveAll(delegate(string match)
                {
                    return !BaseGameWorldObjects.ValidUserFX.Contains(match);
                });
            }
            return effectNames;
        }

        /// <summary>
        /// Adds a new speed tree object.
        /// </summary>
        /// <param name="treeKey">The tree file to instance onto the lot.</param>
        /// <param name="treeName">The name of the tree file to instance onto the lot.</param>
        internal bool AddSpeedTreeObject(ResourceKey treeKey, string treeName)
        {
            // Each tree gets a fresh random seed.
            mPendingCommand = new CmdAddTreeObject(treeKey, treeName, (uint)mRandGen.Next(), false);
            if ((mPendingCommand as CmdAddTreeObject).CreateTreeObject())
            {
                Mode = ToolMode.kPlaceNewObject;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether or not rotation snapping should be applied, which is the case while the Shift key is down.
        /// </summary>
        private bool SnapRotation()
        {
            return ((Control.ModifierKeys & Keys.Shift) != 0);
        }

        /// <summary>
        /// Defines sub-types that modify the display of the tree list combo-box.
        /// </summary>
        internal enum eToolSubType
        {
            kEffect,
            kSpeedTree,
            kDataBase,
        }
    }
}
