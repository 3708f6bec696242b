/*
 * Deletes road objects as one undoable step: each connected port is disconnected through its own
 * CmdDisconnectRoadPorts, which is kept, and the object is hidden; Undo shows the objects again
 * and undoes those disconnects backwards to reconnect them.
 */
using System.Collections.Generic;
using Sims3;
using Sims3.CSHost;

namespace WorldBuilderCS
{
    /// <summary>
    /// Command for deleting road objects: they are disconnected from the roads around them and hidden
    /// </summary>
    public class CmdDeleteRoadObjects : Command
    {
        private RoadObject[] mObjectList;
        private List<CmdDisconnectRoadPorts> mDisconnects = new List<CmdDisconnectRoadPorts>();

        public CmdDeleteRoadObjects(bool groupWithPrev, RoadObject[] objectList)
            : base(groupWithPrev)
        {
            // A copy of the array, so later changes to the caller's array don't change which
            // objects undo restores.
            mObjectList = (RoadObject[])objectList.Clone();
        }

        public override bool Execute()
        {
            // Cleared so that running Execute again records only the connections found at that
            // time.
            mDisconnects.Clear();
            foreach (RoadObject obj in mObjectList)
            {
                for (uint port = 0; port < obj.GetNumPorts(); ++port)
                {
                    if (obj.GetConnectedObject(port) != null)
                    {
                        CmdDisconnectRoadPorts disconnect = new CmdDisconnectRoadPorts(false, obj, port);
                        disconnect.Execute();
                        mDisconnects.Add(disconnect);
                    }
                }
                obj.Visible = false;
            }
            return true;
        }

        public override void Undo()
        {
            foreach (RoadObject obj in mObjectList)
            {
                obj.Visible = true;
            }
            // Reconnects in the reverse order of disconnection, after the objects are visible
            // again.
            for (int i = mDisconnects.Count - 1; i >= 0; --i)
            {
                mDisconnects[i].Undo();
            }
        }
    }
}
