/*
 * Disconnects one road port and remembers the object and port it led to, so Undo can connect them
 * again.
 */
using Sims3;
using Sims3.CSHost;

namespace WorldBuilderCS
{
    /// <summary>
    /// Command for disconnecting a road object's port from the port it is connected to
    /// </summary>
    public class CmdDisconnectRoadPorts : Command
    {
        private RoadObject mRoadObj;
        private uint mPort;
        private RoadObject mOtherObj;
        private uint mOtherPort;

        public CmdDisconnectRoadPorts(bool groupWithPrev, RoadObject roadObj, uint port)
            : base(groupWithPrev)
        {
            mRoadObj = roadObj;
            mPort = port;
            // The partner is captured at construction, not in Execute, so the command must be
            // built while the connection still exists.
            mOtherObj = roadObj.GetConnectedObject(port);
            mOtherPort = roadObj.GetConnectedPort(port);
        }

        public override bool Execute()
        {
            // With no partner there is nothing to disconnect, and Execute reports false.
            if (mOtherObj == null)
            {
                return false;
            }

            mRoadObj.Disconnect(mPort);
            return true;
        }

        public override void Undo()
        {
            mRoadObj.Connect(mPort, mOtherObj, mOtherPort);
        }
    }
}
