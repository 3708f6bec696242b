using WorldBuilderCS.Localization;

namespace WorldBuilderCS
{
    /// <summary>
    /// Shows the TerrainAutoPaintForm while active; the form repaints the terrain layers from the
    /// terrain's shape. The tool itself takes no mouse input.
    /// </summary>
    internal sealed class TerrainAutoPaintTool : WorldBuilderTool
    {
        private WorldBuilderMainForm mApp;

        internal TerrainAutoPaintTool(WorldBuilderMainForm app)
        {
            mApp = app;
        }

        public override bool Init()
        {
            // The form does the work, so Init always succeeds once the form is shown.
            mApp.ShowTerrainAutoPaintToolForm(this);
            return true;
        }

        public override void Shutdown()
        {
            // Hides the form when another tool takes over.
            mApp.HideTerrainAutoPaintToolForm();
        }

        public override eToolID GetID()
        {
            return eToolID.kToolTerrainAutoPaint;
        }

        public override string GetStatusInfo()
        {
            return Strings.kTerrainAutoPaintTool_StatusString;
        }
    }
}
