/*
 * Fills a two-column list with a snapshot of the scene manager's camera, render switches and layer
 * visibility each time InitUI is called. Nothing updates the list afterwards, so the caller must
 * call InitUI again to refresh it.
 */
using System.Drawing;
using System.Windows.Forms;
using Sims3.CSHost;

namespace WorldBuilderCS.Forms
{
    /// <summary>
    /// Docked form listing what the scene manager reports: camera, render switches and visible layers.
    /// </summary>
    public class SceneStatisticsForm : Form
    {
        private ListView mStatisticsListView;

        public SceneStatisticsForm()
        {
            mStatisticsListView = new ListView();
            mStatisticsListView.Dock = DockStyle.Fill;
            mStatisticsListView.View = View.Details;
            mStatisticsListView.FullRowSelect = true;
            mStatisticsListView.Columns.Add("Statistic", 150);
            mStatisticsListView.Columns.Add("Value", 100);

            Controls.Add(mStatisticsListView);
            Size = new Size(280, 320);
        }

        public void InitUI(SceneManager sceneManager)
        {
            // Clearing first makes repeated calls replace the rows instead of adding to them; a
            // null manager leaves the list empty.
            mStatisticsListView.Items.Clear();
            if (sceneManager == null)
            {
                return;
            }

            Camera camera = sceneManager.MainCamera;
            // The three camera rows are left out entirely when there is no main camera.
            if (camera != null)
            {
                // The "0.##" format prints up to two decimals and drops trailing zeros, so 60.5
                // shows as "60.5" and 1000 as "1000".
                Add("Camera field of view", camera.FOV.ToString("0.##"));
                Add("Camera near clip", camera.NearClip.ToString("0.##"));
                Add("Camera far clip", camera.FarClip.ToString("0.##"));
            }
            Add("Culling", sceneManager.GetCullingEnabled());
            Add("Backface culling", sceneManager.GetBackfaceCullingEnabled());
            Add("Wireframe", sceneManager.GetWireframeEnabled());
            Add("Shadows", sceneManager.GetShadowsEnabled());
            Add("Bounding boxes", sceneManager.GetBoundingBoxesEnabled());
            Add("Custom bounding boxes", sceneManager.GetCustomBoundingBoxesEnabled());

            // Counts the visible layers among all SceneLayer values; the count appears in the last
            // row.
            int visibleLayers = 0;
            System.Array layers = System.Enum.GetValues(typeof(SceneLayer));
            foreach (SceneLayer layer in layers)
            {
                bool visible = sceneManager.GetLayerVisibility(layer);
                // Each layer row uses the localized name looked up with the "kSceneLayer_" prefix
                // and the enum name.
                Add(WorldBuilderUtils.GetLocalizedString("kSceneLayer_", layer.ToString()), visible);
                if (visible)
                {
                    visibleLayers++;
                }
            }
            // For example, 3 visible out of 7 defined layers shows as "3 / 7".
            Add("Visible layers", visibleLayers + " / " + layers.Length);
        }

        private void Add(string name, bool enabled)
        {
            // Bool settings are shown as On or Off through the string overload.
            Add(name, enabled ? "On" : "Off");
        }

        private void Add(string name, string value)
        {
            mStatisticsListView.Items.Add(new ListViewItem(new string[] { name, value }));
        }
    }
}
