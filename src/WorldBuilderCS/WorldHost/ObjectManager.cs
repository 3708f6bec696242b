/*
 * Wraps a native object manager handle so that editor code can add, remove, name and query game
 * objects. Every call that changes data first goes through a revision-control checkout; a manager
 * that is checked out or tracked is recorded in the world's table of editable managers. The
 * constructor stores the handle and the owning world and starts revision control when the world
 * has it. Renaming and removing close the manager's database file before the revision-control step
 * and reopen it if that step fails. Property-grid expansion of game objects, XML load and save of
 * world settings, and an XML entry that lists a manager's objects and positions are also here.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using Sims3.CSHost;
using Sims3.Math;
using Sims3.RevisionControl;
using ToolUtil.RevisionControl;
using WorldBuilderCS;
using WorldBuilderCS.Localization;
using WorldBuilderCS.WorldHost;
using Path = System.IO.Path;

namespace WorldBuilderCS.WorldHost
{
    /// <summary>
    /// Lets a property grid expand an RCSGameObject by asking the object itself for its property
    /// list.
    /// </summary>
    public class RCSGameObjConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
            object value, Attribute[] attributes)
        {
            // A value of any other type fails this cast with InvalidCastException.
            RCSGameObject rcsGameObjValue = (RCSGameObject)value;
            return rcsGameObjValue.GetProperties(context, attributes); 
        }
    }

}
namespace Sims3.CSHost
{
    // C# ObjectManager class
    public abstract class ObjectManager : RevisionControlObject, IDisposable
    {
        #region Constants

        /// <summary>
        /// Category passed to Log.gInfo by InitRCS and UpdateRCS.
        /// </summary>
        private const String kLogCategory = "ObjectManager";
        /// <summary>
        /// Caps the file name that SetName builds: the truncated name plus "_", the hex Id and the
        /// extension. The directory is not counted.
        /// </summary>
        private const int kMaxObjMgrFileNameLength = 40; // final name may be shorter

        #endregion

        #region Member Variables

        /// <summary>
        /// Native-side handle that every query and edit forwards to. When it is null, members
        /// return defaults such as 0, null, String.Empty, IntPtr.Zero or false instead of throwing.
        /// </summary>
        protected ObjectManagerWrap mObjMgrWrap = null;
        /// <summary>
        /// Owning world. It supplies the RCS controller, the changelist description, the
        /// editable-managers table and the CreateObjectManager factory used for parent and
        /// reference managers.
        /// </summary>
        protected World mWorld = null;
        /// <summary>
        /// Set to true by TryAdd before the base add runs, copied by CopyRCS and read through
        /// IsOpenForAdd.
        /// </summary>
        private bool mbIsOpenForAdd = false; // to avoid trying to clone gameObjects during the add           
        /// <summary>
        /// Path the manager was saved under before a rename. OnWorldSaved uses it to delete the old
        /// file, and OnChangeListReverted uses it to reopen the database. Both clear it afterwards.
        /// </summary>
        protected String mOldFileName = String.Empty;

        #endregion

        #region Events

        /// <summary>
        /// Static, so one handler list is shared by every manager. It is raised only from
        /// AddToEditableObjMgrsTable, with the manager as the sender.
        /// </summary>
        private static event ObjectMgrEditedHandler sObjMgrEditedEvent;

        /// <summary>
        /// Subscribing through any manager subscribes to edits of all managers.
        /// </summary>
        public static event ObjectMgrEditedHandler ObjMgrEditedEvent { add { sObjMgrEditedEvent += value; } remove { sObjMgrEditedEvent -= value; } }

        #endregion

        #region Properties

        /// <summary>
        /// 0 when there is no handle. AddReference treats a Lot with Id 0 as new and unsaved, and
        /// Equals and GetHashCode are keyed on this value.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(true)]
        public ulong Id
        {
            get
            {
                if (mObjMgrWrap != null)
                {
                    return mObjMgrWrap.Id;
                }

                return 0;
            }
        }

        [Browsable(false)]
        public uint TypeId
        {
            get
            {
                if (mObjMgrWrap != null)
                {
                    return mObjMgrWrap.TypeId;
                }

                return 0;
            }
        }

        [Browsable(false)]
        public string TypeName
        {
            get
            {
                if (mObjMgrWrap != null)
                {
                    return mObjMgrWrap.TypeName;
                }

                return null;
            }
        }

        /// <summary>
        /// Upper bound for index-based access through GetObjectAtIndex. ClusterTrees and
        /// UnclusterTrees do nothing when it is 0.
        /// </summary>
        [Browsable(false)]
        public uint ObjectCount
        {
            get
            {
                if (mObjMgrWrap != null)
                {
                    return mObjMgrWrap.ObjectCount;
                }
                return 0;
            }
        }

        /// <summary>
        /// Loop bound for every walk over references in this class: IsModified, InitRCS, UpdateRCS,
        /// TryAdd and TryRemoveRefs.
        /// </summary>
        [Browsable(false)]
        public uint ReferencesCount
        {
            get
            {
                if (mObjMgrWrap != null)
                {
                    return mObjMgrWrap.ReferencesCount;
                }
                return 0;
            }
        }

        [Browsable(false)]
        public IntPtr NativeObj
        {
            get
            {
                if (mObjMgrWrap != null)
                {
                    return mObjMgrWrap.NativeObj;
                }

                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Exposes the flag that TryAdd sets.
        /// </summary>
        internal bool IsOpenForAdd
        {
            get { return mbIsOpenForAdd; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves the handle and the world null, so every handle-backed member returns its default.
        /// </summary>
        protected ObjectManager() { }

        /// <summary>
        /// Revision control is started here only when the world already has it initialized. InitRCS
        /// also returns at once when EnableRCS is off.
        /// </summary>
        public ObjectManager(ObjectManagerWrap objMgrWapObj, World worldObj)
        {
            mObjMgrWrap = objMgrWapObj;
            mWorld = worldObj;

            // Only init if the world has RCS enabled
            if (worldObj.IsRCSInited)
            {
                InitRCS();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the same handle instance, not a copy. AddReference passes the referenced
        /// manager's handle to the native AddReference.
        /// </summary>
        public ObjectManagerWrap GetWrapObject()
        {
            return mObjMgrWrap;
        }

        public bool InitCommon()
        {
            if (mObjMgrWrap != null)
            {
                return mObjMgrWrap.InitCommon();
            }

            return false;
        }

        public void Shutdown()
        {
            if (mObjMgrWrap != null)
            {
                mObjMgrWrap.Shutdown();
            }
        }

        /// <summary>
        /// The RCS state is refreshed only after a successful reload, so a failed reload leaves the
        /// previous status in place.
        /// </summary>
        public override bool Reload()
        {
            bool ret = false;

            if (mObjMgrWrap != null)
            {

                ret = mObjMgrWrap.Reload();
                if (ret)
                {
                    UpdateRCS();
                }
            }

            return ret;
        }

        /// <summary>
        /// An empty or null name throws before anything else runs. Because &amp;&amp;
        /// short-circuits, nothing is checked out when there is no handle, and the name is set only
        /// after TryEdit succeeds. TryEdit has already marked the manager modified at that point.
        /// </summary>
        public bool SetGameObjDisplayName(RCSGameObject gameObj, String displayName)
        {
            if (String.IsNullOrEmpty(displayName))
            {
                throw
                    new System.ArgumentNullException(
                        "displayName", Strings.kError_NullGameObjDisplayName);
            }

            return mObjMgrWrap != null && TryEdit() &&
                mObjMgrWrap.SetGameObjDisplayName(gameObj.GameObject, displayName);
        }

        /// <summary>
        /// Read-only, so no checkout is attempted.
        /// </summary>
        public String GetGameObjDisplayName(RCSGameObject gameObj)
        {
            if (mObjMgrWrap != null)
            {
                return mObjMgrWrap.GetGameObjDisplayName(gameObj.GameObject);
            }

            return null;
        }

        /// <summary>
        /// Returns null when there is no handle or the checkout fails. Otherwise it returns a new
        /// RCSGameObject bound to this manager around whatever the native call returned.
        /// </summary>
        public RCSGameObject AddEffectObject(String effectName, float locationX, float locationZ, uint level)
        {
            if (String.IsNullOrEmpty(effectName))
            {
                throw
                    new System.ArgumentNullException(
                        "effectName", Strings.kError_AddObjectEffectNameNull);
            }

            if (mObjMgrWrap != null && TryEdit())
            {
                GameObject gameObject = mObjMgrWrap.AddEffectObject(effectName, locationX, locationZ, level);
                return new RCSGameObject(gameObject, this);
            }

            return null;
        }

        /// <summary>
        /// Same checkout-then-create pattern as AddEffectObject, for a tree built from a template
        /// key and a variant.
        /// </summary>
        public RCSGameObject AddTreeObject(ResourceKey templateKey, uint variant, float locationX, float locationZ, uint level)
        {
            if (mObjMgrWrap != null && TryEdit())
            {
                GameObject gameObject = mObjMgrWrap.AddTreeObject(templateKey, variant, locationX, locationZ, level);
                return new RCSGameObject(gameObject, this);
            }

            return null;
        }

        /// <summary>
        /// General form of the add: model, variant, effect and rig together. It returns null if
        /// there is no handle or the checkout fails.
        /// </summary>
        public RCSGameObject AddObject(ResourceKey modelKey, uint variant, String effectName,
            ResourceKey rigKey, float locationX, float locationZ, uint level)
        {
            if (mObjMgrWrap != null && TryEdit())
            {
                GameObject gameObject = mObjMgrWrap.AddObject(
                                        modelKey, variant, effectName, rigKey, locationX, locationZ, level);

                return new RCSGameObject(gameObject, this);
            }

            return null;
        }

        /// <summary>
        /// Adds an already created object at the given location. The result is false when there is
        /// no handle, the checkout fails or the native add fails.
        /// </summary>
        public bool AddObject(RCSGameObject newObject, float locationX, float locationZ, uint level)
        {
            if (newObject == null)
            {
                throw
                    new System.ArgumentNullException(
                        "newObject", Strings.kError_AddNullGameObj);
            }

            return mObjMgrWrap != null && TryEdit() && mObjMgrWrap.AddObject(newObject.GameObject, locationX, locationZ, level);
        }

        /// <summary>
        /// Adds an existing object without giving a location; the checks and result are the same as
        /// the overload above.
        /// </summary>
        public bool AddObject(RCSGameObject newObject)
        {
            if (newObject == null)
            {
                throw
                    new System.ArgumentNullException(
                        "newObject", Strings.kError_AddNullGameObj);
            }

            return mObjMgrWrap != null && TryEdit() && mObjMgrWrap.AddObject(newObject.GameObject);
        }


        /// <summary>
        /// Does nothing at all when the checkout fails; the caller gets no signal.
        /// </summary>
        public void RemoveObject(ulong objGuid)
        {
            if ((mObjMgrWrap != null) && TryEdit())
            {
                mObjMgrWrap.RemoveObject(objGuid);
            }
        }

        // used by user mode to change TTs
        public void RemoveObjectFromManagerAndScene(ulong objGuid)
        {
            // Same checkout gate as RemoveObject, with the removal done by the native scene-aware
            // call.
            if ((mObjMgrWrap != null) && TryEdit())
            {
                mObjMgrWrap.RemoveObjectFromManagerAndScene(objGuid);
            }        
        }

        // used by user mode to re-add a TT
        public bool AddObjectToManagerAndScene(ulong objGuid)
        {
            return mObjMgrWrap != null && TryEdit() && mObjMgrWrap.AddObjectToManagerAndScene(objGuid);
        }

        /// <summary>
        /// Throws ArgumentException, not ArgumentNullException, when either object is missing.
        /// </summary>
        public bool AddClonedObject(RCSGameObject sourceObject, RCSGameObject clonedObject)
        {
            if (sourceObject == null || clonedObject == null)
            {
                throw new ArgumentException(Strings.kError_CloneObjInvalidParams);
            }

            return mObjMgrWrap != null && TryEdit() && mObjMgrWrap.AddClonedObject(
                sourceObject.GameObject, clonedObject.GameObject);
        }

        /// <summary>
        /// Returns String.Empty, not null, when there is no handle.
        /// </summary>
        public String GetName()
        {
            if (mObjMgrWrap != null)
            {
                return mObjMgrWrap.Name;
            }

            return String.Empty;
        }

        /// <summary>
        /// Renames the manager and its backing file. If the manager has never been saved, only the
        /// in-memory name changes. In user mode the file rename waits for the next world save.
        /// Otherwise the database is closed, the file is renamed through RCS and the database is
        /// reopened at the new or the old path.
        /// </summary>
        public bool SetName(String newName)
        {
            if (mObjMgrWrap != null)
            {
                // This path becomes the old name. An empty result means there is no file to
                // rename, which leads to the in-memory-only branch.
                string oldFileName = GetSaveFilePath();

                if (!string.IsNullOrEmpty(oldFileName))
                {
                    // set new file name
                    try
                    {
                        FileInfo fileInfo =
                            new FileInfo(oldFileName);

                        System.String fileExt = "_";

                        // {0:x} writes the Id as lowercase hex without padding. For example, Id
                        // 6699 becomes "1a2b".
                        fileExt += string.Format("{0:x}", Id);

                        // add extension
                        fileExt += fileInfo.Extension;

                        String fn = newName;

                        // Worked example: Id 0x1a2b with extension ".dat" gives fileExt
                        // "_1a2b.dat" (9 chars), so maxTrunc is 31. A 50-char name is cut to 31
                        // chars, and the file name is exactly 40 chars. A 10-char name stays
                        // whole.
                        int maxTrunc = kMaxObjMgrFileNameLength - fileExt.Length;

                        // truncate if greater than max
                        if (fn.Length > maxTrunc)
                        {
                            fn = fn.Remove(maxTrunc);
                        }

                        // add extra stuff
                        fn += fileExt;

                        // The renamed file stays in the same directory as the old one.
                        fn = Path.Combine(fileInfo.DirectoryName, fn);

                        // Removing the handler before adding it means repeated renames leave
                        // exactly one subscription to this instance's OnWorldSaved.
                        if (WorldBuilderMainForm.IsUserWorldBuilder)
                        {
                            //user worldbuilder

                            //listen for world save, which will trigger the rename
                            mWorld.OnWorldSaved -=
                                new World.WorldSavedHandler(OnWorldSaved);
                            mWorld.OnWorldSaved += 
                                new World.WorldSavedHandler(OnWorldSaved);

                            // mark as modified so the file is saved
                            // along with the world later
                            mObjMgrWrap.SetModified();

                            // Kept so that OnWorldSaved can delete the old file once the world has
                            // been saved under the new name.
                            mOldFileName = oldFileName;

                            mObjMgrWrap.Name = newName;
                            return true;
                        }
                        else
                        {
                            // try to rename the file

                            ShutdownObjMgrDB();

                            // The database was closed just before this, so its file is not held
                            // open during the RCS rename. On failure the old file is reopened and
                            // the name stays unchanged.
                            if (TryRename(new string[] {fn }))
                            {
                                LoadObjMgrDB(fn);

                                // mark as modified so we save the xml
                                mObjMgrWrap.SetModified();

                                // Kept so that a changelist revert can reopen the database from
                                // the path it had before the rename.
                                mOldFileName = oldFileName;

                                mObjMgrWrap.Name = newName;
                                return true;
                            }
                            else
                            {
                                LoadObjMgrDB(oldFileName);
                                return false;
                            }
                        }
                    }
                    catch (RCSException e)
                    {
                        // The database is reopened at the old path before the exception is passed
                        // on, so the manager stays usable.
                        LoadObjMgrDB(oldFileName);
                        throw e;
                    }
                }
                else
                {
                    // no source file name specified
                    mObjMgrWrap.Name = newName;
                    return true;
                }
            }
            // There is no handle, so nothing was renamed.
            return false;
        }

        /// <summary>
        /// A new RCSGameObject is created around whatever the handle returns, so the wrapper is
        /// never null even when its GameObject is. GetObjects tests .GameObject for that reason.
        /// </summary>
        public RCSGameObject GetObjectAtIndex(uint index)
        {
            if (mObjMgrWrap != null)
            {
                GameObject gameObject = mObjMgrWrap.GetObjectAtIndex(index);
                return new RCSGameObject(gameObject, this);
            }

            return null;
        }

        /// <summary>
        /// Looks up an object by id with the same wrapping as GetObjectAtIndex.
        /// </summary>
        public RCSGameObject GetObject(ulong objectId)
        {
            if (mObjMgrWrap != null)
            {
                GameObject gameObject = mObjMgrWrap.GetObject(objectId);
                return new RCSGameObject(gameObject, this);
            }

            return null;
        }

        /// <summary>
        /// Checks out everything the new reference touches. That is the world when refObj is a new
        /// Lot (Id 0), then this manager, then refObj's current parent, or the world if refObj has
        /// no parent. The bool &amp;= always evaluates its right side, so every checkout is
        /// attempted even after one fails. The native reference is added only if all of them
        /// succeeded.
        /// </summary>
        public bool AddReference(ObjectManager refObj)
        {
            if (refObj == null)
            {
                throw
                    new System.ArgumentNullException(
                        "refObj", Strings.kError_AddRefNull);
            }

            if (mObjMgrWrap != null)
            {
                bool bToEdit = true;

                if ((refObj.Id == 0) && (refObj is Lot))
                {
                    // if refObj is a new lot, we need to open this otherwise
                    // it won't be checked out when we check in
                    bToEdit &= mWorld.TryEdit();
                }

                bToEdit &= TryEdit();    // don't always need to do this

                if (refObj.Id != 0)
                {
                    // GetParent builds a new manager, so it is disposed right after its checkout.
                    ObjectManager parentObj = refObj.GetParent();
                    if (parentObj != null)
                    {
                        bToEdit &= parentObj.TryEdit();
                        parentObj.Dispose();
                    }
                    else
                    {
                        bToEdit &= mWorld.TryEdit();
                    }
                }

                if (bToEdit)
                {
                    ObjectManagerWrap sourceObjMgrWrap = refObj.GetWrapObject();
                    if (sourceObjMgrWrap != null)
                    {
                        return mObjMgrWrap.AddReference(sourceObjMgrWrap);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Each successful lookup builds a new manager object through the world's factory around
        /// the returned handle.
        /// </summary>
        public ObjectManager GetReference(ulong refId)
        {
            if (mObjMgrWrap != null)
            {
                ObjectManagerWrap objMgrWrap = mObjMgrWrap.GetReference(refId);
                if (objMgrWrap != null)
                {
                    return mWorld.CreateObjectManager(objMgrWrap);
                }
            }

            return null;
        }

        public ObjectManager GetReferenceAtIndex(uint index)
        {
            if (mObjMgrWrap != null)
            {
                // GetReferenceAtIndex wrapper creates a new c# object that
                // needs to be disposed of
                ObjectManagerWrap objMgrWrap = mObjMgrWrap.GetReferenceAtIndex(index);
                if (objMgrWrap != null)
                {
                    return mWorld.CreateObjectManager(objMgrWrap);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null without a handle. It can also be empty for a manager that has never been
        /// saved, which is why callers test with IsNullOrEmpty.
        /// </summary>
        public String GetSaveFilePath()
        {
            if (mObjMgrWrap != null)
            {
                return mObjMgrWrap.GetSaveFilePath();
            }

            return null;
        }

        /// <summary>
        /// Passes the parent handle straight to the world factory. Callers in this class test the
        /// result for null and dispose it when done.
        /// </summary>
        public ObjectManager GetParent()
        {
            if (mObjMgrWrap != null)
            {
                return mWorld.CreateObjectManager(mObjMgrWrap.GetParent());
            }

            return null;
        }

        /// <summary>
        /// Recursive. The result is true if this manager or any reference at any depth is modified,
        /// and it stops at the first one found. Each temporary reference manager is disposed by the
        /// using block.
        /// </summary>
        public bool IsModified()
        {
            if (mObjMgrWrap.IsModified())
            {
                return true;
            }
            else
            {
                uint count = ReferencesCount;
                for (uint i = 0; i < count; i++)
                {
                    using (ObjectManager mgr = GetReferenceAtIndex(i))
                    {
                        if (mgr.IsModified())
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// ObjectCount is tested before TryEdit, so an empty manager is never checked out or marked
        /// modified.
        /// </summary>
        public bool ClusterTrees()
        {
            if (mObjMgrWrap != null && mObjMgrWrap.ObjectCount > 0 && TryEdit())
            {
                mObjMgrWrap.ClusterTrees();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same gating as ClusterTrees: no handle, no objects or a failed checkout return false.
        /// </summary>
        public bool UnclusterTrees()
        {
            if (mObjMgrWrap != null && mObjMgrWrap.ObjectCount > 0 && TryEdit())
            {
                mObjMgrWrap.UnclusterTrees();
                return true;
            }

            return false;
        }

        public bool IsUnclusteredTreeAvailable()
        {
            return mObjMgrWrap != null && mObjMgrWrap.IsUnclusteredTreeAvailable();
        }

        /// <summary>
        /// Closes the database file. SetName, TryRemove, OnRevertChangeList and ReleaseFilesLock
        /// use it to free the file for RCS or revert operations.
        /// </summary>
        private void ShutdownObjMgrDB()
        {
            if (mObjMgrWrap != null)
            {
                mObjMgrWrap.ShutdownObjMgrDB();
            }
        }

        /// <summary>
        /// Throws for a null or empty name even when there is no handle, so each reopen path needs
        /// a real path.
        /// </summary>
        private void LoadObjMgrDB(String dbFileName)
        {
            if (String.IsNullOrEmpty(dbFileName))
            {
                throw
                    new System.ArgumentNullException(
                        "dbFileName", Strings.kError_LoadDBFileNameNull);
            }

            if (mObjMgrWrap != null)
            {
                mObjMgrWrap.LoadObjMgrDB(dbFileName);
            }
        }

        /// <summary>
        /// Writing tuning data needs a checkout; reading it (below) does not.
        /// </summary>
        public bool SetObjectTuningData(ulong objId, byte[] tuningData)
        {
            return mObjMgrWrap != null && TryEdit() && mObjMgrWrap.SetObjectTuningData(objId, tuningData);
        }

        public byte[] GetObjectTuningData(ulong objId)
        {
            if (mObjMgrWrap != null)
            {
                return mObjMgrWrap.GetObjectTuningData(objId);
            }

            return null;
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Disposes only the native handle.
        /// </summary>
        public void Dispose()
        {
            if (mObjMgrWrap != null)
            {
                mObjMgrWrap.Dispose();
            }
        }

        #endregion

        #region RCS Methods

        #region RCSObject Overrides

        /// <summary>
        /// Copies the open-for-add flag first, then the base revision-control state.
        /// </summary>
        public void CopyRCS(ObjectManager source)
        {
            mbIsOpenForAdd = source.mbIsOpenForAdd;

            CopyRCS((RevisionControlObject) source);
        }

        /// <summary>
        /// Skipped when RCS is disabled or the manager is already editable. The tracked file is the
        /// manager's own save path. If it has none, the world's file is used when the world uses a
        /// single packed file; otherwise there is no file. Each reference is initialized
        /// recursively. Managers left in an add or pending-add state are then recorded as editable.
        /// </summary>
        public override void InitRCS()
        {
            if (!EnableRCS) return;

            if (!IsEditable)
            {
                ulong id = Id;

                Log.gInfo(kLogCategory, "Initializing RCS for 0x{0:x}", id);

                string objMgrPath = GetSaveFilePath();
                string worldPath = mWorld.GetSaveFilePath();
                string[] sourceFiles = null;
                RCS RCSController = mWorld.RCSControl;
                string changeListDesc = mWorld.ChangeListDesc;

                // Without a controller or a changelist description, base initialization and the
                // recursion into references are skipped. The add-status check below still runs.
                if (RCSController != null && !string.IsNullOrEmpty(changeListDesc))
                {
                    if (!string.IsNullOrEmpty(objMgrPath))
                    {
                        sourceFiles = new string[] { objMgrPath };
                    }
                    else if (!string.IsNullOrEmpty(worldPath) && mWorld.IsUsingSinglePackedFile())
                    {
                        // there is no source file for this objectmgr yet,
                        // but we still want to try to lock this file in the case
                        // that it's not new - this means that we will also have gamedata files
                        sourceFiles = new string[] { worldPath };
                    }

                    base.InitRCS(RCSController, sourceFiles, changeListDesc);

                    uint refsCount = ReferencesCount;
                    for (uint i = 0; i < refsCount; i++)
                    {
                        using (ObjectManager refObj = GetReferenceAtIndex(i))
                        {
                            if (refObj != null)
                            {
                                refObj.InitRCS();
                            }
                        }
                    }
                }

                // add object to the editable objectmgr table if we are in add state
                if (Status == RCSFileStatusType.RCS_ADD || Status == RCSFileStatusType.RCS_PENDING_ADD)
                {
                    AddToEditableObjMgrsTable(SourceFiles);
                }

                Log.gInfo(kLogCategory, "Completed Initializing RCS for 0x{0:x}", id);
            }
        }

        /// <summary>
        /// Runs only when RCS is enabled and initialized. References are updated before this
        /// manager. Then, if this manager has its own file but RCS ignores it, the file is added
        /// when the parent is tracked, or when the world is tracked if there is no parent.
        /// </summary>
        public override void UpdateRCS()
        {
            // Do nothing if RCS is not enabled
            if (!EnableRCS || !IsRCSInited)
                return;
            {
                ulong id = Id;

                Log.gInfo(kLogCategory, "Updating RCS for 0x{0:x}", id);

                string objMgrPath = GetSaveFilePath();
                string worldPath = mWorld.GetSaveFilePath();
                string[] sourceFiles = null;
                RCS RCSController = mWorld.RCSControl;
                string changeListDesc = mWorld.ChangeListDesc;

                // Only a manager with its own save file is offered for RCS add below. One that
                // borrows the world's packed file is not.
                bool bHasSaveFile = !string.IsNullOrEmpty(objMgrPath);

                if (RCSController != null && !string.IsNullOrEmpty(changeListDesc))
                {
                    uint refsCount = ReferencesCount;
                    for (uint j = 0; j < refsCount; j++)
                    {
                        using (ObjectManager refObj = GetReferenceAtIndex(j))
                        {
                            // Each temporary reference manager is disposed by the using block
                            // after its update.
                            refObj.UpdateRCS();
                        }
                    }

                    if (bHasSaveFile)
                    {
                        sourceFiles = new string[] { objMgrPath };
                    }
                    else if (!string.IsNullOrEmpty(worldPath) && mWorld.IsUsingSinglePackedFile())
                    {
                        // there is no source file for this objectmgr yet, but
                        // the parent manager object may be a gamedata file
                        sourceFiles = new String[] { worldPath };
                    }

                    base.UpdateRCS(RCSController, sourceFiles, changeListDesc);

                    // If the object doesn't exist in RCS but its parent does, try to add it to RCS
                    if (bHasSaveFile && Status == RCSFileStatusType.RCS_IGNORED)
                    {
                        ObjectManager parentObj = GetParent();
                        if (parentObj != null)
                        {
                            if (parentObj.Status != RCSFileStatusType.RCS_IGNORED)
                            {
                                TryAdd();
                            }
                            // The parent manager was built just for this status check, so it is
                            // disposed here.
                            parentObj.Dispose();
                        }
                        else if (mWorld.Status != RCSFileStatusType.RCS_IGNORED)
                        {
                            TryAdd();
                        }
                    }
                }

                Log.gInfo(kLogCategory, "Completed Updating RCS for 0x{0:x}", id);
            }
        }

        #endregion

        /// <summary>
        /// Every successful checkout also marks the world's routing data dirty and flags the handle
        /// modified. This happens before the edit it guards, so a native call that then fails still
        /// leaves the manager marked modified.
        /// </summary>
        public override bool TryEdit()
        {
            bool bSuccess = OpenForEdit();
            if (bSuccess)
            {
                if (mWorld != null)
                {
                    mWorld.MarkRoutingDataDirty();
                }

                if (mObjMgrWrap != null)
                {
                    mObjMgrWrap.SetModified();
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Succeeds with no RCS call when the manager is already editable, RCS is not initialized
        /// or RCS is disabled. Otherwise it asks the base class to check out. Every success records
        /// the manager in the editable table, which may raise ObjMgrEditedEvent.
        /// </summary>
        public bool OpenForEdit()
        {
            bool bSuccess = ((IsEditable || !IsRCSInited) || !EnableRCS);
            if (!bSuccess)
            {
                bSuccess = base.TryEdit();
            }
            if (bSuccess)
            {
                AddToEditableObjMgrsTable(SourceFiles);
            }

            return bSuccess;
        }

        #region RevisionControlObject Overrides

        /// <summary>
        /// The manager is recorded as editable before anything else, even when RCS is off and the
        /// method returns true at once.
        /// </summary>
        public override bool TryAdd()
        {
            // add object to the editable objectmgr table
            AddToEditableObjMgrsTable(SourceFiles);

            if (!EnableRCS || !IsRCSInited)
            {
                return true;
            }

            bool bSuccess = false;

            // Set before the base add so the flag is already visible while the add and the
            // recursive adds run.
            mbIsOpenForAdd = true;
            bSuccess = base.TryAdd();
            uint refsCount = ReferencesCount;
            for (uint i = 0; i < refsCount; i++)
            {
                ObjectManager refMgr = GetReferenceAtIndex(i);
                try
                {
                    if (refMgr != null)
                    {
                        // &= keeps going after a failure, so every reference is still offered for
                        // add. The result is true only if all adds succeeded.
                        bSuccess &= refMgr.TryAdd();
                    }
                }
                finally
                {
                    // Disposed in finally so a temporary reference manager is released even when
                    // its TryAdd throws.
                    if (refMgr != null) refMgr.Dispose();
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// The editable table gets the new path before the rename is attempted, so the entry
        /// carries it even if the rename fails.
        /// </summary>
        public override bool TryRename(string[] newfileNames)
        {
            // add object to the editable objectmgr table
            AddToEditableObjMgrsTable(newfileNames);

            return base.TryRename(newfileNames);
        }

        /// <summary>
        /// Stops at the first reference that cannot be removed. References processed before it stay
        /// removed.
        /// </summary>
        private bool TryRemoveRefs()
        {
            uint refsCount = ReferencesCount;
            for (uint i = 0; i < refsCount; i++)
            {
                using (ObjectManager refMgr = GetReferenceAtIndex(i))
                {
                    if (!refMgr.TryRemove())
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// In user mode no RCS work is done. The save path is queued for deletion at world save and
        /// references are removed. Otherwise a manager outside RCS counts as removed. A tracked one
        /// removes its references, closes its database so its file can be removed, then removes
        /// itself. The database is reopened if the removal fails or throws.
        /// </summary>
        public override bool TryRemove()
        {
            if (WorldBuilderMainForm.IsUserWorldBuilder)
            {
                // mark this object to be deleted at world save
                // worldobjects can occasionally disappear...so let's keep track of the files we
                // create that aren't mods
                mWorld.AddDeletedObjMgr(GetSaveFilePath());
                return TryRemoveRefs();
            }

            if (!IsRCSInited || Status == RCSFileStatusType.RCS_IGNORED || !EnableRCS)
            {
                return true;
            }

            string objMgrPath = GetSaveFilePath();

            try
            {
                if (!TryRemoveRefs())
                {
                    return false;
                }

                ShutdownObjMgrDB();

                bool bSuccess = base.TryRemove();

                if (!bSuccess)
                {
                    LoadObjMgrDB(objMgrPath);
                    return false;
                }

                return true;
            }
            catch (RCSException e)
            {
                // reload for now if unsuccessful
                LoadObjMgrDB(objMgrPath);
                throw e;
            }
        }

        #region File Renaming Handling

        /// <summary>
        /// Completes the deferred user-mode rename from SetName. This happens only while the old
        /// file still exists; otherwise nothing changes and the handler stays subscribed. The
        /// comparison ignores case, so a rename that changes only letter case never deletes the
        /// file now in use. Any exception is swallowed. If the delete throws, mOldFileName and the
        /// subscription remain, so the next world save tries again.
        /// </summary>
        public void OnWorldSaved(bool success)
        {
            try
            {
                if (WorldBuilderMainForm.IsUserWorldBuilder 
                    && !string.IsNullOrEmpty(mOldFileName)
                    && File.Exists(mOldFileName))
                {
                    // we will assume that we need to rename (I suppose this could be
                    // optimized)
                    string newFileName = GetSaveFilePath();

                    if (string.Compare(newFileName, mOldFileName, true) != 0)
                    {
                        // delete old file...note that this will fail if the file
                        // was locked
                        File.Delete(mOldFileName);
                    }
                    mOldFileName = string.Empty;

                    mWorld.OnWorldSaved -=
                        new World.WorldSavedHandler(OnWorldSaved);
                }
            }
            catch (Exception)
            {
                // We may want to proceed anyways on
                // certain exceptions to prevent the user's lots from disappearing
            }
        }

        /// <summary>
        /// Only closes the database here. OnChangeListReverted reopens it afterwards.
        /// </summary>
        public override void OnRevertChangeList()
        {
            // more cleanup than anything...the world will handle reloading of the xml file
            // on revert
            ShutdownObjMgrDB();
        }

        /// <summary>
        /// Reopens from the pre-rename path when a rename was pending, otherwise from the current
        /// save path. An unsaved manager has an empty path, and LoadObjMgrDB throws
        /// ArgumentNullException for it.
        /// </summary>
        public override void OnChangeListReverted()
        {
            // Need to reload the db source here as that is not stored in the xml
            if (!string.IsNullOrEmpty(mOldFileName))
            {
                LoadObjMgrDB(mOldFileName);
                mOldFileName = string.Empty;
            }
            else
            {
                var filename = GetSaveFilePath();
                LoadObjMgrDB(filename);
            }
        }

        #endregion

        /// <summary>
        /// The file recorded for this Id is the first given source file, else the manager's own
        /// save path, else no file at all. The event is raised here only when RCS will not produce
        /// a status change, meaning it is not initialized, disabled or ignoring the file.
        /// </summary>
        private void AddToEditableObjMgrsTable(string[] sourceFiles)
        {
            String worldObjPath = GetSaveFilePath();

            if (sourceFiles != null && sourceFiles.Length > 0)
            {
                mWorld.EditableObjMgrs.AddEntry(Id, sourceFiles[0]);
            }
            else
            {
                if (!string.IsNullOrEmpty(worldObjPath))
                {
                    mWorld.EditableObjMgrs.AddEntry(Id, worldObjPath);
                }
                else
                {
                    mWorld.EditableObjMgrs.AddEntry(Id);
                }
            }

            // if the status of this object is not set yet and RCS is on
            // then send the event immediately as this object will not go
            // through a status change
            if ((!IsRCSInited || !EnableRCS || Status == RCSFileStatusType.RCS_IGNORED) &&
                sObjMgrEditedEvent != null)
            {
                // notify the UI
                sObjMgrEditedEvent(this, new EventArgs());
            }
        }

        #region Lock/Unlock File Functionality

        /// <summary>
        /// Closing the database frees the file for revision-control operations; RegainFilesLock
        /// reopens it.
        /// </summary>
        protected override void ReleaseFilesLock()
        {
            ShutdownObjMgrDB();
        }

        /// <summary>
        /// Reopens from the save path, falling back to the first tracked source file when the
        /// manager has no save path.
        /// </summary>
        protected override void RegainFilesLock()
        {
            string dbFileName = GetSaveFilePath();
            if (string.IsNullOrEmpty(dbFileName))
            {
                // Don't think this can/should ever be called
                dbFileName = SourceFiles[0];
            }

            LoadObjMgrDB(dbFileName);
        }

        #endregion

        #endregion

        #endregion

        #region Object wrapper functions

        /// <summary>
        /// Two managers are equal when they have the same runtime type and the same Id. Two
        /// managers of one type with no handle both report Id 0, so they compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            else if (GetType() != obj.GetType())
            {
                return false;
            }
            else
            {
                ObjectManager rhs = (ObjectManager)obj;
                return Id.Equals(rhs.Id);
            }
        }

        /// <summary>
        /// Hashes the same Id that Equals compares, so equal managers hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #endregion
    }
}

namespace WorldBuilderCS
{
    // helper class
    internal static class WorldSettingsHelper
    {
        // deserialize xml file into WorldSettings object
        internal static WorldSettings LoadSettings(String fileName)
        {
            // Only null or empty names throw. A missing file is not an error.
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException(Strings.kError_WorldSettings_Load);
            }

            // This default instance is returned when the file is missing or deserialization fails.
            WorldSettings worldSettings = new WorldSettings();

            if (File.Exists(fileName))
            {
                XmlSerializer serializer =
                    new XmlSerializer(typeof(WorldSettings));

                TextReader reader = new StreamReader(fileName);
                try
                {
                    worldSettings = (WorldSettings)serializer.Deserialize(reader);
                }
                catch (Exception e)
                {
                    // Errors are shown in a message box rather than thrown. User mode shows only
                    // the message, other modes the full exception text.
                    string error = WorldBuilderMainForm.IsUserWorldBuilder
                                       ? e.Message
                                       : e.ToString();
                    System.Windows.Forms.MessageBox.Show(error);
                }
                finally
                {
                    // The reader is closed in finally whether or not deserialization succeeded.
                    reader.Close();
                }
            }

            return worldSettings;
        }

        // serialize worldsettings to a file
        internal static void SaveSettings(String fileName, WorldSettings settings)
        {
            // Only null or empty names throw.
            if (String.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException(Strings.kError_SaveSettingsFileNameNull);
            }

            XmlSerializer serializer =
                new XmlSerializer(typeof(WorldSettings));

            // StreamWriter creates the file or overwrites an existing one before serialization
            // starts.
            TextWriter writer = new StreamWriter(fileName);
            try
            {
                serializer.Serialize(writer, settings);
            }
            catch (Exception e)
            {
                // Serialization errors are reported like load errors and are not passed to the
                // caller.
                string error = WorldBuilderMainForm.IsUserWorldBuilder 
                    ? e.Message
                    : e.ToString();
                System.Windows.Forms.MessageBox.Show(error);
            }
            finally
            {
                // The writer is closed in finally whether or not serialization succeeded.
                writer.Close();
            }
        }
    }

    // helper object to store output of what we save
    public class WorldEditableObjMgrEntry
    {
        #region Xml Serializers

        /// <summary>
        /// Id of the manager this entry describes. GetObjects uses it to find the manager in the
        /// current world.
        /// </summary>
        [XmlAttribute("id")]
        public ulong Id
        {
            get { return mId; }
            set { mId = value; }
        }

        [XmlAttribute("isEditable")]
        public bool IsEditable
        {
            get { return mbIsEditable; }
            set { mbIsEditable = value; }
        }

        [XmlAttribute("fileName")]
        public String FileName
        {
            get { return mFileName; }
            set { mFileName = value; }
        }

        /// <summary>
        /// Computed from a fresh object lookup each time it is read. The empty setter makes XML
        /// deserialization accept the attribute but discard it.
        /// </summary>
        [XmlAttribute("objCount")]
        public int ObjCount
        {
            get { return GetObjects().Length; }
            set { }
        }

        /// <summary>
        /// Serializing reads this and ObjCount separately, so the manager lookup and object walk
        /// run twice. On deserialization the setter discards the data.
        /// </summary>
        [XmlElement("GameObject")]
        public WorldGameObjectEntry[] GameObjects
        {
            get { return GetObjects(); }
            set { }
        }

        #endregion

        #region Helper Functions

        /// <summary>
        /// Looks the manager up by Id in the current world. If that fails, the world's global
        /// manager is used when its Id matches. Otherwise the result is empty. Managers that do not
        /// match are disposed. Each object with a native GameObject becomes an entry, with its
        /// absolute position when it has a transform.
        /// </summary>
        private WorldGameObjectEntry[] GetObjects()
        {
            ArrayList objectList = new ArrayList();

            WorldBuilderMainForm mainForm = WorldBuilderMainForm.Instance;
            World world = mainForm.GetCurrentWorld();
            ObjectManager objMgr = null;
            ObjectManager eOM = world.GetObjectManagerGivenId(Id);
            // The lookup result is accepted only if its Id matches exactly. A non-matching result
            // is disposed before the global manager is tried.
            if (eOM != null && (eOM.Id == Id))
            {
                objMgr = eOM;
            }
            else
            {
                if (eOM != null) eOM.Dispose();
                ObjectManager g = world.GetGlobalObjectManager();
                if (g == null || g.Id != Id)
                {
                    if (g != null) g.Dispose();
                    return new WorldGameObjectEntry[0];
                }

                objMgr = g;
            }

            // the manager is read in the loop below, so it is disposed only after it
            using (objMgr)
            for (uint i = 0; i < objMgr.ObjectCount; i++)
            {
                // ObjectCount is read again on each iteration of the loop.
                Sims3.CSHost.GameObject gameObject = objMgr.GetObjectAtIndex(i).GameObject;
                if (gameObject != null)
                {
                    WorldGameObjectEntry entry =
                        new WorldGameObjectEntry(gameObject.ObjectId);

                    // Objects without a transform keep the entry's default coordinates.
                    if (gameObject.TransformComponent != null)
                    {
                        Vector3 objPos = gameObject.TransformComponent.AbsolutePosition;
                        entry.X = objPos.x;
                        entry.Y = objPos.y;
                        entry.Z = objPos.z;
                    }

                    objectList.Add(entry);
                }
            }

            // An empty array rather than null, so XML serialization and ObjCount always have
            // something to work on.
            if (objectList.Count > 0)
            {
                WorldGameObjectEntry[] objArray = new WorldGameObjectEntry[objectList.Count];
                objectList.CopyTo(objArray);
                return objArray;
            }

            return new WorldGameObjectEntry[0];
        }


        #endregion

        #region Member Variables

        private ulong mId;
        /// <summary>
        /// Defaults to an empty name, which entries built from an id alone keep.
        /// </summary>
        private String mFileName = System.String.Empty;
        /// <summary>
        /// Entries are editable unless the XML sets isEditable otherwise.
        /// </summary>
        private bool mbIsEditable = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Parameterless constructor needed by XmlSerializer.
        /// </summary>
        public WorldEditableObjMgrEntry()
        {
        }

        public WorldEditableObjMgrEntry(ulong id)
        {
            mId = id;
        }

        public WorldEditableObjMgrEntry(ulong id, String fileName)
        {
            mId = id;
            mFileName = fileName;
        }

        #endregion
    }

  }
