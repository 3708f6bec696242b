using System.Windows.Forms;

namespace WorldBuilderCS
{
    /// <summary>
    /// WorldBuilderTool - The base class for all of our editor's tools.
    /// </summary>
    public abstract class WorldBuilderTool
    {
        public enum eToolID
        {
            kToolSelect,
            kToolMove,
            kToolRotate,

            kToolObject,
            kToolPond,
            kToolPlaceNewLot,
            kToolLotLevelRect,
            kToolCloneLot,

            // road construction
            kToolNewRoad,           // create a new road by drawing, double-click ends road
            kToolNewIntersection,   // create a straight intersection, spline right-clicking motions to end
            kToolEditRoad,          // select road spline, right click for menu to edit (delete, lock, etc.)
            kToolRotateRoad,
            kToolRoadGrading,       // lock a road off (smooth it terrain along it's path)

            kToolChangeSeaLevel,
            kToolPaintTerrain,

            kToolTerrainAutoPaint,
            kToolSnapLot,
            kToolLotConformEdges,

        }

        /// <summary>
        /// Static, so it is shared by every tool. PaintTerrainTool's input handlers return false
        /// while it is off.
        /// </summary>
        public static bool Enabled
        {
            get { return sbEnabled; }
            set { sbEnabled = value; }
        }
        protected static bool sbEnabled = true;

        public virtual bool Init()
        {
            // Derived classes are usually not required to override Init().
            return true;
        }

        public virtual void Shutdown()
        {
            // Derived classes are usually not required to override Shutdown().
        }

        /// <summary>
        /// Shutdown runs before Init; the Init result is ignored.
        /// </summary>
        public virtual void Reset()
        {
            Shutdown();
            Init();
        }

        public abstract eToolID GetID();

        public virtual bool MouseDown(object sender, MouseEventArgs e)
        {
            return false;
        }

        public virtual bool MouseUp(object sender, MouseEventArgs e, ref bool bRemoveTool)
        {
            return false;
        }

        public virtual bool MouseMove(object sender, MouseEventArgs e)
        {
            return false;
        }

        public virtual bool KeyDown(object sender, KeyEventArgs e)
        {
            return false;
        }

        public virtual void Draw()
        {

        }

        public abstract string GetStatusInfo();     // Derived classes must implement GetStatusInfo().

        protected void SetFlag(uint flag, ref uint flagSet, bool setFlag)
        {
            if (setFlag)
            {
                flagSet |= flag;
            }
            else
            {
                // XOR runs only when the bit is set, so clearing an unset flag leaves it clear.
                // For example, 0b011 with flag 0b010 cleared gives 0b001.
                if (GetFlag(flag, flagSet))
                    flagSet ^= flag;
            }
        }

        protected bool GetFlag(uint flag, uint flagSet)
        {
            // True if any bit of the given mask is set in flagSet.
            return (flagSet & flag) != 0;
        }
    }
}
