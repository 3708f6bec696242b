/*
 * Undoable sea level change: Execute applies the stored new level and Undo restores the previous
 * one, each inside an edit-mode bracket on the current world's sea.
 */
using System.Windows.Forms;
using Sims3.CSHost;

using WorldBuilderCS.Localization;


namespace WorldBuilderCS
{
    internal class SeaLevelCommand : Sims3.Command
    {
        private float mPrevSeaLevel = 0;
        private float mNewSeaLevel = 0;

        public SeaLevelCommand(float newSeaLevel, float prevSeaLevel)
        {
            mPrevSeaLevel = prevSeaLevel;
            mNewSeaLevel = newSeaLevel;
        }

        #region Command

        public override bool Execute()
        {
            SetSeaLevel(mNewSeaLevel);
            return true;
        }

        public override void Undo()
        {
            SetSeaLevel(mPrevSeaLevel);
        }

        #endregion
        static void SetSeaLevel(float seaLevel)
        {
            // Does nothing when there is no current world or sea.
            World world = WorldBuilderMainForm.Instance.GetCurrentWorld();
            if (world != null)
            {
                Sea sea = world.GetSea();
                if (sea != null)
                {
                    sea.BeginEditMode();
                    sea.SetSeaLevel(seaLevel);
                    sea.EndEditMode(true, 0, 0, 0, 0);
                }
            }
        }
    }
}
