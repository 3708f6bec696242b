using Sims3;
using Sims3.CSHost;

namespace WorldBuilderCS
{
    /// <summary>
    /// Command for connecting a port of a road object to a port of another road object
    /// </summary>
    public class CmdConnectRoadPorts : Command
    {
        private RoadObject mRoadObj;
        private uint mPort;
        private RoadObject mOtherObj;
        private uint mOtherPort;

        public CmdConnectRoadPorts(bool groupWithPrev, RoadObject roadObj, uint port, RoadObject otherObj, uint otherPort)
            : base(groupWithPrev)
        {
            mRoadObj = roadObj;
            mPort = port;
            mOtherObj = otherObj;
            mOtherPort = otherPort;
        }

        /// <summary>
        /// Always reports success.
        /// </summary>
        public override bool Execute()
        {
            mRoadObj.Connect(mPort, mOtherObj, mOtherPort);
            return true;
        }

        /// <summary>
        /// Undo disconnects only mPort; it does not touch the other object's port directly.
        /// </summary>
        public override void Undo()
        {
            mRoadObj.Disconnect(mPort);
        }
    }
}
