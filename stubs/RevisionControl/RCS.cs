// Stand-in for the maker's Perforce client library (Sims3.RevisionControl: RCS, NullRCS, RCSException, ...):
// a client that never reaches a server, so revision control stays off as in the user edition.
using System;
using System.IO;

namespace Sims3.RevisionControl
{
    public enum RCSFileStatusType
    {
        RCS_IGNORED, RCS_ADD, RCS_PENDING_ADD, Add, CheckedIn, OpenForEdit, OpenForBranch, OpenForSubmit, OpenedByOtherUser
    }

    public enum RCSFileSubmitEventType { World, Revert }

    public class RCSSubmitFileEventArgs : EventArgs
    {
        private RCSFileSubmitEventType mEventType;

        public RCSSubmitFileEventArgs(RCSFileSubmitEventType eventType)
        {
            mEventType = eventType;
        }

        public RCSFileSubmitEventType EventType
        {
            get { return mEventType; }
        }
    }

    public delegate bool ValidateChangeList(ref string changeList, string[] openFiles, RCSFileSubmitEventType type, out string errMsg);

    public class RCSException : Exception
    {
        public RCSException(string[] files, string message) : base(message)
        {
        }

        public RCSException(string[] files, string message, string changeList) : base(message)
        {
        }
    }

    /// <summary>
    /// Revision control client. No server is configured here: Connect leaves it disconnected, queries
    /// answer "not under revision control" and operations that need the server throw RCSException.
    /// </summary>
    public class RCS : IDisposable
    {
        private string mProgramName;

        public static event EventHandler<RCSSubmitFileEventArgs> RCSFileSubmittedEvent;

        public RCS(string programName)
        {
            mProgramName = programName;
        }

        public bool IsRCSAvailable { get { return false; } }
        public bool Connected { get { return false; } }
        public string ServerName { get { return string.Empty; } }
        public string UserName { get { return Environment.UserName; } }
        public string DefaultChangeListDescription { get { return mProgramName; } }

        public void Connect()
        {
            Connect(ServerName, string.Empty, UserName, string.Empty);
        }

        public void Connect(string server, string clientSpec, string user, string password)
        {
            Log.gInfo("RCS", "No revision control server; {0} works without revision control", mProgramName);
        }

        public void Disconnect()
        {
        }

        public void Dispose()
        {
        }

        public bool IsFileUnderAnyClientSpec(string path) { return false; }
        public bool IsFileUnderCurrentClientSpec(string path) { return false; }
        public bool IsFileUnderDiffClientSpec(string path) { return false; }
        public bool IsInSync(string path) { return true; }
        public bool SyncToHead(string path) { return false; }
        public void SyncNewlyAddedFiles(string dir) { }
        public int GetChangeListByDescription(string description) { return -1; }
        public string GetPhysicalPath(string path) { return Path.GetFullPath(path); }
        public string[] GetFilesUnder(string dir) { return new string[0]; }

        public void OpenForAdd(int changeListId, string file)
        {
            throw new RCSException(new string[] { file }, "No revision control server");
        }
    }

    public class NullRCS : RCS
    {
        public NullRCS(string programName) : base(programName)
        {
        }
    }
}
