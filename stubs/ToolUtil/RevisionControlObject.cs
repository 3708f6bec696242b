// Replacement for the tool library's revision-control base (ToolUtil.RevisionControl.RevisionControlObject) of
// World, WorldTerrain, ObjectManager, Pond and Sea: file status, check-out calls, sync and reload hooks.
using System;
using System.ComponentModel;
using System.IO;
using Sims3.RevisionControl;

namespace ToolUtil.RevisionControl
{
    public delegate bool OutofSyncHandler(object sender, EventArgs e);

    /// <summary>
    /// An object saved to source files that may be under revision control. While revision control is off
    /// (no connected client, as in the user edition) a file may be edited when it is not read-only.
    /// Only Status shows in the property browser.
    /// </summary>
    public abstract class RevisionControlObject
    {
        private static RCS sRCS;

        private RCS mRCS;
        private string[] mSourceFiles = new string[0];
        private string mChangeListDesc = string.Empty;
        private RCSFileStatusType mStatus = RCSFileStatusType.RCS_IGNORED;
        private bool mbInited;

        public static event EventHandler StatusChangedEvent;
        public static event EventHandler ReloadedEvent;
        public static event OutofSyncHandler OutofSyncEvent;

        [Browsable(false)]
        public RCS RCSControl
        {
            get { return mRCS; }
            set
            {
                mRCS = value;
                if (value != null)
                {
                    sRCS = value;
                }
            }
        }

        /// <summary>True when the program's revision control client is connected.</summary>
        [Browsable(false)]
        public bool EnableRCS
        {
            get { return sRCS != null && sRCS.Connected; }
        }

        [Browsable(false)]
        public bool IsRCSInited
        {
            get { return mbInited; }
        }

        /// <summary>True when the files are open in a changelist.</summary>
        [Browsable(false)]
        public bool IsEditable
        {
            get { return IsPartofOpenChangeList(); }
        }

        public RCSFileStatusType Status
        {
            get { return mStatus; }
        }

        [Browsable(false)]
        public string[] SourceFiles
        {
            get { return mSourceFiles; }
        }

        [Browsable(false)]
        public string ChangeListDesc
        {
            get { return mChangeListDesc; }
            set { mChangeListDesc = value; }
        }

        public virtual void InitRCS()
        {
        }

        public virtual void UpdateRCS()
        {
        }

        public void InitRCS(RCS rcs, string[] files, string changeListDesc)
        {
            RCSControl = rcs;
            mSourceFiles = files ?? new string[0];
            mChangeListDesc = changeListDesc;
            mbInited = true;
            SetStatus(QueryStatus());
        }

        public void UpdateRCS(RCS rcs, string[] files, string changeListDesc)
        {
            if (!mbInited)
            {
                return;
            }
            RCSControl = rcs;
            mSourceFiles = files ?? new string[0];
            mChangeListDesc = changeListDesc;
            if (!IsPartofOpenChangeList())
            {
                SetStatus(QueryStatus());
            }
        }

        public virtual void ShutdownRCS()
        {
            mbInited = false;
            SetStatus(RCSFileStatusType.RCS_IGNORED);
        }

        public void CopyRCS(RevisionControlObject source)
        {
            mRCS = source.mRCS;
            mSourceFiles = source.mSourceFiles;
            mChangeListDesc = source.mChangeListDesc;
            mbInited = source.mbInited;
            SetStatus(source.mStatus);
        }

        public bool IsPartofOpenChangeList()
        {
            return mbInited && (mStatus == RCSFileStatusType.OpenForEdit || mStatus == RCSFileStatusType.OpenForBranch
                || mStatus == RCSFileStatusType.Add || mStatus == RCSFileStatusType.RCS_ADD || mStatus == RCSFileStatusType.RCS_PENDING_ADD);
        }

        /// <summary>
        /// Re-reads the status; when the files are behind the server, asks the listeners whether to sync,
        /// then syncs and reloads the object.
        /// </summary>
        public void RefreshRCS()
        {
            if (!mbInited)
            {
                return;
            }
            if (mRCS != null && mRCS.Connected && mSourceFiles.Length > 0 && !mRCS.IsInSync(mSourceFiles[0]))
            {
                OutofSyncHandler handler = OutofSyncEvent;
                if (handler == null || handler(this, EventArgs.Empty))
                {
                    ReleaseFilesLock();
                    bool synced = SyncToHead();
                    RegainFilesLock();
                    if (synced && Reload() && ReloadedEvent != null)
                    {
                        ReloadedEvent(this, EventArgs.Empty);
                    }
                }
            }
            if (!IsPartofOpenChangeList())
            {
                SetStatus(QueryStatus());
            }
        }

        public virtual bool Reload()
        {
            return false;
        }

        public virtual void OnRevertChangeList()
        {
        }

        public virtual void OnChangeListReverted()
        {
        }

        protected virtual void ReleaseFilesLock()
        {
        }

        protected virtual void RegainFilesLock()
        {
        }

        protected virtual bool SyncToHead()
        {
            if (mRCS == null)
            {
                return false;
            }
            bool result = true;
            foreach (string file in mSourceFiles)
            {
                result &= mRCS.SyncToHead(file);
            }
            return result;
        }

        public virtual bool TryEdit()
        {
            if (IsEditable)
            {
                return true;
            }
            if (!FilesWritable())
            {
                return false;
            }
            if (mbInited)
            {
                SetStatus(RCSFileStatusType.OpenForEdit);
            }
            return true;
        }

        public virtual bool TryAdd()
        {
            if (mbInited)
            {
                SetStatus(RCSFileStatusType.Add);
            }
            return true;
        }

        public virtual bool TryRemove()
        {
            return FilesWritable();
        }

        public virtual bool TryRename(string[] newFileNames)
        {
            if (!FilesWritable())
            {
                return false;
            }
            mSourceFiles = newFileNames ?? new string[0];
            return true;
        }

        private bool FilesWritable()
        {
            foreach (string file in mSourceFiles)
            {
                if (!string.IsNullOrEmpty(file) && File.Exists(file) && (File.GetAttributes(file) & FileAttributes.ReadOnly) != 0)
                {
                    return false;
                }
            }
            return true;
        }

        private RCSFileStatusType QueryStatus()
        {
            bool underRCS = mRCS != null && mRCS.Connected && mSourceFiles.Length > 0
                && mRCS.IsFileUnderCurrentClientSpec(mSourceFiles[0]);
            return underRCS ? RCSFileStatusType.CheckedIn : RCSFileStatusType.RCS_IGNORED;
        }

        private void SetStatus(RCSFileStatusType status)
        {
            bool changed = status != mStatus;
            mStatus = status;
            if (changed && StatusChangedEvent != null)
            {
                StatusChangedEvent(this, EventArgs.Empty);
            }
        }
    }
}
