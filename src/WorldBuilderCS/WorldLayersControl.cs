/*
 * Shows the current world as a tree: a world root, an italic global object-manager node, and one
 * node per layer or lot, where every manager node has a References group at child index 0 for
 * nested managers and a GameObjects group at child index 1 for game objects. Init calls Shutdown
 * and then InitTreeControl, which recreates the tree control, fills it through the recursive
 * CreateNode overloads and subscribes to tree and revision-control events; Shutdown unsubscribes
 * and disposes the managers held in node tags. Nodes are found through GetNodeFromKey, keyed
 * either by a numeric object or manager Id or by one of the fixed string keys. Context-menu
 * handlers share the node the menu was opened on through mContextMenuNode, which the opener sets
 * and most handlers clear once used. Revert handling records open objects and never-saved managers
 * so that new files can be deleted and the affected nodes reloaded once the revert is submitted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using Sims3.CSHost;
using Crownwood.DotNetMagic;
using System.Runtime.InteropServices;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using LabelEditEventArgs = Crownwood.DotNetMagic.Controls.LabelEditEventArgs;

using Sims3.RevisionControl;
using ToolUtil.RevisionControl;
using WorldBuilderCS.Localization;
using WorldBuilderCS.Forms;
using WorldBuilderCS.WorldHost;

namespace WorldBuilderCS {    
    /// <summary>
    /// Summary description for WorldLayersControl.
    /// </summary>
    public partial class WorldLayersControl : UserControl {
        private readonly object mLockObject = new object();
        /// <summary>
        /// String keys mark the fixed structural nodes, while manager and game-object nodes are
        /// keyed by their numeric Id, so one GetNodeFromKey call serves both kinds. The References
        /// and GameObjects keys repeat under every manager node, so code recognises those group
        /// nodes by comparing their key and by their position, never by looking the key up.
        /// </summary>
        private const string kWorldNodeKey = "WorldNodeKey";
        private const string kReferencesNodeKey = "ReferencesNodeKey";
        private const string kObjectsNodeKey = "GameObjectsNodeKey";
        private const string kGlobalObjMgrNodeKey = "GlobalObjMgrNodeKey";
        /// <summary>
        /// Indices into the icon strips loaded in the constructor. The same index picks the icon
        /// for a revision-control status in the world, layer and lot strips alike, and
        /// kObjMgrEditableIndex picks the marker for a manager that has been edited or newly
        /// created.
        /// </summary>
        private const int kNormalIndex = 0;
        private const int kCheckedOutIndex = 1;
        private const int kOpenedByOtherIndex = 2;
        private const int kOpenedForAddIndex = 3;
        private const int kNotOpenedIndex = 4;
        private const int kObjMgrEditableIndex = 5;
        //don't need to free this image list ourselves, we'll rely on the tree control and the world layers control
        //to tell us when they're going away
        private ImageList mLayersImageList = new ImageList();
        private ImageList mLotsImageList = new ImageList();
        private ImageList mWorldImageList = new ImageList();

        /// <summary>
        /// Main form that owns the current world, the selection and the settings; it is set by
        /// Init, and almost every method dereferences it, so they assume Init has run.
        /// </summary>
        private WorldBuilderMainForm mApp;
        /// <summary>
        /// Node that the last context menu was opened on. OnShowContextMenuNode sets it and the
        /// menu handlers read it; AddGameObject, IsObjectManagerAvailableForLot and AddLot also
        /// read and clear it, so a value left by an earlier menu decides where a new object or lot
        /// is placed.
        /// </summary>
        private Node mContextMenuNode;
        /// <summary>
        /// Node currently drawn in bold as the active layer. AddToNode uses it as the parent for a
        /// lot dropped on or added to the world node, and refuses the lot while it is null.
        /// </summary>
        private Node mActiveLayer;
        /// <summary>
        /// True from the end of a completed InitTreeControl until Shutdown; it keeps
        /// InitTreeControl from building the tree twice and makes lookups and shutdown do nothing
        /// on an empty control.
        /// </summary>
        private bool mbInited = false;
        /// <summary>
        /// The inner tree of mSearchableTreeControl. InitTreeControl recreates the outer control
        /// and reassigns this field, so it is null until the first initialisation.
        /// </summary>
        private TreeControl mTreeControl;
        /// <summary>
        /// Objects that had an open changelist when OnRevertChangeList ran; OnChangelistReverted
        /// reloads them and DeleteNewObjMgrs removes the ones that were only opened for add.
        /// </summary>
        private List<RevisionControlObject> mOpenRevControlObjs = new List<RevisionControlObject>();
        /// <summary>
        /// Managers that had no save path when OnRevertChangeList ran, meaning they were never
        /// written to disk; DeleteNewObjMgrs removes their nodes after a revert.
        /// </summary>
        private List<ObjectManager> mNewObjMgrs = new List<ObjectManager>();

        /// <summary>
        /// One tooltip shared by the whole tree; OnMouseMove replaces its text with the file path
        /// of whichever node the pointer is over.
        /// </summary>
        private ToolTip mToolTip = new ToolTip();

        /// <summary>
        /// The designer code builds the searchable tree first; the three icon strips are then
        /// loaded with a 16 by 16 image size so the index constants can pick single icons out of
        /// each.
        /// </summary>
        public WorldLayersControl() {
            InitializeComponent();
            mLayersImageList = ResourceHelper.LoadBitmapStrip(this.GetType(), "WorldBuilderCS.Resources.LayerIcons.bmp", new Size(16, 16));
            mLotsImageList = ResourceHelper.LoadBitmapStrip(this.GetType(), "WorldBuilderCS.Resources.LotsIcons.bmp", new Size(16, 16));
            mWorldImageList = ResourceHelper.LoadBitmapStrip(this.GetType(), "WorldBuilderCS.Resources.WorldIcons.bmp", new Size(16, 16));
            // Replaces the designer's literal filter label with the localised one; InitTreeControl
            // repeats this for every control it creates.
            mSearchableTreeControl.FilterLabelName = Strings.kFilter;
        }

        /// <summary>
        /// Initializes the world layers control
        /// </summary>
        /// <param name="mainForm">mainForm is a reference to the WorldBuilderMainForm object</param>
        public void Init(WorldBuilderMainForm mainForm) {
            // A null form is rejected before Shutdown runs, so the tree of the previously loaded
            // world is left as it was.
            if (mainForm == null) {
                throw new ArgumentNullException("mainForm", Strings.kError_WorldLayersControlInit);
            }

            //make sure we don't add ourselves multiple times
            Shutdown();

            // Stored before InitTreeControl, which reads the world from this form.
            mApp = mainForm;

            // InitTreeControl returns false only when the inner tree control is missing; the
            // control then shows no world and no active layer is applied.
            if (!InitTreeControl()) {
                return;
            }

            // The ActiveLayer setting holds a manager Id as decimal text, written by
            // OnSetActiveLayer, so parsing it gives back the numeric key of the layer node. Text
            // that does not parse is ignored and no layer is made active.
            if (mApp.WorldSettings.ContainsKey("ActiveLayer")) {
                string activeLayerIdStr = mApp.WorldSettings["ActiveLayer"];
                ulong activeLayerId;
                if (ulong.TryParse(activeLayerIdStr, out activeLayerId)) {
                    Node activeNode = mTreeControl.GetNodeFromKey(activeLayerId);
                    if (activeNode != null) {
                        ObjectManager activeLayer = activeNode.Tag as ObjectManager;
                        World currentWorld = mApp.GetCurrentWorld();
                        // The world's active manager and the bold node are switched together so
                        // both point at the saved layer.
                        currentWorld.SetActiveObjectManager(activeLayer);
                        SetActiveLayer(activeNode);
                    } else {
                        //if there's no active layer that means we need to create one
                        //but this should never happen because InitTreeControl should have
                        //set the GlobalObjMgr as the active obj manager if there wasn't any
                        //active layer
                        Debug.Assert(false, "Error: This world doesn't have an active ObjMgr set. WorldLayersControl.createLayer");
                    }
                }
            } else {
                //this should never happen
                World currWorld = mApp.GetCurrentWorld();
                // Only the Id of this manager is needed to find its node; the using block disposes
                // the returned manager when the lookup is done.
                using (ObjectManager activeObjMgr = currWorld.GetActiveObjectManager()) {
                    if (activeObjMgr != null) {
                        Node activeNode = mTreeControl.GetNodeFromKey(activeObjMgr.Id);
                        // SetActiveLayer ignores a null node or one whose tag is not a Layer, so
                        // an Id without a layer node leaves nothing active.
                        SetActiveLayer(activeNode);
                    } else {
                        Debug.Assert(false, "Error: There is no active layer set. This is not supposed to happen. WorldLayersControl.Init");
                    }
                }
            }
        }

        /// <summary>
        /// Removes all references to any loaded world so that it can be freed.
        /// </summary>
        public void Shutdown() {
            // Does nothing before the first completed initialisation, which lets Init call it
            // unconditionally.
            if (mbInited) {
                mSearchableTreeControl.ClearFilter();  // Must be called before removing objects from the tree.

                //unregister event handlers
                ShutdownEventHandlers();

                // Disposing recursively from the world node releases every manager held in a node
                // tag, nested references and the global manager included, before the nodes are
                // dropped by the clear below.
                Node worldNode = mTreeControl.GetNodeFromKey(kWorldNodeKey);

                if (worldNode != null) {
                    DisposeNode(worldNode);
                }

                // Removes the world node, the only root, so the next InitTreeControl starts from
                // an empty tree.
                mTreeControl.Nodes.Clear();

                // Cleared last, after ShutdownEventHandlers has checked it, because that method
                // does nothing once this flag is false.
                mbInited = false;
            }
        }

        /// <summary>
        /// Overload that keeps the availability check, so nothing happens when no layer reports an
        /// unclustered tree.
        /// </summary>
        public void AutoClusterTrees() {
            AutoClusterTrees(false);
        }

        /// <summary>
        /// Clears the current selection and clusters the trees of every layer, or of the layers
        /// picked in a dialog, refreshing each changed layer's GameObjects group.
        /// </summary>
        public void AutoClusterTrees(bool bSkipAvalabilityCheck) {
            if (!mbInited) {
                return;
            }

            //an unclustered tree may or may not remain an unclustered tree because user can turn cluster off
            //from objects properties dialog, so we won't go and check if there's an unclustered tree now
            //before doing this. This is to make things consistant with console behaviour
            if (!bSkipAvalabilityCheck && !IsUnclusteredTreeAvailable()) {
                return;
            }

            //deselect all selected nodes
            mApp.ClearCurrentSelection();

            // The list holds detached copies of the layer nodes with the global layer excluded;
            // ClusterTrees maps them back to live nodes by key.
            List<Node> layerNodes = GetLayerNodes();

            // When IsUserWorldBuilder is false the user picks the layers in a dialog and
            // cancelling aborts; when it is true every layer is clustered without asking.
            if (!WorldBuilderMainForm.IsUserWorldBuilder) {
                ClusterTreesDialog clusterTreesDlg = new ClusterTreesDialog(layerNodes);
                DialogResult dr = clusterTreesDlg.ShowDialog();

                if (dr == DialogResult.OK) {
                    layerNodes = clusterTreesDlg.GetCheckedItems();
                } else {
                    return;
                }
            }

            // Only layers whose ClusterTrees call reports a change are rebuilt in the tree.
            ClusterTrees(layerNodes);
        }

        /// <summary>
        /// Unlike clustering, this always asks through the dialog and skips the availability check,
        /// so it can run on layers that have nothing clustered.
        /// </summary>
        public void UnclusterTrees() {
            if (!mbInited) {
                return;
            }

            //deselect all selected nodes
            mApp.ClearCurrentSelection();

            List<Node> layerNodes = GetLayerNodes();
            ClusterTreesDialog clusterTreesDlg = new ClusterTreesDialog(layerNodes);
            DialogResult dr = clusterTreesDlg.ShowDialog();

            if (dr == DialogResult.OK) {
                layerNodes = clusterTreesDlg.GetCheckedItems();
                UnclusterTrees(layerNodes);
            }
        }
         
        #region User events

        /// <summary>
        /// This function is used to add a new game object to the world and to the proper object manager.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="addedGameObject">Reference to the added game object</param>
        /// <returns>True, if the added game object was added to world and to the proper node, otherwise false.</returns>
        internal bool AddGameObject(AddGameObjectEventArgs e, out RCSGameObject addedGameObject) {
            // Cleared first so every early return leaves the out parameter null.
            addedGameObject = null;

            // The node from the last context menu is taken and cleared, so a menu target is used
            // by at most one add.
            Node selectedNode = mContextMenuNode;
            mContextMenuNode = null;

            //make sure we don't already have this entry
            if (e.GameObject != null) {
                // A game object whose ObjectId is already a node key is refused, which keeps each
                // Id present once in the tree.
                Node checkNode = mTreeControl.GetNodeFromKey(e.GameObject.ObjectId);
                if (checkNode != null) {
                    return false;
                }
            }

            //check if the selected node is a lot
            if (selectedNode != null && selectedNode.Tag is Lot) {
                // Game objects are not added to a lot from here; a lot target falls back to the
                // active layer below.
                selectedNode = null;
            }

            // With no usable target, the world's active manager decides; a world without one gets
            // a message asking for a new layer.
            if (selectedNode == null) {
                World currWorld = mApp.GetCurrentWorld();
                ObjectManager activeObjMgr = currWorld.GetActiveObjectManager();
                if (activeObjMgr == null) {
                    MessageBox.Show(Strings.kObject_PleaseAddNewLayer);
                    return false;
                }
                // If the active manager has no node of its own, the global node is used instead;
                // the global check below then refuses it, so the caller gets false after a
                // message.
                selectedNode = mTreeControl.GetNodeFromKey(activeObjMgr.Id) ?? mTreeControl.GetNodeFromKey(kGlobalObjMgrNodeKey);
                // Only the Id was needed; the manager returned by the world is disposed straight
                // away.
                activeObjMgr.Dispose();
            }

            // Rejects a target whose tag is not a manager, such as a group node with no tag or a
            // game-object node picked from a context menu.
            ObjectManager objMgr = selectedNode.Tag as ObjectManager;
            if (objMgr == null) {
                return false;
            }

            // Game objects may not be placed in the global manager; the manager returned for the
            // comparison is disposed after it.
            using (ObjectManager globalObjMgr = mApp.GetCurrentWorld().GetGlobalObjectManager()) {
                if (globalObjMgr.Equals(objMgr)) {
                    MessageBox.Show(Strings.kError_AddScriptObject);
                    return false;
                }
            }

            // Effects and trees are created by the target manager from the tool's name, position
            // and level, while database objects arrive already built in e.GameObject; any other
            // tool type is refused.
            switch (e.GameObjectType) {
                case PlaceNewObjectTool.eToolSubType.kEffect: {
                        addedGameObject = objMgr.AddEffectObject(e.EffectName, e.PosX, e.PosZ, e.Level);
                        break;
                    }
                case PlaceNewObjectTool.eToolSubType.kSpeedTree: {
                        addedGameObject = objMgr.AddTreeObject(e.InstanceKey, e.Variant, e.PosX, e.PosZ, e.Level);
                        break;
                    }
                case PlaceNewObjectTool.eToolSubType.kDataBase: {
                        addedGameObject = e.GameObject;
                        // BuildBuy and PlaceGameObjects both use this function to add a new game object.
                        // Build/Buy always downloads the new game object, and the loader needs it to be in someone's resource list.
                        // So, always add to the active layer rather than the global layer.
                        if (!objMgr.AddObject(addedGameObject)) {
                            return false;
                        }
                        break;
                    }
                default: {
                        return false;
                    }
            }

            // A creation call that returns no object makes the whole add fail without touching the
            // tree.
            if (addedGameObject == null) {
                return false;
            }

            // The instance name is set before AddToNode because SetObjectDisplayName falls back to
            // InstanceName plus a number when the manager has no free display name for the object.
            addedGameObject.InstanceName = e.InstanceName;
            addedGameObject.Manager = objMgr;
            // AddToNode names, attaches and selects the node in the tree; the object is then also
            // made the main form's selection.
            AddToNode(selectedNode, addedGameObject);
            mApp.SelectGameObject(addedGameObject);
            return true;
        }

        /// <summary>
        /// Adds a clone to the manager that holds the original, which is the grandparent of the
        /// original's node: object node, then GameObjects group, then manager node. The original
        /// must already have a node in the tree.
        /// </summary>
        internal bool AddClonedObject(RCSGameObject clonedObj, RCSGameObject parentObj) {
            //make sure we don't already have this entry
            Node checkNode = mTreeControl.GetNodeFromKey(clonedObj.ObjectId);
            if (checkNode != null) {
                return false;
            }

            Node parentNode = mTreeControl.GetNodeFromKey(parentObj.ObjectId);

            Node parentObjMgrNode = parentNode.Parent.Parent;
            ObjectManager objMgr = parentObjMgrNode.Tag as ObjectManager;
            if (objMgr != null) {
                // The node is added only when the manager accepts the clone, and the clone is then
                // selected in the main form.
                if (objMgr.AddClonedObject(parentObj, clonedObj)) {
                    AddToNode(parentObjMgrNode, clonedObj);
                    clonedObj.Manager = objMgr;
                    mApp.SelectGameObject(clonedObj);
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// This function is called to manually get a game object deleted from a world
        /// </summary>
        /// <param name="gameObj"></param>
        /// <returns></returns>
        internal bool DeleteGameObject(RCSGameObject gameObj) {
            // The result only tells whether the object had a node in the tree; RemoveGameObjNode
            // does the actual removal or shows why it refuses.
            bool deleted = false;

            if (gameObj != null) {
                Node gameObjNode = mTreeControl.GetNodeFromKey(gameObj.ObjectId);

                if (gameObjNode != null) {
                    RemoveGameObjNode(gameObjNode);
                    deleted = true;
                }
            }

            return deleted;
        }

        /// <summary>
        /// This function is used to remove a game object from its parent ObjectManager (through the C# layer) and from the tree.
        /// This function is specifically being used for script objects that are being replaced in the global.xml.
        /// </summary>
        /// <param name="gameObjectId"></param>
        /// <returns>True, if the selected game object is removed sucessfully, otherwise false.</returns>
        internal bool RemoveGameObjectFromManagerAndScene(ulong gameObjectId) {
            // Used for script objects moving out of a manager: the manager is reached as the
            // grandparent of the object's node.
            Node gameObjectNode = mTreeControl.GetNodeFromKey(gameObjectId);

            if (gameObjectNode != null) {
                Node objMgrNode = gameObjectNode.Parent.Parent;
                ObjectManager objMgr = objMgrNode.Tag as ObjectManager;
                // The global manager is found by its fixed string key, because its node is not
                // keyed by the manager's Id.
                Node globalObjMgrNode = mTreeControl.GetNodeFromKey(kGlobalObjMgrNodeKey);
                ObjectManager globalObjMgr = globalObjMgrNode.Tag as ObjectManager;

                //NOTE: we don't allow you to delete a script object through normal means when it is actually in
                //the global object manager. This function can be call in doors and windows when you delete a script
                //object, but as long as it lives on some other object manager, we need to callthis function, but
                //we don't want to be able to delete it when it lives on the global object manager
                if ((objMgr is Lot) || objMgr.Id == globalObjMgr.Id) {
                    MessageBox.Show(Strings.kError_DeleteScriptObject);
                    return false;
                }

                // Removal order: clear the main form's selection if it holds this object, remove
                // it from the manager and scene, then drop its node.
                if (objMgr != null) {
                    RCSGameObject rcsObj = gameObjectNode.Tag as RCSGameObject;
                    // Clearing the selection first keeps the main form from pointing at an object
                    // that is about to leave the scene.
                    if (mApp.GetCurrentlySelectedObject() == rcsObj) {
                        mApp.ClearCurrentObjectSelection();
                    }
                    objMgr.RemoveObjectFromManagerAndScene(gameObjectId);
                    gameObjectNode.Remove();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This function is used to add a game object to a manager and to the scene;
        /// This function is specifically being used for script objects that are being returned to the global.xml.
        /// </summary>
        /// <param name="gameObject"></param>
        /// <returns>True, if added successfully, otherwise false.</returns>
        internal bool AddGameObjectToManagerAndScene(RCSGameObject gameObject) {
            // Script objects returned to a manager always go to the active layer, found through
            // the Id of the world's active manager.
            World world = mApp.GetCurrentWorld();
            ObjectManager activeObjMgr = world.GetActiveObjectManager();

            if (activeObjMgr == null) {
                return false;
            }

            Node activeLayerNode = mTreeControl.GetNodeFromKey(activeObjMgr.Id);
            // The manager returned by the world is disposed as soon as its Id has been used for
            // the lookup.
            activeObjMgr.Dispose();

            if (activeLayerNode == null) {
                return false;
            }

            // The add goes through the manager instance held by the node's tag, not through the
            // disposed lookup result.
            ObjectManager activeObjMgrTag = activeLayerNode.Tag as ObjectManager;

            if (activeObjMgrTag != null) {
                // The object is matched by ObjectId only; its node is created under the layer only
                // when the manager reports success.
                if (activeObjMgrTag.AddObjectToManagerAndScene(gameObject.ObjectId)) {
                    AddToNode(activeLayerNode, gameObject);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs before the lot-placement tool starts and decides whether a target for the new lot
        /// exists, showing a message that explains why not when it returns false.
        /// </summary>
        internal bool IsObjectManagerAvailableForLot() {
            World world = mApp.GetCurrentWorld();
            if (world == null) {
                return false;
            }

            // Taken and cleared like in the other add paths; it is put back below only when the
            // lot should go to this node.
            Node selectedNode = mContextMenuNode;
            mContextMenuNode = null;
            if (selectedNode != null) {
                string nodeKey = selectedNode.Key as string;
                // A lot can never be added to the global layer, so opening the tool from the
                // global node is refused at once.
                if (!String.IsNullOrEmpty(nodeKey) && kGlobalObjMgrNodeKey.CompareTo(selectedNode.Key) == 0) {
                    MessageBox.Show(Strings.kError_AddLotToGlobalLayer);
                    return false;
                }
            }

            // Any non-null node whose tag is null or a Layer qualifies: the world node (no tag)
            // and layer nodes pass here, while lot and game-object nodes fall through to the
            // active-manager check.
            if ((selectedNode != null) && ((selectedNode == null) || (selectedNode.Tag == null) || (selectedNode.Tag is Layer))) {
                mContextMenuNode = selectedNode;  // AddLot puts the lot on the layer whose Add Lot started the tool
                return true;
            }

            using (ObjectManager activeObjMgr = world.GetActiveObjectManager()) {
                // An active manager with Id 0 is treated the same as no active manager.
                if (activeObjMgr != null && activeObjMgr.Id != 0) {
                    return true;
                } else {
                    // The message tells the user either to make an existing layer active or to
                    // create a first layer, depending on whether the world has any managers.
                    uint numLayers = world.NumberObjectManagers;
                    if (numLayers != 0) {
                        MessageBox.Show(Strings.kLayers_PleaseSetLayerAsActiveOrUseContextMenu);
                    } else {
                        MessageBox.Show(Strings.kLayers_PleaseAddNewLayerBeforeAddingLot);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Places a new lot under the layer chosen from the context menu, or under the active
        /// layer, and records its Id in the world's EditableObjMgrs.
        /// </summary>
        internal bool AddLot(Lot newLot) {
            if (newLot == null) {
                return false;
            }

            World world = mApp.GetCurrentWorld();
            // Reads the node that IsObjectManagerAvailableForLot left in place for it, and clears
            // it.
            Node selectedNode = mContextMenuNode;
            mContextMenuNode = null;

            //make sure we don't already have this entry
            if (mTreeControl.GetNodeFromKey(newLot.Id) != null) {
                return false;
            }

            //you cannot add a lot to another lot so we're choosing to add to the active layer
            if (selectedNode == null || (selectedNode != null && selectedNode.Tag != null && !(selectedNode.Tag is Layer))) {
                ObjectManager activeObjMgr = world.GetActiveObjectManager();

                if (activeObjMgr == null) {
                    uint numLayers = world.NumberObjectManagers;
                    if (numLayers != 0) {
                        MessageBox.Show(Strings.kLayers_PleaseSetLayerAsActiveOrUseContextMenu);
                    } else {
                        MessageBox.Show(Strings.kLayers_PleaseAddNewLayerBeforeAddingLot);
                    }
                    return false;
                }
                // The active manager's Id leads to its layer node, which becomes the parent of the
                // lot's References entry.
                Node activeLayerNode = mTreeControl.GetNodeFromKey(activeObjMgr.Id);

                // The lot is recorded as editable only when AddToNode placed it; the active
                // manager is disposed on both outcomes.
                if (AddToNode(activeLayerNode, newLot)) {
                    world.EditableObjMgrs.AddEntry(newLot.Id);
                    activeObjMgr.Dispose();
                    return true;
                } else {
                    activeObjMgr.Dispose();
                    return false;
                }
            }

            if (AddToNode(selectedNode, newLot)) {
                world.EditableObjMgrs.AddEntry(newLot.Id);
                return true;
            }

            return false;
        }

        /// <summary>
        /// A lot with a node is removed from the world and disposed through RemoveObjMgrNode; a lot
        /// with no node is shut down and disposed directly, and false is returned.
        /// </summary>
        internal bool DeleteLot(Lot deletedLot) {
            bool deleted = false;

            if (deletedLot != null) {
                Node deletedLotNode = mTreeControl.GetNodeFromKey(deletedLot.Id);

                if (deletedLotNode != null) {
                    RemoveObjMgrNode(deletedLotNode, false);
                    deleted = true;
                } else {
                    deletedLot.Shutdown();
                    deletedLot.Dispose();
                }
            }

            return deleted;
        }

        /// <summary>
        /// Returns null before initialisation or when no node has this Id.
        /// </summary>
        internal string GetGameObjectNodeName(ulong objectId) {
            if (mbInited) {
                Node gameObjNode = mTreeControl.GetNodeFromKey(objectId);
                if (gameObjNode != null) {
                    return gameObjNode.Text;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null before initialisation, when the Id has no node, or when that node's tag is
        /// not an RCSGameObject.
        /// </summary>
        internal RCSGameObject GetGameObjectNodeGivenId(ulong objectId) {
            if (!mbInited) {
                return null;
            }

            Node gameObjNode = mTreeControl.GetNodeFromKey(objectId);
            RCSGameObject gameObj = null;

            if (gameObjNode != null && gameObjNode.Tag != null) {
                gameObj = gameObjNode.Tag as RCSGameObject;
            }

            return gameObj;
        }

        /// <summary>
        /// Same lookup as for game objects, but the node's tag must be a Lot.
        /// </summary>
        internal Lot GetLotNodeGivenId(ulong lotId) {
            if (!mbInited) {
                return null;
            }

            Node lotNode = mTreeControl.GetNodeFromKey(lotId);
            Lot lotFromTag = null;

            if (lotNode != null && lotNode.Tag != null) {
                lotFromTag = lotNode.Tag as Lot;
            }

            return lotFromTag;
        }

        /// <summary>
        /// Returns the lot node's displayed text, or null when there is no such node or the control
        /// is not initialised.
        /// </summary>
        internal string GetLotNodeNameGivenId(ulong lotId) {
            if (!mbInited) {
                return null;
            }

            Node lotNode = mTreeControl.GetNodeFromKey(lotId);

            return lotNode != null ? lotNode.Text : null;
        }

        /// <summary>
        /// Revert all open changelists.
        /// </summary>
        internal void OnRevertChangeList() {
            // With revision control enabled, walks every revision-controlled object in the tree
            // plus the world and records the ones in an open changelist, reverting each, for
            // OnChangelistReverted to reload later.
            if (mApp.EnableRCSControl) {
                List<RevisionControlObject> openRevControlObjs = new List<RevisionControlObject>();
                FindRevControlObjs(ref openRevControlObjs);

                // Both lists are rebuilt from scratch, so entries from an earlier revert are
                // dropped.
                mOpenRevControlObjs.Clear();
                mNewObjMgrs.Clear();

                foreach (RevisionControlObject revControlObj in openRevControlObjs) {
                    // If the revControlobject is part of an open changelist, revert changelist.
                    if (revControlObj.IsPartofOpenChangeList()) {
                        revControlObj.OnRevertChangeList();
                        mOpenRevControlObjs.Add(revControlObj);
                    }

                    // Register new objmgrs to be deleted.
                    ObjectManager objMgr = revControlObj as ObjectManager;
                    if (objMgr != null) {
                        // An empty save path marks a manager that was never saved; such managers
                        // are recorded whether or not they were part of the changelist.
                        string filePath = objMgr.GetSaveFilePath();

                        if (String.IsNullOrEmpty(filePath)) {
                            mNewObjMgrs.Add(objMgr);
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Refreshes the world node's text after the world's file name may have changed.
        /// </summary>
        internal void SetWorldNodeName() {
            World world = mApp.GetCurrentWorld();
            if (world == null) {
                return;
            }

            //we need to set the worldNode text since the world name could have potentially gone unnamed and we just named it
            string worldName = world.GetWorldFileName();
            // An unnamed world shows the localised placeholder; a named one gets the extension
            // appended, so a file name of Town shows as Town.world.
            if (string.IsNullOrEmpty(worldName)) {
                worldName = Strings.kWorldLayer;
            } else {
                worldName += ".world";
            }

            Node worldNode = mTreeControl.GetNodeFromKey(kWorldNodeKey);
            if (worldNode != null) {
                worldNode.Text = worldName;
            }
        }

        /// <summary>
        /// Does nothing before InitTreeControl has set mTreeControl or when no node has this Id.
        /// </summary>
        internal void RefreshObjectManagerNode(ulong objManagerId) {
            if (mTreeControl != null) {
                Node objMgrNode = mTreeControl.GetNodeFromKey(objManagerId);

                if (objMgrNode != null) {
                    RefreshNode(objMgrNode);
                }
            }
        }

        /// <summary>
        /// Iterates over all open changelists and returns all revControlObjs.
        /// </summary>
        /// <param name="openRevControlObjs"></param>
        private void FindRevControlObjs(ref List<RevisionControlObject> openRevControlObjs) {
            // Collects the tags of the tree under the world node, then adds the world itself,
            // whose node has no tag.
            if (mApp.EnableRCSControl) {
                Node node = mTreeControl.GetNodeFromKey(kWorldNodeKey);

                if (node != null) {
                    FindRevControlObjs(node, ref openRevControlObjs);
                }

                RevisionControlObject worldNode = mApp.GetCurrentWorld();

                if (worldNode != null) {
                    openRevControlObjs.Add(worldNode);
                }
            }
        }

        /// <summary>
        /// Post-order walk: children are collected before their parent, so nested managers and game
        /// objects come ahead of the manager that holds them.
        /// </summary>
        private static void FindRevControlObjs(Node currentNode, ref List<RevisionControlObject> openRevControlObjs) {
            foreach (Node node in currentNode.Nodes) {
                FindRevControlObjs(node, ref openRevControlObjs);
            }

            RevisionControlObject revObj = currentNode.Tag as RevisionControlObject;
            if (revObj != null) {
                openRevControlObjs.Add(revObj);
            }
        }

        /// <summary>
        /// Iterates over all rev objects and refreshes their status.
        /// </summary>
        private void RefreshRevControlStatus() {
            // Asks each revision-controlled object in the tree, and the world, to refresh its
            // status; this method changes no icons itself.
            if (mApp.EnableRCSControl) {
                List<RevisionControlObject> revControlObjs = new List<RevisionControlObject>();
                FindRevControlObjs(ref revControlObjs);

                foreach (RevisionControlObject revControlObj in revControlObjs) {
                    revControlObj.RefreshRCS();
                }
            }
        }

        /// <summary>
        /// this returns you just a copy of the list of nodes in the tree that represent layers
        /// </summary>
        /// <returns></returns>
        private List<Node> GetLayerNodes() {
            // Returns detached copies, so callers must find the live node by Key before changing
            // the tree, as ClusterTrees and GetLayerNodeByName do. The global layer is left out.
            List<Node> nodeList = new List<Node>();

            Node worldNode = mTreeControl.GetNodeFromKey(kWorldNodeKey);

            if (worldNode != null) {
                AddChildNodeOfType(nodeList, worldNode, typeof(Layer));
            }

            return nodeList;
        }

        /// <summary>
        /// Includes lots nested at any depth, because the search walks the whole tree below the
        /// world node.
        /// </summary>
        internal List<Lot> GetAllLots() {
            List<Lot> lotList = new List<Lot>();

            Node worldNode = mTreeControl.GetNodeFromKey(kWorldNodeKey);

            if (worldNode != null) {
                List<Node> lotsNodeList = new List<Node>();
                AddChildNodeOfType(lotsNodeList, worldNode, typeof(Lot));

                Lot tmpLotNode;
                foreach (Node node in lotsNodeList) {
                    if (node != null && node.Tag != null) {
                        tmpLotNode = node.Tag as Lot;
                        lotList.Add(tmpLotNode);
                    }
                }
            }

            return lotList;
        }

        /// <summary>
        /// Returns an empty list before the tree control exists; the global layer is not included.
        /// </summary>
        internal List<Layer> GetAllLayers() {
            List<Layer> layerList = new List<Layer>();

            if (mTreeControl != null) {
                Node worldNode = mTreeControl.GetNodeFromKey(kWorldNodeKey);

                if (worldNode != null) {
                    List<Node> layersNodeList = new List<Node>();
                    AddChildNodeOfType(layersNodeList, worldNode, typeof(Layer));

                    Layer tmpLayerNode;
                    foreach (Node node in layersNodeList) {
                        if (node != null && node.Tag != null) {
                            tmpLayerNode = node.Tag as Layer;
                            layerList.Add(tmpLayerNode);
                        }
                    }
                }
            }

            return layerList;
        }

        /// <summary>
        /// Clears the multi-selection first; the node the context menu was opened on is not
        /// selected again here.
        /// </summary>
        internal void SelectNode(object key) {
            mTreeControl.DeselectAll();

            Node n = mTreeControl.GetNodeFromKey(key);

            if (n != null && n != mContextMenuNode) {
                n.Select();
            }
        }

        /// <summary>
        /// Calls TryEdit on every lot in the tree, found through the same recursive search as
        /// GetAllLots.
        /// </summary>
        internal void CheckoutAllLots() {
            Node worldNode = mTreeControl.GetNodeFromKey(kWorldNodeKey);

            if (worldNode != null) {
                List<Node> lotsNodeList = new List<Node>();
                AddChildNodeOfType(lotsNodeList, worldNode, typeof(Lot));

                Lot tmpLotNode;
                foreach (Node node in lotsNodeList) {
                    if (node != null && node.Tag != null) {
                        tmpLotNode = node.Tag as Lot;
                        if (tmpLotNode != null) {
                            tmpLotNode.TryEdit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calls TryEdit on every layer. The global node is skipped by AddChildNodeOfType, so it is
        /// opened separately afterwards, and only when its tag is a Layer.
        /// </summary>
        internal void CheckoutAllLayers() {
            Node worldNode = mTreeControl.GetNodeFromKey(kWorldNodeKey);

            if (worldNode != null) {
                List<Node> layersNodeList = new List<Node>();
                AddChildNodeOfType(layersNodeList, worldNode, typeof(Layer));

                Layer tmpLayerNode;
                foreach (Node node in layersNodeList) {
                    if (node != null && node.Tag != null) {
                        tmpLayerNode = node.Tag as Layer;
                        if (tmpLayerNode != null) {
                            tmpLayerNode.TryEdit();
                        }
                    }
                }

                Node globNode = mTreeControl.GetNodeFromKey(kGlobalObjMgrNodeKey);
                if (globNode != null) {
                    Layer layer = globNode.Tag as Layer;
                    if (layer != null) {
                        layer.TryEdit();
                    }
                }
            }
        }

        /// <summary>
        /// This function adds all nodes of a given type from the node and its childen to the nodeList
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="node"></param>
        /// <param name="nodeType"></param>
        private static void AddChildNodeOfType(List<Node> nodeList, Node node, Type nodeType) {
            // Matches the exact runtime type, so a tag of a type derived from nodeType is not
            // collected; the walk keeps descending below matches, which finds references nested
            // inside other managers.
            if (node == null)
                return;

            if (node.Tag != null) {
                Type tagType = node.Tag.GetType();
                if (tagType == nodeType) {
                    //We don't need global objmgrnode.
                    string nodeKey = node.Key as string;
                    // Returning here also skips everything below the global node.
                    if (!String.IsNullOrEmpty(nodeKey) && kGlobalObjMgrNodeKey.CompareTo(nodeKey) == 0) {
                        return;
                    }

                    // A copy is added instead of the live node; it shares the Key and Tag of the
                    // original, and callers use the Key to reach the live node again.
                    Node newNode = new Node();
                    newNode.Key = node.Key;
                    newNode.Text = node.Text;
                    newNode.Image = node.Image;
                    newNode.NodeFont = node.NodeFont;
                    newNode.Tag = node.Tag;
                    nodeList.Add(newNode);
                }
            }

            foreach (Node child in node.Nodes) {
                AddChildNodeOfType(nodeList, child, nodeType);
            }
        }

        /// <summary>
        /// Clusters all nodes in the nodeList passed in
        /// </summary>
        /// <param name="nodeList"></param>
        private void ClusterTrees(List<Node> nodeList) {
            // Layout is suspended for the whole batch so the refreshes repaint once.
            mTreeControl.SuspendLayout();

            Node theNode;
            Layer nodeTag;
            foreach (Node node in nodeList) {
                // The list may hold copies from GetLayerNodes, so each entry is resolved to its
                // live node by key; keys no longer in the tree are skipped.
                theNode = mTreeControl.GetNodeFromKey(node.Key);
                if (theNode != null) {
                    nodeTag = theNode.Tag as Layer;
                    if (nodeTag != null && nodeTag.ClusterTrees()) {
                        RefreshNode(theNode);
                    }
                }
            }

            mTreeControl.ResumeLayout();
        }

        /// <summary>
        /// Unclusters all nodes in the nodeList passed in
        /// </summary>
        /// <param name="nodeList"></param>
        private void UnclusterTrees(List<Node> nodeList) {
            // Mirror of ClusterTrees: only layers whose UnclusterTrees call reports a change get
            // their GameObjects group rebuilt.
            mTreeControl.SuspendLayout();

            Node theNode;
            Layer nodeTag;
            foreach (Node node in nodeList) {
                theNode = mTreeControl.GetNodeFromKey(node.Key);
                if (theNode != null) {
                    nodeTag = theNode.Tag as Layer;
                    if (nodeTag != null && nodeTag.UnclusterTrees()) {
                        RefreshNode(theNode);
                    }
                }
            }

            mTreeControl.ResumeLayout();
        }


        /// <summary>
        /// This function is called to clear a node and repopulate all its childen
        /// </summary>
        /// <param name="node"></param>
        private void RefreshNode(Node node) {
            // Rebuilds only the GameObjects group from the manager's current object list and
            // leaves References untouched; a node whose tag is not a manager is ignored.
            ObjectManager objMgr = node.Tag as ObjectManager;

            if (objMgr != null) {
                Cursor = Cursors.WaitCursor;
                Cursor.Current = Cursors.WaitCursor;
                // The GameObjects group is always the second child, as laid out by CreateNode.
                Node targetNode = node.Nodes[1];
                targetNode.Nodes.Clear();

                for (uint i = 0; i < objMgr.ObjectCount; i++) {
                    RCSGameObject obj = objMgr.GetObjectAtIndex(i);
                    // Null or invalid entries are skipped, but the index still counts them, so
                    // fallback names keep the manager's indexing.
                    if ((obj == null) || !obj.Valid) {
                        continue;
                    }

                    Node newNode = CreateNode(obj);

                    string gameObjName = objMgr.GetGameObjDisplayName(obj);
                    
                    if (!String.IsNullOrEmpty(gameObjName)) {
                        newNode.Text = gameObjName;
                    }
                    else {
                        // The fallback uses the object's index in the manager, for example
                        // InstanceName Rock at index 3 gives Rock_3.
                        newNode.Text = obj.InstanceName + "_" + i;
                    }

                    targetNode.Nodes.Add(newNode);
                }
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// This function disposes all objectmanagers' memory.
        /// </summary>
        /// <param name="objMgrNode"></param>
        private void DisposeNode(Node objMgrNode) {
            // Post-order: managers in nested nodes are disposed before the manager of this node.
            // Nodes stay in the tree, so callers remove or clear them afterwards.
            if (objMgrNode == null) return;

            foreach (Node n in objMgrNode.Nodes) {
                DisposeNode(n);
            }

            ObjectManager objMgr = objMgrNode.Tag as ObjectManager;
            if (objMgr != null) {
                objMgr.Dispose();
            }
        }

        /// <summary>
        /// This function checks whether a new parent node is neither null, nor a child node of a node.
        /// </summary>
        /// <param name="newParent"></param>
        /// <param name="child"></param>
        /// <returns>True, if possible, otherwise false.</returns>
        private bool ValidateNewNodePossition(Node newParent, Node child) {
            // Walks from the proposed parent up to the root; meeting the child means the move
            // would place a node inside its own subtree. For example, dropping layer A onto A's
            // own References group is refused because A is an ancestor of that group.
            if (newParent == null || child == null) {
                return false;
            }

            Node traceNewParent = newParent;
            while (traceNewParent != null) {
                if (traceNewParent == child) {
                    return false;
                }
                traceNewParent = traceNewParent.Parent;
            }
            return true;
        }

        /// <summary>
        /// Delegates to AddToNode, which finds the existing node by the manager's Id and moves it
        /// instead of creating a new one.
        /// </summary>
        private void MoveObjMgrNode(Node newParent, Node objMgrNode) {
            if (!ValidateNewNodePossition(newParent, objMgrNode)) {
                return;
            }

            ObjectManager draggedObjMgr = objMgrNode.Tag as ObjectManager;

            AddToNode(newParent, draggedObjMgr);
        }


        /// <summary>
        /// The node is detached from its old parent before being added to the new one.
        /// </summary>
        private void AddAndSelectNode(Node newRoot, Node nodeToMove) {
            if (nodeToMove.Parent != null) {
                nodeToMove.Remove();
            }
            newRoot.Nodes.Add(nodeToMove);

            //select/deselect the node to trigger some repainting logic
            //in the control that will repaint the area and fill it
            //with a 3d camera selection version of the tree control
            mTreeControl.SelectMode = SelectMode.AlwaysOne;
            nodeToMove.Select();
            mTreeControl.SelectMode = SelectMode.AlwaysMulti;
        }


        /// <summary>
        /// Moves a game object between managers. Missing tree structure or wrong tag types throw
        /// inside the try, and the catch turns any failure into one message.
        /// </summary>
        private void MoveObjNode(Node newParent, Node gameObjNode) {
            try {
                if (ValidateNewNodePossition(newParent, gameObjNode)) {
                    if ((gameObjNode.Parent == null) || (gameObjNode.Parent.Parent == null)) {
                        throw new Exception();
                    }

                    // The old manager is the grandparent of the object's node, reached through its
                    // GameObjects group.
                    Node oldObjMgrNode = gameObjNode.Parent.Parent;
                    ObjectManager oldObjMgr = oldObjMgrNode.Tag as ObjectManager;
                    ObjectManager newObjMgr = newParent.Tag as ObjectManager;
                    RCSGameObject obj = gameObjNode.Tag as RCSGameObject;

                    if (oldObjMgr == null || newObjMgr == null || obj == null) {
                        throw new Exception();
                    }

                    // The display name is read from the old manager before removal, then reapplied
                    // in the new one, where SetObjectDisplayName adds a numeric suffix if the name
                    // is taken.
                    string objDispName = oldObjMgr.GetGameObjDisplayName(obj);

                    // The object leaves the old manager first; if the new manager refuses it, the
                    // branch below puts it back.
                    oldObjMgr.RemoveObjectFromManagerAndScene(obj.ObjectId);

                    if (newObjMgr.AddObjectToManagerAndScene(obj.ObjectId)) {
                        // newParent.Nodes[1] is the GameObjects group of the target manager node.
                        AddAndSelectNode(newParent.Nodes[1], gameObjNode);

                        gameObjNode.Text = SetObjectDisplayName(newObjMgr, obj, objDispName);
                    } else {
                        // The node stays where it was when the new manager refuses the object.
                        oldObjMgr.AddObjectToManagerAndScene(obj.ObjectId);
                    }
                }
            } catch {
                MessageBox.Show(this, Strings.kError_UnableToMoveObject, Strings.kAppName);
            }
        }

        /// <summary>
        /// Compares against every other valid object in the manager, skipping the object itself so
        /// keeping its own name is not a clash; the comparison is case-sensitive.
        /// </summary>
        private bool IsObjectDisplayNameTaken(ObjectManager objectManager, string objectName, RCSGameObject gameObject) {
            if (objectManager != null) {
                for (uint i = 0; i < objectManager.ObjectCount; ++i) {
                    RCSGameObject obj = objectManager.GetObjectAtIndex(i);
                    if ((obj != null) && obj.Valid && (obj.ObjectId != gameObject.ObjectId) && (objectManager.GetGameObjDisplayName(obj) == objectName)) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Picks a display name for the object that no other object in the manager uses, stores it
        /// in the manager if it changed, and returns it for the node text.
        /// </summary>
        private string SetObjectDisplayName(ObjectManager objMgr, RCSGameObject gameObject, string gameObjName) {
            if ((gameObjName == null) || (gameObjName.Length == 0)) {
                gameObjName = objMgr.GetGameObjDisplayName(gameObject);
            }           

            // The loop body is empty; the iterator produces each next candidate, InstanceName_i,
            // starting at i = ObjectCount - 1. With three objects, an empty name and InstanceName
            // Tree, it tries Tree_2, then Tree_3 and so on until one is free. With ObjectCount 0
            // the start wraps to uint.MaxValue and the loop does not run.
            for (uint i = objMgr.ObjectCount - 1; (String.IsNullOrEmpty(gameObjName) || IsObjectDisplayNameTaken(objMgr, gameObjName, gameObject)) && (i < uint.MaxValue); gameObjName = gameObject.InstanceName + "_" + (i++)) {
            }

            // Only set new name if it is actually different from the old name.
            string oldName = objMgr.GetGameObjDisplayName(gameObject);
            if (oldName != gameObjName)
                objMgr.SetGameObjDisplayName(gameObject, gameObjName);

            return gameObjName;
        }

        /// <summary>
        /// Maps the manager type to an English default, Unknown for any other type, and passes it
        /// with the kObjMgrTypes_ prefix to the localisation lookup.
        /// </summary>
        private string GetObjMgrTypeLocalizedName(eObjectManagerTypes typeId) {
            string defaultName = "Unknown";
            switch (typeId) {
                case eObjectManagerTypes.kLot: {
                        defaultName = "Lot";
                        break;
                    }
                case eObjectManagerTypes.kLayer: {
                        defaultName = "Layer";
                        break;
                    }
            }
            return WorldBuilderUtils.GetLocalizedString("kObjMgrTypes_", defaultName);
        }

        /// <summary>
        /// Places a game object's node under the GameObjects group of a manager node, with a name
        /// made unique in that manager.
        /// </summary>
        private bool AddToNode(Node selectedNode, RCSGameObject gameObject) {
            if ((selectedNode == null) || (gameObject == null)) {
                return false;
            }

            ObjectManager objMgr = selectedNode.Tag as ObjectManager;
            if (objMgr == null) {
                return false;
            }
            // The GameObjects group is the second child of every manager node.
            Node parentNode = selectedNode.Nodes[1];
            Node newNode = CreateNode(gameObject);

            //make sure we don't already have this entry
            if (mTreeControl.GetNodeFromKey(gameObject.ObjectId) != null) {
                return false;
            }

            newNode.Text = SetObjectDisplayName(objMgr, gameObject, null);
            AddAndSelectNode(parentNode, newNode);
            return true;
        }

        /// <summary>
        /// Puts a manager's node in the tree, creating it when no node has the manager's Id or
        /// moving the existing one. A layer target gets it as a reference under its References
        /// group; the world node takes a layer directly, or a lot under the active layer's
        /// References group.
        /// </summary>
        private bool AddToNode(Node selectedNode, ObjectManager objMgr) {
            if ((selectedNode == null) || (objMgr == null)) {
                return false;
            }
            bool newNode = false;
            Node objMgrNode = mTreeControl.GetNodeFromKey(objMgr.Id);

            if (objMgrNode == null) {
                newNode = true;
                objMgrNode = CreateNode(objMgr);
            }

            Node tmpParent = objMgrNode.Parent;
            int objTypeChildCount = 0;

            object selectedNodeTag = selectedNode.Tag;
            string selectedNodeKey = selectedNode.Key as string;
            // A lot target has a manager tag but is not a Layer, so it is refused in the inner
            // else.
            if (selectedNodeTag != null && selectedNodeTag is ObjectManager) {
                Layer tmpLayer = selectedNodeTag as Layer;
                if (tmpLayer != null) {
                    using (ObjectManager globalObjMgr = mApp.GetCurrentWorld().GetGlobalObjectManager()) {
                        // Lots and layers cannot become references of the global layer; the
                        // manager fetched for the comparison is disposed after it.
                        if (globalObjMgr.Equals(tmpLayer)) {
                            MessageBox.Show(Strings.kError_AddLotToGlobalLayer);
                            return false;
                        }
                    }
                    // The reference is added to the data before the node moves, so a refused
                    // reference leaves the tree unchanged.
                    if (tmpLayer.AddReference(objMgr)) {
                        // Counted before the add, so it equals the position the new reference
                        // takes; with two existing references an unnamed lot gets the suffix _2.
                        objTypeChildCount = selectedNode.Nodes[0].Nodes.Count;
                        //remove node from the tree if it's there, now that the reference is added
                        if (tmpParent != null) {
                            tmpParent.Nodes.Remove(objMgrNode);
                        }
                        selectedNode.Nodes[0].Nodes.Add(objMgrNode);
                    } else {
                        return false;
                    }
                } else {
                    return false;
                }
            } else if (selectedNodeKey != null && selectedNodeKey.CompareTo(kWorldNodeKey) == 0) {
                World world = mApp.GetCurrentWorld();
                if (objMgr is Lot) {
                    // A lot added through the world node needs an active layer to hold it.
                    if (mActiveLayer == null) {
                        MessageBox.Show(Strings.kLayers_PleaseAddNewLayerBeforeAddingLot);
                        return false;
                    }
                    ObjectManager activeLayer = mActiveLayer.Tag as ObjectManager;
                    if (activeLayer != null) {
                        objTypeChildCount = mActiveLayer.Nodes[0].Nodes.Count;
                        if (!activeLayer.AddReference(objMgr)) {
                            return false;
                        }
                        if (tmpParent != null) {
                            tmpParent.Nodes.Remove(objMgrNode);
                        }
                        mActiveLayer.Nodes[0].Nodes.Add(objMgrNode);
                    }
                } else if (objMgr is Layer) {
                    // Counted over the world node's children, which include the global node; with
                    // the global node and two layers, an unnamed new layer gets the suffix _3.
                    objTypeChildCount = selectedNode.Nodes.Count;
                    // The layer is registered with the world as a top-level manager before its
                    // node is placed under the world node.
                    world.AddObjectManager(objMgr);
                    if (tmpParent != null) {
                        tmpParent.Nodes.Remove(objMgrNode);
                    }
                    selectedNode.Nodes.Add(objMgrNode);
                }
            }

            objMgrNode.Key = objMgr.Id;

            // The fallback name is used only when the manager has no name of its own.
            if (String.IsNullOrEmpty(objMgrNode.Text)) {
                string objMgrType = GetObjMgrTypeLocalizedName((eObjectManagerTypes)objMgr.TypeId);
                objMgrNode.Text = objMgrType + "_" + objTypeChildCount;
            }

            // Only newly created nodes get the edited icon; a moved node keeps its current status
            // icon.
            if (newNode) {
                if (objMgr is Lot) {
                    objMgrNode.Image = mLotsImageList.Images[kObjMgrEditableIndex];
                } else if (objMgr is Layer) {
                    objMgrNode.Image = mLayersImageList.Images[kObjMgrEditableIndex];
                }
            }

            //select/deselect the node to trigger some repainting logic
            //in the control that will repaint the area and fill it
            //with a 3d camera selection version of the tree control
            mTreeControl.SelectMode = SelectMode.AlwaysOne;
            objMgrNode.Select();
            mTreeControl.SelectMode = SelectMode.AlwaysMulti;

            return true;
        }

        /// <summary>
        /// The manager is removed from the world first, with bIgnoreRCS passed through, while it is
        /// still undisposed; then every manager in the subtree is disposed and the node is
        /// detached.
        /// </summary>
        private void RemoveObjMgrNode(Node objMgrNode, bool bIgnoreRCS) {
            if (objMgrNode == null) {
                throw new ArgumentNullException("objMgrNode", Strings.kError_RemoveNullObjMgr);
            }

            ObjectManager objMgr = objMgrNode.Tag as ObjectManager;

            if (objMgr != null) {
                World world = mApp.GetCurrentWorld();
                if (world != null) {
                    world.RemoveObjectManager(objMgr, bIgnoreRCS);
                }
            }

            DisposeNode(objMgrNode);

            objMgrNode.Remove();
        }

        /// <summary>
        /// Objects in a lot or in the global manager are refused with a message; otherwise the
        /// object is removed from its manager, found as the grandparent node, and its node is
        /// dropped.
        /// </summary>
        private void RemoveGameObjNode(Node gameObjNode) {
            if (gameObjNode == null) {
                throw new ArgumentNullException("gameObjNode", Strings.kError_RemoveNullGameObj);
            }

            Node objMgrNode = gameObjNode.Parent.Parent;
            ObjectManager objMgr = objMgrNode.Tag as ObjectManager;
            Node globalObjMgrNode = mTreeControl.GetNodeFromKey(kGlobalObjMgrNodeKey);
            ObjectManager globalObjMgr = globalObjMgrNode.Tag as ObjectManager;

            if ((objMgr is Lot) || objMgr.Id == globalObjMgr.Id) {
                MessageBox.Show(Strings.kError_DeleteScriptObject);
            }
            else if (objMgr != null) {
                RCSGameObject rcsObj = gameObjNode.Tag as RCSGameObject;
                // The main form's selection is cleared first when it holds the object being
                // removed.
                if (mApp.GetCurrentlySelectedObject() == rcsObj) {
                    mApp.ClearCurrentObjectSelection();
                }
                objMgr.RemoveObject(rcsObj.ObjectId);
                gameObjNode.Remove();
            }
        }

        /// <summary>
        /// Builds the tree for the current world unless it is already built, returning true in that
        /// case. Throws when the main form has no current world.
        /// </summary>
        private bool InitTreeControl() {
            if (!mbInited) {
                this.SuspendLayout();
                // Position, size and docking of the old control are saved so the replacement takes
                // exactly its place.
                Point oldLocation = mSearchableTreeControl.Location;
                Size oldSize = mSearchableTreeControl.Size;
                DockStyle oldDock = mSearchableTreeControl.Dock;
                Controls.Remove(mSearchableTreeControl);

                // Create a new control, else resources will be freed.
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorldLayersControl));
                mSearchableTreeControl = new ToolUtil.SearchableTreeControl();
                mSearchableTreeControl.AllowDrop = true;
                resources.ApplyResources(this.mSearchableTreeControl, "mSearchableTreeControl");
                this.mSearchableTreeControl.FilterLabelName = Strings.kFilter;
                mSearchableTreeControl.Name = "mSearchableTreeControl";
                mSearchableTreeControl.Location = oldLocation;
                mSearchableTreeControl.Size = oldSize;
                mSearchableTreeControl.Dock = oldDock;
                this.Controls.Add(mSearchableTreeControl);
                this.ResumeLayout(false);

                // The rest of the class works on this inner tree; without it initialisation stops
                // and returns false.
                mTreeControl = mSearchableTreeControl.TreeControl;
                if (mTreeControl == null) {
                    return false;
                }

                mSearchableTreeControl.AllowDrop = true; // searchableTreeControl doesn't allow drop by default. Enable it after adding it.
                // Any change of the filter text collapses the whole tree.
                mSearchableTreeControl.FilterChanged += delegate(Object sender, EventArgs e) { mTreeControl.CollapseAll(); };

                // Multi-select is the normal mode; AddAndSelectNode and AddToNode switch briefly
                // to single select to select one node.
                mTreeControl.SelectMode = SelectMode.AlwaysMulti;

                mTreeControl.AllowDrop = true;
                // Layout stays suspended until the tree is filled and handlers are attached.
                mTreeControl.SuspendLayout();

                World world = mApp.GetCurrentWorld();
                if (world == null) {
                    throw new Exception(Strings.kError_NullWorld);
                }

                //get the world name
                string worldName = world.GetWorldFileName();
                if (String.IsNullOrEmpty(worldName)) {
                    worldName = Strings.kWorldLayer;
                }
                else {
                    worldName += ".world";
                }

                // The world node has no tag and cannot be selected; code recognises it by its
                // string key only.
                Node worldNode = new Node(worldName);
                worldNode.Selectable = false;
                worldNode.Key = kWorldNodeKey;
                int imageListIndex = kNormalIndex;
                // Status to icon mapping, repeated in CreateNode and OnRevObjectStatusChanged:
                // CheckedIn shows the not-opened icon, OpenForEdit and OpenForBranch the
                // opened-for-add icon, OpenForSubmit the checked-out icon, OpenedByOtherUser its
                // own icon, and any other status the normal one.
                switch (world.Status) {
                    case RCSFileStatusType.CheckedIn: {
                            imageListIndex = kNotOpenedIndex;
                            break;
                        }

                    case RCSFileStatusType.OpenForEdit:
                    case RCSFileStatusType.OpenForBranch: {
                            imageListIndex = kOpenedForAddIndex;
                            break;
                        }

                    case RCSFileStatusType.OpenForSubmit: {
                            imageListIndex = kCheckedOutIndex;
                            break;
                        }

                    case RCSFileStatusType.OpenedByOtherUser: {
                            imageListIndex = kOpenedByOtherIndex;
                            break;
                        }
                }
                worldNode.Image = mWorldImageList.Images[imageListIndex];

                // This manager is held by the node's tag for the lifetime of the tree and is
                // disposed by Shutdown.
                ObjectManager globalObjMgr = world.GetGlobalObjectManager();
                Node globalObjMgrNode = CreateNode(globalObjMgr);
                globalObjMgrNode.Text = Strings.kGlobalLayer;
                // The fixed key replaces the Id that CreateNode set, so Id lookups miss this node;
                // ReloadObjMgrNode, OnRevObjectStatusChanged and OnObjMgrEdited fall back to this
                // key for that reason.
                globalObjMgrNode.Key = kGlobalObjMgrNodeKey;
                globalObjMgrNode.Selectable = false;
                globalObjMgrNode.NodeFont = new Font(Control.DefaultFont.FontFamily, Control.DefaultFont.Size, System.Drawing.FontStyle.Italic);
                worldNode.Nodes.Add(globalObjMgrNode);

                // Every top-level manager of the world becomes a child of the world node; an
                // unnamed one is shown as its type name plus its world index, for example Layer_2.
                for (uint i = 0; i < world.NumberObjectManagers; i++) {
                    ObjectManager objMgr = world.GetObjectManagerAtIndex(i);
                    Node objMgrNode = CreateNode(objMgr);
                    if (String.IsNullOrEmpty(objMgrNode.Text)) {
                        string objMgrType = GetObjMgrTypeLocalizedName((eObjectManagerTypes)objMgr.TypeId);
                        objMgrNode.Text = objMgrType + "_" + i;
                    }
                    worldNode.Nodes.Add(objMgrNode);
                }

                mTreeControl.Nodes.Add(worldNode);

                mTreeControl.CollapseAll();
                // Handlers are attached only once the tree is built, so building it raises no
                // handled events.
                InitEventHandlers();

                mTreeControl.ResumeLayout();

                // Set last, so an exception earlier in this method leaves the control
                // uninitialised.
                mbInited = true;
            }
            return true;
        }

        /// <summary>
        /// A node whose tag is not a Layer is ignored; otherwise the previous active node gets the
        /// default font back and the new one is drawn bold and selected.
        /// </summary>
        private void SetActiveLayer(Node activeNode) {
            if ((activeNode != null) && activeNode.Tag is Layer) {
                if (mActiveLayer != null) {
                    mActiveLayer.NodeFont = Control.DefaultFont;
                }

                mActiveLayer = activeNode;
                mActiveLayer.NodeFont = new Font(Control.DefaultFont.FontFamily, Control.DefaultFont.Size, System.Drawing.FontStyle.Bold);
                mActiveLayer.Select();
            }
        }

        /// <summary>
        /// Compares the layers held by the two nodes' tags with Equals rather than comparing the
        /// nodes, and returns false when there is no active layer.
        /// </summary>
        private bool IsActiveLayer(Node objMgrNode) {
            if ((objMgrNode != null) && (objMgrNode.Tag is Layer) && (mActiveLayer != null)) {
                ObjectManager objMgr = objMgrNode.Tag as Layer;
                ObjectManager activeLayer = mActiveLayer.Tag as Layer;

                if ((objMgr != null) && (activeLayer != null)) {
                    return objMgr.Equals(activeLayer);
                }
            }
            return false;
        }

        /// <summary>
        /// This function builds and Crownwood node from the objMgr passed in with all the gameobjects in the objMgr
        /// as child nodes.
        /// </summary>
        /// <param name="objMgr"></param>
        /// <returns></returns>
        private Node CreateNode(ObjectManager objMgr) {
            // Builds a manager node with a References group at index 0, filled recursively with a
            // full node for each referenced manager, and a GameObjects group at index 1 with one
            // node per valid object.
            if (objMgr == null) {
                throw new ArgumentNullException("objMgr", Strings.kError_CreateNodeInvalidObj);
            }

            Node objMgrNode = new Node();
            int imageListIndex = kNormalIndex;

            // The manager's name may be empty; callers then supply a type-based fallback name.
            objMgrNode.Text = objMgr.GetName();
            objMgrNode.Tag = objMgr;
            objMgrNode.Key = objMgr.Id;

            switch (objMgr.Status) {
                case RCSFileStatusType.CheckedIn: {
                        imageListIndex = kNotOpenedIndex;
                        break;
                    }

                case RCSFileStatusType.OpenForEdit:
                case RCSFileStatusType.OpenForBranch: {
                        imageListIndex = kOpenedForAddIndex;
                        break;
                    }

                case RCSFileStatusType.OpenForSubmit: {
                        imageListIndex = kCheckedOutIndex;
                        break;
                    }

                case RCSFileStatusType.OpenedByOtherUser: {
                        imageListIndex = kOpenedByOtherIndex;
                        break;
                    }
            }

            // A manager that is neither a Layer nor a Lot gets no icon.
            if (objMgr is Layer) {
                objMgrNode.Image = mLayersImageList.Images[imageListIndex];
            } else if (objMgr is Lot) {
                objMgrNode.Image = mLotsImageList.Images[imageListIndex];
            }

            Node referencesNode = new Node(Strings.References);
            referencesNode.Selectable = false;
            referencesNode.Key = kReferencesNodeKey;
            objMgrNode.Nodes.Add(referencesNode);

            // Each referenced manager gets its own complete subtree with both groups; an unnamed
            // one takes its reference index as suffix.
            for (uint i = 0; i < objMgr.ReferencesCount; i++) {
                ObjectManager refObjMgr = objMgr.GetReferenceAtIndex(i);
                if (refObjMgr != null) {
                    Node refObjMgrNode = CreateNode(refObjMgr);
                    if (String.IsNullOrEmpty(refObjMgrNode.Text)) {
                        string objMgrType = GetObjMgrTypeLocalizedName((eObjectManagerTypes)refObjMgr.TypeId);
                        refObjMgrNode.Text = objMgrType + "_" + i;
                    }
                    referencesNode.Nodes.Add(refObjMgrNode);
                }
            }

            Node gameObjectsNode = new Node(Strings.GameObjects);
            gameObjectsNode.Selectable = false;
            gameObjectsNode.Key = kObjectsNodeKey;
            objMgrNode.Nodes.Add(gameObjectsNode);

            for (uint i = 0; i < objMgr.ObjectCount; i++) {
                RCSGameObject obj = objMgr.GetObjectAtIndex(i);
                if ((obj != null) && obj.Valid) {
                    Node objNode = CreateNode(obj);

                    string gameObjName = objMgr.GetGameObjDisplayName(obj);
                    // A stored name of "0" counts as no name, so an object with InstanceName Lamp
                    // at index 4 and name "0" is shown as Lamp_4.
                    if (!String.IsNullOrEmpty(gameObjName) && gameObjName.CompareTo("0") != 0) {
                        objNode.Text = gameObjName;
                    }
                    else {
                        objNode.Text = obj.InstanceName + "_" + i;
                    }

                    gameObjectsNode.Nodes.Add(objNode);
                }
            }

            return objMgrNode;
        }

        /// <summary>
        /// This function builds and Crownwood node from the RCSGameObject passed in.
        /// </summary>
        /// <param name="gameObject"></param>
        /// <returns></returns>
        private Node CreateNode(RCSGameObject gameObject) {
            // Throws ArgumentException for a null or invalid object; callers skip invalid objects
            // before calling.
            if (gameObject == null || !gameObject.Valid) {
                throw new ArgumentException(Strings.kError_CreateNodeInvalidObj);
            }

            // The instance name is only the initial text; callers replace it with the display name
            // from the manager.
            Node gameObjNode = new Node(gameObject.InstanceName);
            gameObjNode.Tag = gameObject;
            gameObjNode.Key = gameObject.ObjectId;

            return gameObjNode;
        }

        /// <summary>
        /// Context menus are created anew on each initialisation and their items are rebuilt each
        /// time a menu opens.
        /// </summary>
        private void InitEventHandlers() {
            //init event handlers
            mTreeControl.ContextMenuNode = new ContextMenu();
            mTreeControl.ContextMenuSpace = new ContextMenu();

            mTreeControl.ShowContextMenuNode += OnShowContextMenuNode;
            mTreeControl.ShowContextMenuSpace += OnShowContextMenuSpace;
            mTreeControl.AfterSelect += OnNodeSelected;
            mTreeControl.AfterDeselect += OnNodeDeselect;
            mTreeControl.NodeDrag += OnNodeDragStart;
            mTreeControl.NodeDragOver += OnNodeDragOver;
            mTreeControl.NodeDragDrop += OnNodeDragDrop;
            mTreeControl.KeyDown += OnKeyDown;

            mTreeControl.BeforeLabelEdit += OnBeforeLabelEdit;
            mTreeControl.AfterLabelEdit += OnAfterLabelEdit;

            mTreeControl.MouseMove += OnMouseMove;

            // These static events keep a reference to this control through the handlers until
            // ShutdownEventHandlers removes them.
            RevisionControlObject.StatusChangedEvent += OnRevObjectStatusChanged;
            RevisionControlObject.OutofSyncEvent += OnRevObjOutofSync;
            RevisionControlObject.ReloadedEvent += OnRevObjReloaded;
            RCS.RCSFileSubmittedEvent += OnRCSFileSubmittedHandler;
            ObjectManager.ObjMgrEditedEvent += OnObjMgrEdited;
        }

        /// <summary>
        /// Must run while mbInited is still true, which is why Shutdown calls it before clearing
        /// the flag.
        /// </summary>
        private void ShutdownEventHandlers() {
            if (!mbInited) {
                return;
            }
            mTreeControl.ShowContextMenuNode -= OnShowContextMenuNode;
            mTreeControl.ShowContextMenuSpace -= OnShowContextMenuSpace;
            mTreeControl.AfterSelect -= OnNodeSelected;
            mTreeControl.NodeDrag -= OnNodeDragStart;
            mTreeControl.NodeDragOver -= OnNodeDragOver;
            mTreeControl.NodeDragDrop -= OnNodeDragDrop;
            mTreeControl.KeyDown -= OnKeyDown;

            mTreeControl.BeforeLabelEdit -= OnBeforeLabelEdit;
            mTreeControl.AfterLabelEdit -= OnAfterLabelEdit;

            mTreeControl.MouseMove -= OnMouseMove;

            RevisionControlObject.StatusChangedEvent -= OnRevObjectStatusChanged;
            RevisionControlObject.OutofSyncEvent -= OnRevObjOutofSync;
            RevisionControlObject.ReloadedEvent -= OnRevObjReloaded;
            RCS.RCSFileSubmittedEvent -= OnRCSFileSubmittedHandler;
            ObjectManager.ObjMgrEditedEvent -= OnObjMgrEdited;
        }

        /// <summary>
        /// Returns the manager's own SetName result; false makes OnAfterLabelEdit cancel the edit.
        /// </summary>
        private bool RenameObjMgr(Node objMgrNode, string newName) {
            //you can only rename an objectMgr
            ObjectManager objMgr = objMgrNode.Tag as ObjectManager;
            if ((objMgr == null) || String.IsNullOrEmpty(newName)) {
                return false;
            }

            return objMgr.SetName(newName);
        }

        /// <summary>
        /// Writes the new name into the owning manager, the grandparent node; the node's text is
        /// left to the label edit, which OnAfterLabelEdit does not cancel on this path.
        /// </summary>
        private void RenameGameObject(Node gameObjNode, string newName) {            
            RCSGameObject gameObject = gameObjNode.Tag as RCSGameObject;
            if (gameObjNode.Parent == null || gameObjNode.Parent.Parent == null || String.IsNullOrEmpty(newName)) {
                return;
            }

            ObjectManager objMgr = gameObjNode.Parent.Parent.Tag as ObjectManager;

            if (objMgr != null && gameObject != null) {
                objMgr.SetGameObjDisplayName(gameObject, newName);
            }
        }

        /// <summary>
        /// Replaces a manager's node after the manager was reloaded: the old subtree is disposed
        /// and removed, and a node built from the world's fresh manager is inserted at the same
        /// position with the same font and active-layer marking.
        /// </summary>
        private void ReloadObjMgrNode(ObjectManager objMgr) {
            if ((objMgr == null) || (objMgr.Id == 0)) {
                throw new ArgumentNullException("objMgr", Strings.kError_ReloadObjMgrInvalid);
            }

            ulong objMgrId = objMgr.Id;
            bool bGlobalObjMgr = false;
            if (objMgrId != 0) {
                Node node = mTreeControl.GetNodeFromKey(objMgrId);

                // The global node is keyed by a string, so a failed Id lookup tries it before
                // giving up.
                if (node == null) {
                    Node globObjMgrNode = mTreeControl.GetNodeFromKey(kGlobalObjMgrNodeKey);
                    
                    if (globObjMgrNode != null) {
                        ObjectManager globalObjMgr = globObjMgrNode.Tag as ObjectManager;
                        if (globalObjMgr != null && globalObjMgr.Equals(objMgr)) {
                            node = globObjMgrNode;
                            bGlobalObjMgr = true;
                        }
                    }
                }

                if (node == null) {
                    return;
                }

                // The font is kept so the replacement looks the same; the active-layer state is
                // noted now because disposing the node loses it.
                Font fontTmp = node.NodeFont;
                bool bIsActiveLayer = !bGlobalObjMgr && IsActiveLayer(node);

                Node nodeParent = node.Parent;
                // The node's index under its parent is remembered so the new node goes back into
                // the same place.
                int objIdx = nodeParent.Nodes.IndexOf(node);

                DisposeNode(node);
                node.Remove();

                World world = mApp.GetCurrentWorld();

                if (world == null) {
                    return;
                }

                ObjectManager loadedObjMgr = null;
                if (!bGlobalObjMgr) {
                    // The world supplies a fresh manager for the Id; if it returns none, the old
                    // node stays removed.
                    loadedObjMgr = world.GetObjectManagerGivenId(objMgrId);
                } else {
                    loadedObjMgr = world.GetGlobalObjectManager();
                }
                if (loadedObjMgr != null) {
                    Node refObjMgrNode = CreateNode(loadedObjMgr);
                    refObjMgrNode.NodeFont = fontTmp;

                    if (bGlobalObjMgr) {
                        refObjMgrNode.Text = Strings.kGlobalLayer;
                        refObjMgrNode.Key = kGlobalObjMgrNodeKey;
                        refObjMgrNode.Selectable = false;
                    } else {
                        if (String.IsNullOrEmpty(refObjMgrNode.Text)) {
                            string objMgrType = GetObjMgrTypeLocalizedName((eObjectManagerTypes)loadedObjMgr.TypeId);
                            // An unnamed manager uses its position under the parent as suffix, the
                            // same index it is inserted at.
                            refObjMgrNode.Text = objMgrType + "_" + objIdx;
                        }
                        if (bIsActiveLayer) {
                            SetActiveLayer(refObjMgrNode);
                        }
                    }

                    nodeParent.Nodes.Insert(objIdx, refObjMgrNode);
                    refObjMgrNode.ExpandAll();
                }
            }
        }

        /// <summary>
        /// Init calls Shutdown first, so this rebuilds the whole tree from the current world.
        /// </summary>
        private void ReloadWorldNode() {
            Init(mApp);
        }

        /// <summary>
        /// After a revert, removes the nodes of managers that no longer exist and deletes their
        /// files from disk.
        /// </summary>
        private void DeleteNewObjMgrs() {
            List<string> filesToDelete = new List<string>();
            foreach (RevisionControlObject openRevControlObj in mOpenRevControlObjs) {
                ObjectManager objMgr = openRevControlObj as ObjectManager;
                // Only managers opened for add or with status OpenForEdit contribute a file, the
                // first of their source files.
                if ((objMgr != null) && (objMgr.IsOpenForAdd || objMgr.Status == RCSFileStatusType.OpenForEdit)) {
                    string filePath = objMgr.SourceFiles[0];
                    if (!String.IsNullOrEmpty(filePath)) {
                        filesToDelete.Add(filePath);
                    }
                }
            }

            //cleanup layers in UI that don't exist anymore
            for (int i = mOpenRevControlObjs.Count - 1; i >= 0; i--) {
                ObjectManager openRevControlObj = mOpenRevControlObjs[i] as ObjectManager;
                if ((openRevControlObj != null) && openRevControlObj.IsOpenForAdd) {
                    mOpenRevControlObjs.RemoveAt(i);
                    Node objMgrNode = mTreeControl.GetNodeFromKey(openRevControlObj.Id);
                    if (objMgrNode != null) {
                        // Revision control is ignored here because the revert has already dealt
                        // with these files.
                        RemoveObjMgrNode(objMgrNode, true);
                    }
                }
            }

            //cleanup layers in UI that don't exist anymore
            foreach (ObjectManager objMgr in mNewObjMgrs) {
                Node objMgrNode = mTreeControl.GetNodeFromKey(objMgr.Id);
                if (objMgrNode != null) {
                    RemoveObjMgrNode(objMgrNode, true);
                }
            }

            mNewObjMgrs.Clear();

            // Files are deleted last, after their nodes and managers have been removed from the
            // world.
            if (filesToDelete.Count > 0) {
                foreach (string filePath in filesToDelete) {
                    if (File.Exists(filePath)) {
                        File.Delete(filePath);
                    }
                }
            }
        }

        /// <summary>
        /// Lot is tested before ObjectManager because a lot is also a manager; lots are deleted
        /// through an undoable command, other managers directly.
        /// </summary>
        private void DeleteNodeTag(Node node, bool bVerify) {
            if (node != null && node.Tag != null) {
                if (node.Tag is RCSGameObject) {
                    OnDeleteGameObj(node, bVerify);
                } else if (node.Tag is Lot) {
                    OnDeleteLot(node, bVerify);
                } else if (node.Tag is ObjectManager) {
                    OnDeleteObjMgr(node, bVerify);
                }
            }
        }

        /// <summary>
        /// Returns true at the first layer that reports an unclustered tree; the global layer is
        /// not checked.
        /// </summary>
        private bool IsUnclusteredTreeAvailable() {
            List<Node> layerNodes = GetLayerNodes();

            Node theNode;
            Layer layerTag;
            foreach (Node node in layerNodes) {
                theNode = mTreeControl.GetNodeFromKey(node.Key);
                if (theNode != null) {
                    layerTag = theNode.Tag as Layer;
                    if (layerTag != null && layerTag.IsUnclusteredTreeAvailable()) {
                        return true;
                    }
                }
            }
            return false;
        }

        #region Event handlers

        /// <summary>
        /// A manager node shows its save path; the world node, recognised by key because it has no
        /// tag, shows the world's path; any other node clears the tooltip.
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e) {
            Node mouseOverNode = mTreeControl.GetNodeAt(e.X, e.Y);
            if (mouseOverNode != null) {
                if (mouseOverNode.Tag != null) {
                    ObjectManager objMgr = mouseOverNode.Tag as ObjectManager;
                    if (objMgr != null) {
                        string toolTipTxt = objMgr.GetSaveFilePath();
                        if (!String.IsNullOrEmpty(toolTipTxt)) {
                            mToolTip.SetToolTip(mTreeControl, toolTipTxt);
                            return;
                        }
                    }
                } else {
                    string mouseOverKey = mouseOverNode.Key as string;
                    if (!String.IsNullOrEmpty(mouseOverKey)) {
                        if (mouseOverKey.CompareTo(kWorldNodeKey) == 0) {
                            World currWorld = mApp.GetCurrentWorld();
                            if (currWorld != null) {
                                string toolTipTxt = currWorld.GetSaveFilePath();
                                if (!String.IsNullOrEmpty(toolTipTxt)) {
                                    mToolTip.SetToolTip(mTreeControl, toolTipTxt);
                                    return;
                                }
                            }                            
                        }
                    }
                }
            }
            mToolTip.SetToolTip(mTreeControl, String.Empty);
        }

        /// <summary>
        /// Renaming is refused for a manager whose IsEditable is true, with an error message.
        /// </summary>
        private void OnBeforeLabelEdit(object sender, LabelEditEventArgs args) {
            Node editedNode = args.Node;
            if (editedNode != null && editedNode.Tag != null && editedNode.Tag is ObjectManager) {
                ObjectManager objMgr = editedNode.Tag as ObjectManager;
                if (objMgr.IsEditable) {
                    MessageBox.Show(Strings.kError_UnableToRenameEditableObjectManager, Strings.kAppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    args.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Every path that does not complete a rename ends with Cancel true, so the label returns
        /// to its old text.
        /// </summary>
        private void OnAfterLabelEdit(object sender, LabelEditEventArgs args) {
            if (!String.IsNullOrEmpty(args.Label)) {
                Node editedNode = args.Node;

                // Only modify name if the name is not empty, is different from the original, and does not contain any special characters.
                if (args.Label.IndexOfAny(new char[] { '@', '.', ',', '!' }) == -1 &&
                    editedNode.Text.CompareTo(args.Label) != 0) {
                    try {
                        if (editedNode.Tag != null) {
                            bool bCancel = false;
                            // A manager rename is cancelled when SetName fails; a game-object
                            // rename is never cancelled here.
                            if (editedNode.Tag is ObjectManager) {
                                bCancel = !RenameObjMgr(editedNode, args.Label);
                            }
                            else if (editedNode.Tag is RCSGameObject) {
                                RenameGameObject(editedNode, args.Label);            
                            }
                            args.Cancel = bCancel;
                            return;
                        }
                    } catch (RCSException exp) {
                        MessageBox.Show(exp.GetType() + "\n\n" + exp.Message, Strings.kAppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        args.Cancel = true;
                        return;
                    }
                }
            }
            // Reached for an empty label, a forbidden character, unchanged text or a node with no
            // tag.
            args.Cancel = true;
        }

        /// <summary>
        /// Handles key press events for specific keys.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnKeyDown(object sender, KeyEventArgs e) {
            // Escape clears the selection and marks the key handled; F5 refreshes revision status
            // and leaves Handled unchanged.
            if (sender == this || sender == mTreeControl) {
                switch (e.KeyCode) {
                    // Deselect all objects in tree.
                    case Keys.Escape: {
                            mApp.ClearCurrentSelection();
                            e.Handled = true;
                            return;
                        }

                        // Update rev control status.
                    case Keys.F5: {
                            RefreshRevControlStatus();
                            return;
                        }

                }
            }
            e.Handled = false;
        }

        /// <summary>
        /// Move and rotate buttons are enabled only while at most one node is selected.
        /// </summary>
        private void OnNodeSelected(TreeControl tc, NodeEventArgs e) {
            SelectedNodeCollection selectedNodes = mTreeControl.SelectedNodes;
            if (selectedNodes != null) {
                mApp.EnableMoveRotateButtons(selectedNodes.Count <= 1);
            }

            // Nodes with no tag, such as the world or group nodes, leave the main selection alone;
            // a layer clears it without selecting anything.
            object objTag = e.Node.Tag;
            if (objTag != null) {
                mApp.ClearCurrentSelection();
                mApp.ClearPropertyBrowserSelectedObj();

                if (objTag is RCSGameObject) {
                    mApp.SelectGameObject(objTag as RCSGameObject);
                } else if (objTag is Lot) {
                    mApp.SelectLot(objTag as Lot);
                }

                // An active move or rotate tool rebuilds its manipulator around the new selection.
                WorldBuilderTool currentTool = mApp.GetCurrentTool();
                if (currentTool != null &&
                    ((currentTool is MoveManipulatorTool) || (currentTool is RotateManipulatorTool))) {
                    (currentTool as BaseManipulatorTool).RebuildManipulator();
                }
            }
        }

        /// <summary>
        /// Re-enables move and rotate once the selection is down to one node.
        /// </summary>
        private void OnNodeDeselect(TreeControl tc, NodeEventArgs e) {
            SelectedNodeCollection selectedNodes = mTreeControl.SelectedNodes;
            if (selectedNodes != null && selectedNodes.Count == 1) {
                mApp.EnableMoveRotateButtons(true);
            }
        }

        /// <summary>
        /// Makes the context node the world's active manager and records its Id in the settings
        /// that Init reads; SetActiveLayer restyles the node only if it is a Layer.
        /// </summary>
        private void OnSetActiveLayer(object sender, EventArgs e) {
            if (mContextMenuNode != null) {
                World world = mApp.GetCurrentWorld();
                ObjectManager objMgr = mContextMenuNode.Tag as ObjectManager;
                if (objMgr != null) {
                    world.SetActiveObjectManager(objMgr);
                    mApp.WorldSettings["ActiveLayer"] = objMgr.Id.ToString();  // Update world settings, if we save world later.
                }
                SetActiveLayer(mContextMenuNode);
            }
            mContextMenuNode = null;
        }

        /// <summary>
        /// Empty-space menu, rebuilt on each opening, with only expand all and collapse all.
        /// </summary>
        private void OnShowContextMenuSpace(object sender, CancelEventArgs e) {
            mTreeControl.ContextMenuSpace.MenuItems.Clear();

            MenuItem[] menuItems = new MenuItem[] { new MenuItem(Strings.kLayers_ExpandAllMC, OnExpandAll),
                                                    new MenuItem(Strings.kLayers_CollapseAllMC, OnCollapseAll)};
            mTreeControl.ContextMenuSpace.MenuItems.AddRange(menuItems);
        }

        /// <summary>
        /// Builds the node menu: the world and global nodes are told apart by their string keys,
        /// other nodes by the exact type of their tag; a node with no key match and no tag, or
        /// another tag type, gets no menu.
        /// </summary>
        private void OnShowContextMenuNode(TreeControl tc, CancelNodeEventArgs e) {
            object objTag = e.Node.Tag;
            object nodeKey = e.Node.Key;

            mTreeControl.ContextMenuNode.MenuItems.Clear();

            MenuItem[] expandCollapseMenuItems = new MenuItem[] {  new MenuItem(Strings.kLayers_ExpandSelectedMC, OnExpandSelected),
                                                                   new MenuItem(Strings.kLayers_CollapseSelectedMC, OnCollapseSelected)  };

            // Add World Specific Context Menu items.
            if (nodeKey != null && nodeKey is string) {
                if (kWorldNodeKey.CompareTo(nodeKey) == 0) {
                    mContextMenuNode = e.Node;
                    MenuItem[] menuItems = new MenuItem[] { new MenuItem(Strings.kMenu_AddDescription, OnAddWorldDescription),
                                                            new MenuItem("-"),
                                                            new MenuItem(Strings.kMenu_AddLayer, OnAddLayerToWorld) };

                    // Always allow creating new layers for construction users as build/buy tool opens new layers for edit.
                    mTreeControl.ContextMenuNode.MenuItems.AddRange(menuItems);

                    // Open for edit is offered only when IsUserWorldBuilder is false and either
                    // revision control or in-game editing is enabled.
                    if (!WorldBuilderMainForm.IsUserWorldBuilder && (mApp.EnableRCSControl || mApp.AllowEditingInGame)) {
                        mTreeControl.ContextMenuNode.MenuItems.Add(new MenuItem(Strings.kMenu_OpenForEdit, OnOpenWorldForEdit));
                    }
                } else if (kGlobalObjMgrNodeKey.CompareTo(nodeKey) == 0) {
                    mContextMenuNode = e.Node;

                    // Always allow creating new layers for construction users as build/buy tool opens new layers for edit anyway.
                    if (!WorldBuilderMainForm.IsUserWorldBuilder && (mApp.EnableRCSControl || mApp.AllowEditingInGame)) {
                        // Don't add "-".
                        MenuItem menuItem = new MenuItem(Strings.kMenu_OpenForEdit, OnOpenObjMgrForEdit);

                        mTreeControl.ContextMenuNode.MenuItems.Add(menuItem);
                    }
                }
            } else {
                if (objTag == null) {
                    e.Cancel = true;
                    return;
                }

                // Exact type comparison, so a tag of a type derived from Layer, Lot or
                // RCSGameObject gets no menu.
                Type objType = e.Node.Tag.GetType();
                // Layer Context Menu items.
                if (objType == typeof(Layer)) {
                    mContextMenuNode = e.Node;
                    MenuItem[] menuItems = new MenuItem[] { new MenuItem(Strings.kMenu_MakeActive, OnSetActiveLayer),
                                                                new MenuItem(Strings.kMenu_AddLayer, OnAddLayer),
                                                                new MenuItem(Strings.kMenu_AddLot, OnAddLot),
                                                                new MenuItem(Strings.kMenu_DeleteAllObjs, OnDeleteAllGameObjs), 
                                                                new MenuItem(Strings.kMenu_DeleteAllObjMgrs, OnDeleteAllObjMgrs), 
                                                                new MenuItem(Strings.kMenu_Delete, OnDelete)};
                    mTreeControl.ContextMenuNode.MenuItems.AddRange(menuItems);

                    // Always allow creating new layers for construction users as build/buy tool opens new layers for edit anyway.
                    if (!WorldBuilderMainForm.IsUserWorldBuilder && (mApp.EnableRCSControl || mApp.AllowEditingInGame)) {
                        mTreeControl.ContextMenuNode.MenuItems.Add(Strings.kMenu_OpenForEdit, OnOpenObjMgrForEdit);
                    }
                }
                else if (objType == typeof(Lot)) {
                    mContextMenuNode = e.Node;
                    MenuItem[] menuItems = new MenuItem[] {  new MenuItem(Strings.kMenu_FindInRenderPanel, OnFindInRenderPanel),
                                                                 new MenuItem(Strings.kMenu_Delete, OnDelete) };
                    mTreeControl.ContextMenuNode.MenuItems.AddRange(menuItems);

                    // Always allow creating new layers for construction users as build/buy tool opens new layers for edit anyway.
                    if (!WorldBuilderMainForm.IsUserWorldBuilder && (mApp.EnableRCSControl || mApp.AllowEditingInGame)) {
                        mTreeControl.ContextMenuNode.MenuItems.Add(Strings.kMenu_OpenForEdit, OnOpenObjMgrForEdit);
                    }
                } 
                else if (objType == typeof(RCSGameObject)) {
                    mContextMenuNode = e.Node;
                    MenuItem[] menuItems = new MenuItem[] {  new MenuItem(Strings.kMenu_FindInRenderPanel, OnFindInRenderPanel),
                                                                 new MenuItem(Strings.kMenu_Delete, OnDelete),
                                                                 new MenuItem(Strings.kMenu_MoveObjectToAnotherLayer, OnMoveObjectToAnotherLayer) };
                    mTreeControl.ContextMenuNode.MenuItems.AddRange(menuItems);
                } else {
                    e.Cancel = true;
                    return;
                }
            }

            // Add default menu items
            if (mContextMenuNode != null) {
                mTreeControl.ContextMenuNode.MenuItems.AddRange(expandCollapseMenuItems);
            }

            e.Cancel = false;
        }

        /// <summary>
        /// On OK, copies the localised description and name keys, thumbnail path, name and type
        /// from the dialog into the current world.
        /// </summary>
        private void OnAddWorldDescription(object sender, EventArgs e) {
            WorldDescriptionForm worldDescriptionForm = new WorldDescriptionForm();

            if (worldDescriptionForm.ShowDialog() == DialogResult.OK) {
                World world = mApp.GetCurrentWorld();
                if (world != null) {
                    world.SetLocalizedDetailsKey(worldDescriptionForm.LocalizedDescription.StringKey);
                    world.SetLocalizedNameKey(worldDescriptionForm.LocalizedWorldName.StringKey);
                    world.SetThumbnailFilePath(worldDescriptionForm.ImageFilePath);
                    world.SetWorldName(worldDescriptionForm.WorldName);
                    world.SetWorldType(worldDescriptionForm.WorldType);
                }
             }
        }

        /// <summary>
        /// Expands the context node's whole subtree and clears the context node.
        /// </summary>
        private void OnExpandSelected(object sender, EventArgs e) {
            if (mContextMenuNode != null) {
                mContextMenuNode.ExpandAll();
                mContextMenuNode = null;
            }
        }

        private void OnCollapseSelected(object sender, EventArgs e) {
            if (mContextMenuNode != null) {
                mContextMenuNode.CollapseAll();
                mContextMenuNode = null;
            }
        }
 
        private void OnExpandAll(object sender, EventArgs e) {
            mTreeControl.ExpandAll();
        }

        private void OnCollapseAll(object sender, EventArgs e) {            
            mTreeControl.CollapseAll();
        }

        /// <summary>
        /// Selects the context node's lot or object only when nothing is selected yet; if something
        /// is already selected, the camera focuses on that selection.
        /// </summary>
        private void OnFindInRenderPanel(object sender, EventArgs e) {
            if (mContextMenuNode != null) {
                Lot curLot = mApp.GetCurrentlySelectedLot();
                RCSGameObject gameObj = mApp.GetCurrentlySelectedObject();
                
                // If search node is not the current selected node. Update selected node.
                if (curLot == null && gameObj == null && mContextMenuNode.Tag != null) {
                    if (mContextMenuNode.Tag is Lot) {
                        mApp.SelectLot(mContextMenuNode.Tag as Lot);
                    }
                    else if (mContextMenuNode.Tag is RCSGameObject) {
                        mApp.SelectGameObject(mContextMenuNode.Tag as RCSGameObject);
                    }
                }
                
                mContextMenuNode = null;

                // Center camera around selected mContextMenuNode position and move it to a best looking position.
                mApp.FocusOnSelectedObject();
            }
        }

        /// <summary>
        /// Cancel and No both abort; the lot is deleted through an undoable CmdDeleteLot submitted
        /// to the main form.
        /// </summary>
        private void OnDeleteLot(Node node, bool bVerify) {
            if (node != null && node.Tag != null) {
                if (bVerify) {
                    DialogResult result = MessageBox.Show(Strings.kLayers_DoYouWantDeleteLot, Strings.kAppName, MessageBoxButtons.YesNoCancel);

                    if (result != DialogResult.Yes) {
                        return;
                    }
                }

                Lot selectedLot = node.Tag as Lot;
                if (selectedLot != null && mApp != null) {
                    mApp.SubmitUndoCommand(new CmdDeleteLot(selectedLot, mApp.GetCurrentWorld()));
                }
            }
        }

        /// <summary>
        /// Drops on a lot are ignored. A drop on a References or GameObjects group goes to its
        /// manager, so dropping on layer A's GameObjects group moves the item into layer A.
        /// </summary>
        private void OnNodeDragDrop(TreeControl tc, Node n, DragEventArgs e) {
            Node newParent = n;
            object objTag = newParent.Tag;
            if (objTag != null && objTag is Lot) {
                // Do nothing.
            } else {
                // If the new parent is objects node or references node, select its parent.
                string nodeKey = n.Key as string;
                if (nodeKey != null && (kReferencesNodeKey.CompareTo(nodeKey) == 0 || kObjectsNodeKey.CompareTo(nodeKey) == 0)) {
                    newParent = n.Parent;
                }

                // The dragged node is the payload placed by DoDragDrop in OnNodeDragStart.
                Node dragged = e.Data.GetData(typeof(Node)) as Node;
                object draggedObjTag = dragged.Tag;

                if (draggedObjTag is ObjectManager) {
                    MoveObjMgrNode(newParent, dragged);
                } else if (draggedObjTag is RCSGameObject) {
                    MoveObjNode(newParent, dragged);
                }
            }
        }


        /// <summary>
        /// Sets the drag effect to None for any drop the move code would refuse, and to the allowed
        /// effect otherwise.
        /// </summary>
        private void OnNodeDragOver(TreeControl tc, Node n, DragEventArgs e) {
            object nodeTag = n.Tag;
            string nodeKey = n.Key as string;

            // Lots and game objects are never drop targets.
            if (nodeTag != null && (nodeTag is Lot || nodeTag is RCSGameObject)) {
                e.Effect = DragDropEffects.None;
                return;
            }

            // Extract source from event.
            object source = null;
            Node sourceNode = e.Data.GetData(typeof(Node)) as Node;
            if (sourceNode != null) {
                source = sourceNode.Tag;
            }

            if (nodeKey != null) {

                // Don't allow global.xml to be a drop target.
                if (kGlobalObjMgrNodeKey.CompareTo(nodeKey) == 0) {
                    e.Effect = DragDropEffects.None;
                    return;
                }

                bool objectsNode = kObjectsNodeKey.CompareTo(nodeKey) == 0;
                bool worldNode = kWorldNodeKey.CompareTo(nodeKey) == 0;
                bool referencesNode = kReferencesNodeKey.CompareTo(nodeKey) == 0;

                // Don't allow moving lots directly to the world or to game objects.
                if ((objectsNode || worldNode) && source != null && source is Lot) {
                    e.Effect = DragDropEffects.None;
                    return;
                }

                // Don't allow moving layers directly as game objects.
                if (objectsNode && source != null && source is Layer) {
                    e.Effect = DragDropEffects.None;
                    return;
                }

                // Don't allow moving game objects to a lot or to the global layer.
                if ((referencesNode || objectsNode) && source != null && source is RCSGameObject) {
                    // A group node's parent is its manager node; the global node is recognised by
                    // its string key.
                    string key = n.Parent.Key as string;
                    bool isGlobalObjMgr = (!String.IsNullOrEmpty(key)) && kGlobalObjMgrNodeKey.CompareTo(key) == 0;

                    if ((n.Parent.Tag is Lot) || isGlobalObjMgr) {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                }
            }

            // Don't allow lot to be dragged to its current parent layer
            if (source is Lot) {
                bool referencesDrop = false;

                if (nodeKey != null) {
                    referencesDrop = kReferencesNodeKey.CompareTo(nodeKey) == 0;
                }

                ObjectManager objMgr = (source as Lot).GetParent();
                if (objMgr != null) {
                    if (referencesDrop) {
                        Node parent = n.Parent;
                        if (parent != null) {
                            if (parent.Tag != null && parent.Tag is Layer) {
                                if (objMgr.Id == (parent.Tag as Layer).Id) {
                                    e.Effect = DragDropEffects.None;
                                    return;
                                }
                            }
                        }
                    } else {
                        if (nodeTag != null && nodeTag is Layer) {
                            if (objMgr.Id == (nodeTag as Layer).Id) {
                                e.Effect = DragDropEffects.None;
                                return;
                            }
                        }
                    }
                }
            }

            // Any drop not refused above uses the effect the drag allows, which is Move.
            e.Effect = e.AllowedEffect;
        }

        /// <summary>
        /// The world, group and global nodes cannot be dragged, nor can a game object that sits
        /// inside a lot; anything else starts a move drag with the node as payload.
        /// </summary>
        private void OnNodeDragStart(TreeControl tc, StartDragEventArgs e) {
            Node draggedNode = e.Node;
            string draggedNodeKey = draggedNode.Key as string;
            if (draggedNodeKey != null && (kWorldNodeKey.CompareTo(draggedNodeKey) == 0 ||
                                           kReferencesNodeKey.CompareTo(draggedNodeKey) == 0 ||
                                           kObjectsNodeKey.CompareTo(draggedNodeKey) == 0 ||
                                           kGlobalObjMgrNodeKey.CompareTo(draggedNodeKey) == 0)) {
                // Make sure this root can't be moved
                e.Cancel = true;
            } else {
                object draggedNodeTag = draggedNode.Tag;
                if (draggedNodeTag != null && draggedNodeTag is RCSGameObject) {
                    Node gameNodesNode = draggedNode.Parent;
                    if (gameNodesNode != null) {
                        if (kObjectsNodeKey.CompareTo(gameNodesNode.Key) == 0) {
                            Node lotNode = gameNodesNode.Parent;
                            if (lotNode != null) {
                                Object lotNodeTag = lotNode.Tag;
                                if (lotNodeTag != null && lotNodeTag is Lot) {
                                    e.Cancel = true;
                                    return;
                                }
                            }
                        }
                    }
                }

                DoDragDrop(e.Node, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Creates a new layer and places it by the context node: under a layer it becomes a
        /// reference, under the world node a top-level layer; it is also recorded as editable.
        /// </summary>
        private void OnAddLayer(object sender, EventArgs e) {
            if (mContextMenuNode != null) {
                World world = mApp.GetCurrentWorld();

                Layer newLayer = world.CreateNewLayer();

                if (newLayer != null) {
                    AddToNode(mContextMenuNode, newLayer);
                    world.EditableObjMgrs.AddEntry(newLayer.Id);
                }
            }
            mContextMenuNode = null;
        }

        /// <summary>
        /// Same steps as OnAddLayer; reached from the world node's menu, so AddToNode adds the
        /// layer as a top-level manager.
        /// </summary>
        private void OnAddLayerToWorld(object sender, EventArgs e) {
            if (mContextMenuNode != null) {
                World world = mApp.GetCurrentWorld();

                Layer newLayer = world.CreateNewLayer();

                if (newLayer != null) {
                    AddToNode(mContextMenuNode, newLayer);
                    world.EditableObjMgrs.AddEntry(newLayer.Id);
                }
            }
            mContextMenuNode = null;
        }

        /// <summary>
        /// Leaves mContextMenuNode set so IsObjectManagerAvailableForLot and AddLot can place the
        /// lot on the layer that was clicked.
        /// </summary>
        private void OnAddLot(object sender, EventArgs e) {
            if (mContextMenuNode != null) {
                mApp.SetCurrentTool(WorldBuilderTool.eToolID.kToolPlaceNewLot);
            }
        }

        /// <summary>
        /// Cancel and No both abort; removal goes through the world with revision control
        /// respected.
        /// </summary>
        private void OnDeleteObjMgr(Node node, bool bVerify) {
            if (node != null) {
                if (bVerify) {
                    DialogResult result = MessageBox.Show(Strings.kLayers_DoYouWantDeleteObjMgr, Strings.kAppName, MessageBoxButtons.YesNoCancel);

                    if (result != DialogResult.Yes) {
                        return;
                    }
                }

                RemoveObjMgrNode(node, false);
            }
        }

        /// <summary>
        /// Removes the first reference repeatedly; each removal detaches that node, so the
        /// References group shrinks until it is empty.
        /// </summary>
        private void OnDeleteAllObjMgrs(object sender, EventArgs e) {
            if (mContextMenuNode != null) {
                DialogResult result = MessageBox.Show(Strings.kLayers_DoYouWantDeleteAllObjMgrs, Strings.kAppName, MessageBoxButtons.YesNoCancel);

                if (result == DialogResult.Yes) {
                    while (mContextMenuNode.Nodes[0].Nodes.Count > 0) {
                        Node objMgrNode = mContextMenuNode.Nodes[0].Nodes[0];
                        RemoveObjMgrNode(objMgrNode, false);
                    }
                }
            }

            mContextMenuNode = null;
        }

        /// <summary>
        /// Cancel and No both abort; the delete goes through WorldBuilderUtils, which is expected
        /// to remove the node as well.
        /// </summary>
        private void OnDeleteGameObj(Node node, bool bVerify) {            
            if (node != null && node.Tag != null) {
                if (bVerify) {
                    DialogResult result = MessageBox.Show(Strings.kLayers_DoYouWantDeleteObject, Strings.kAppName, MessageBoxButtons.YesNoCancel);

                    if (result != DialogResult.Yes) {
                        return;
                    }
                }

                RCSGameObject rcsObj = node.Tag as RCSGameObject;
                if (rcsObj != null) {
                    WorldBuilderUtils.DeleteGameObject(rcsObj, false);  // Do not ignore RCS objects.
                }
            }
        }

        /// <summary>
        /// Acts on the tree's selection rather than on the context node: several nodes share one
        /// confirmation, while a single node is confirmed by its type-specific handler.
        /// </summary>
        private void OnDelete(object sender, EventArgs e) {
            if (mTreeControl != null && mTreeControl.SelectedNodes != null) {
                int numNodesSelected = mTreeControl.SelectedNodes.Count;
   
                if (numNodesSelected > 1) {
                    DialogResult result = MessageBox.Show(Strings.kLayers_DoYouWantDeleteSelectedObjects, Strings.kAppName, MessageBoxButtons.YesNoCancel);

                    if (result == DialogResult.Yes) {
                        foreach (Node node in mTreeControl.SelectedNodes) {
                            DeleteNodeTag(node, false);
                        }
                    }
                } else if (numNodesSelected == 1) {
                    Node node = mTreeControl.SelectedNode;
                    if (node != null) {
                        DeleteNodeTag(node, true);
                    }
                }
            }

            mContextMenuNode = null;
        }

        /// <summary>
        /// Names come from the copies returned by GetLayerNodes, so the global layer is not listed.
        /// </summary>
        private List<string> GetAllLayerNames() {
            List<string> layerNames = new List<string>();
            List<Node> layerNodes = GetLayerNodes();

            foreach (Node node in layerNodes) {
                layerNames.Add(node.Text);
            }
            return layerNames;
        }

        /// <summary>
        /// Returns the live node of the first layer whose text matches exactly; with duplicate
        /// names the first in tree order wins.
        /// </summary>
        private Node GetLayerNodeByName(string name) {
            if (String.IsNullOrEmpty(name)) {
                return null;
            }

            foreach (Node node in GetLayerNodes()) {
                if (node.Text == name) {
                    return mTreeControl.GetNodeFromKey(node.Key);
                }
            }

            return null;
        }

        /// <summary>
        /// Moves the selected node into the layer picked in the dialog, through the same
        /// MoveObjNode path as drag and drop.
        /// </summary>
        private void OnMoveObjectToAnotherLayer(object sender, EventArgs e) {
            if (mTreeControl != null && mTreeControl.SelectedNode != null) {
                List<string> layerNames = GetAllLayerNames();
                LayerSelectionDialog layerSelectionDlg = new LayerSelectionDialog(layerNames.ToArray());
                DialogResult dr = layerSelectionDlg.ShowDialog(this);

                if (dr == DialogResult.OK) {
                    Node newParent = GetLayerNodeByName(layerSelectionDlg.SelectedLayer);

                    if (newParent != null) {
                        MoveObjNode(newParent, mTreeControl.SelectedNode);
                    }
                }
            }

            mContextMenuNode = null;
        }

        /// <summary>
        /// Deletes every object in the context node's GameObjects group, showing messages for the
        /// first object only and passing true to suppress them for the rest.
        /// </summary>
        private void OnDeleteAllGameObjs(object sender, EventArgs e) {
            if (mContextMenuNode != null) {
                DialogResult result = MessageBox.Show(Strings.kLayers_DoYouWantDeleteAllObjects, Strings.kAppName, MessageBoxButtons.YesNoCancel);

                if (result == DialogResult.Yes) {
                    bool ignoreMessage = false;
                    while (mContextMenuNode.Nodes[1].Nodes.Count > 0) {
                        Node node = mContextMenuNode.Nodes[1].Nodes[0];
                        if (node != null) {
                            RCSGameObject rcsObj = node.Tag as RCSGameObject;                            
                            if (rcsObj != null) {
                                // Do not ignore RCS objects in GUI, but override dialog messages after all objects begins to get deleted.
                                WorldBuilderUtils.DeleteGameObject(rcsObj, ignoreMessage);
                                ignoreMessage = true;
                            }
                        }
                    }
                }
            }

            mContextMenuNode = null;
        }
 

        /// <summary>
        /// Rebuilds the GameObjects group of the context node from its manager.
        /// </summary>
        private void OnRefreshNode(object sender, EventArgs e) {
            if (mContextMenuNode != null) {
                RefreshNode(mContextMenuNode);
            }
            mContextMenuNode = null;
        }

        /// <summary>
        /// Refreshes the status of the given revisioncontrol object and switches its icon in the layers control.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRevObjectStatusChanged(object sender, EventArgs e) {
            // Updates the icon of the node for a manager or the world whose revision status
            // changed; before initialisation it does nothing.
            if (!mbInited) {
                return;
            }

            int imageListIndex = kNormalIndex;

            if (sender is ObjectManager) {
                ObjectManager objMgr = sender as ObjectManager;
                if (objMgr != null) {
                    // Check if it is the node is the GlobalObjmgrnode.
                    Node objMgrNode = mTreeControl.GetNodeFromKey(objMgr.Id);
                    if (objMgrNode == null) {
                        Node globalObjMgrNode = mTreeControl.GetNodeFromKey(kGlobalObjMgrNodeKey);

                        if (globalObjMgrNode != null) {
                            ObjectManager globalObjMgr = globalObjMgrNode.Tag as ObjectManager;
                            if (globalObjMgr != null && globalObjMgr.Id == objMgr.Id) {
                                objMgrNode = globalObjMgrNode;
                            }
                        }
                    }

                    if (objMgrNode != null) {
                        // For the open statuses, the sender's revision state is copied into the
                        // manager held by the node, which is matched by Id and need not be the
                        // same instance.
                        bool refreshNode = false;

                        switch (objMgr.Status) {
                            case RCSFileStatusType.CheckedIn: {
                                    imageListIndex = kNotOpenedIndex;
                                    break;
                                }

                            case RCSFileStatusType.OpenForEdit:
                            case RCSFileStatusType.OpenForBranch: {
                                    imageListIndex = kOpenedForAddIndex;
                                    refreshNode = true;
                                    break;
                                }

                            case RCSFileStatusType.OpenForSubmit: {
                                    imageListIndex = kCheckedOutIndex;
                                    refreshNode = true;
                                    break;
                                }

                            case RCSFileStatusType.OpenedByOtherUser: {
                                    imageListIndex = kOpenedByOtherIndex;
                                    break;
                                }
                        }

                        if (objMgr is Lot) {
                            objMgrNode.Image = mLotsImageList.Images[imageListIndex];
                        }
                        else if (objMgr is Layer) {
                            objMgrNode.Image = mLayersImageList.Images[imageListIndex];
                        }

                        if (refreshNode) {
                            ObjectManager origObjMgr = objMgrNode.Tag as ObjectManager;
                            origObjMgr.CopyRCS(objMgr);
                        }
                    }
                }
            } else if (sender is World) {
                World world = sender as World;

                if (world != null) {
                    switch (world.Status) {
                        case RCSFileStatusType.CheckedIn: {
                                imageListIndex = kNotOpenedIndex;
                                break;
                            }

                        case RCSFileStatusType.OpenForEdit:
                        case RCSFileStatusType.OpenForBranch: {
                                imageListIndex = kOpenedForAddIndex;
                                break;
                            }

                        case RCSFileStatusType.OpenForSubmit: {
                                imageListIndex = kCheckedOutIndex;
                                break;
                            }

                        case RCSFileStatusType.OpenedByOtherUser: {
                                imageListIndex = kOpenedByOtherIndex;
                                break;
                            }
                    }

                    // The world node is the tree's only root, so it is always Nodes[0].
                    mTreeControl.Nodes[0].Image = mWorldImageList.Images[imageListIndex];
                }
            }
        }

        /// <summary>
        /// Event thatis fired off when the contextmenuitem open this world for edit menu item is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOpenWorldForEdit(object sender, EventArgs e) {
            // Asks the world to open itself for edit; the icon follows through the status-change
            // event if one is raised.
            World world = mApp.GetCurrentWorld();

            if (world != null) {
                world.TryEdit();
            }

            mContextMenuNode = null;
        }

        /// <summary>
        /// Event thatis fired off when the contextmenuitem open this objmgr for edit menu item is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnOpenObjMgrForEdit(object sender, EventArgs e) {
            // Opens the context node's manager for edit; nodes whose tag is not a manager do
            // nothing.
            if (mContextMenuNode != null) {
                ObjectManager objMgr = mContextMenuNode.Tag as ObjectManager;
                if (objMgr != null) {
                    objMgr.OpenForEdit();
                }
            }

            mContextMenuNode = null;
        }

        /// <summary>
        /// On a revert, the reverted objects are reloaded first; then status is refreshed and the
        /// world's editable list is cleared for any submit type.
        /// </summary>
        private void OnRCSFileSubmittedHandler(object sender, RCSSubmitFileEventArgs e) {
            if (mApp.EnableRCSControl) {
                if (e.EventType == RCSFileSubmitEventType.Revert) {
                    OnChangelistReverted(e);
                }
                RefreshRevControlStatus();

                World world = mApp.GetCurrentWorld();
                if (world != null) {
                    world.EditableObjMgrs.ClearEntries();
                }
            }
        }

        /// <summary>
        /// Tells each recorded object that its changelist was reverted, deletes new managers,
        /// flushes resource caches, then reloads either the whole world or each reverted manager.
        /// </summary>
        private void OnChangelistReverted(RCSSubmitFileEventArgs e) {
            if (mApp.EnableRCSControl) {
                foreach (RevisionControlObject revControlObj in mOpenRevControlObjs) {
                    revControlObj.OnChangeListReverted();
                }

                // First delete newly created objmgrs.
                DeleteNewObjMgrs();

                // Flush resource caches.
                ResourceMgr.FlushCaches();

                // Check if the world was open for edit.
                Node worldNode = mTreeControl.GetNodeFromKey(kWorldNodeKey);
                if (worldNode != null) {
                    World world = mApp.GetCurrentWorld();
                    if (world != null) {
                        // Check whether world was among the reverted objects.
                        RevisionControlObject revControlObj = world as RevisionControlObject;
                        if (revControlObj != null) {
                            // If the world itself was reverted, the world and the whole tree are
                            // reloaded and per-manager reloads are skipped.
                            if (mOpenRevControlObjs.Contains(revControlObj)) {
                                mOpenRevControlObjs.Clear();
                                revControlObj.OnChangeListReverted();
                                world.Reload();
                                ReloadWorldNode();
                                return;
                            }
                        }
                    }
                }

                // Clean open objmgrs. Remove all objmgrs with parent in the Objectlist.
                for (int idx = mOpenRevControlObjs.Count - 1; idx >= 0; idx--) {
                    ObjectManager objMgr = mOpenRevControlObjs[idx] as ObjectManager;
                    if (objMgr != null) {
                        ObjectManager parentObjMgr = objMgr.GetParent();
                        while (parentObjMgr != null) {
                            RevisionControlObject parentObjMgrReVControlObj = parentObjMgr as RevisionControlObject;
                            if (parentObjMgrReVControlObj != null) {
                                if (mOpenRevControlObjs.Contains(parentObjMgrReVControlObj)) {
                                    // Remove from Openrevcontrolobjs because parent will be reloaded.
                                    mOpenRevControlObjs.RemoveAt(idx);
                                    parentObjMgr.Dispose();
                                    parentObjMgr = null;
                                    break;
                                } else {
                                    ObjectManager lastParentObjMgr = parentObjMgr;
                                    parentObjMgr = lastParentObjMgr.GetParent();
                                    lastParentObjMgr.Dispose();
                                }
                            }
                        }
                    }
                }

                // Because all children of parent will be reloaded, we don't need to reload them twice.
                // Reload all other objmngrs.
                foreach (RevisionControlObject revControlObj in mOpenRevControlObjs) {
                    ObjectManager objMgr = revControlObj as ObjectManager;
                    if (objMgr != null) {
                        objMgr.Reload();
                        ReloadObjMgrNode(objMgr);
                    }
                }

                mOpenRevControlObjs.Clear();
                MessageBox.Show(Strings.kRevertCompleted, Strings.kAppName, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Function that is called whenever an object man is being edited.
        /// Refreshes the edit layer marker within the layers tree control by updating the object managers node icon.
        /// </summary>
        /// <param name="sender">Contains the edited manager.</param>
        /// <param name="e"></param>
        private void OnObjMgrEdited(object sender, EventArgs e) {
            // Marks the edited manager's node with the edited icon, falling back to the global
            // node when the Id lookup fails and the managers are equal.
            ObjectManager objMgr = sender as ObjectManager;
            if (objMgr != null) {
                Node objMgrNode = mTreeControl.GetNodeFromKey(objMgr.Id);

                if (objMgrNode == null) {
                    Node globalObjMgrNode = mTreeControl.GetNodeFromKey(kGlobalObjMgrNodeKey);
                    ObjectManager globalObjMgr = globalObjMgrNode.Tag as ObjectManager;

                    if (globalObjMgr.Equals(objMgr)) {
                        objMgrNode = globalObjMgrNode;
                    }
                }

                if (objMgrNode != null) {
                    if (objMgr is Lot) {
                        objMgrNode.Image = mLotsImageList.Images[kObjMgrEditableIndex];
                    } else if (objMgr is Layer) {
                        objMgrNode.Image = mLayersImageList.Images[kObjMgrEditableIndex];
                    }
                }
            }
        }

        /// <summary>
        /// Asks whether to save; Yes returns the save result, No returns false.
        /// </summary>
        private bool OnRevObjOutofSync(object revObj, EventArgs e) {
            DialogResult dr = MessageBox.Show(Strings.kRevObjOutofSyncQuery, Strings.kAppName, MessageBoxButtons.YesNo);

            if (dr == DialogResult.Yes) {
                return mApp.SaveWorldToCurrentFile(true);
            }
            return false;
        }

        /// <summary>
        /// Refreshes the contents of an ObjectMgr node.
        /// </summary>
        /// <param name="revObj"></param>
        /// <param name="e"></param>
        private void OnRevObjReloaded(object revObj, EventArgs e) {
            // A reloaded world rebuilds the whole tree, a reloaded manager only its own node.
            if (revObj is World) {
                ReloadWorldNode();
            }
            else if (revObj is ObjectManager) {
                ObjectManager objMgr = revObj as ObjectManager;
                ReloadObjMgrNode(objMgr);
            }
        }
        #endregion
    }
}
