/*
 * A small dialog that writes the current world's painting layers to a tab-separated text file, or
 * reads such a file back to add its layers. Each layer is added through its own
 * AddPaintingLayerCommand, so each one is a separate undo step. Both buttons do nothing when there
 * is no current world. Errors from reading, writing or parsing are shown in a message box, and the
 * dialog stays open; only a completed load closes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Sims3.CSHost;
using Sims3.SimIFace;
using WorldBuilderCS.Localization;

namespace WorldBuilderCS
{
    /// <summary>
    /// Terrain layer sets: saves the world's painting layers to a set file (one line per layer: name, terrain
    /// type and texture file, tab separated), or adds the layers of a saved set to the world.
    /// </summary>
    public class TerrainLayersSetDialog : Form
    {
        /// <summary>
        /// Save and open dialogs both use this filter, so set files are plain .txt files.
        /// </summary>
        private const string kSetFileFilter = "Terrain layer sets (*.txt)|*.txt";

        private Label mInfoLabel;
        private Button mSaveButton;
        private Button mLoadButton;
        private Button mCloseButton;

        public TerrainLayersSetDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns null when no world is open, and both button handlers then return without showing
        /// a file dialog.
        /// </summary>
        private static WorldTerrain GetTerrain()
        {
            World world = WorldBuilderMainForm.Instance.GetCurrentWorld();
            return (world != null) ? world.GetTerrain() : null;
        }

        private void mSaveButton_Click(object sender, EventArgs e)
        {
            WorldTerrain terrain = GetTerrain();
            if (terrain == null)
            {
                return;
            }

            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = kSetFileFilter;
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                List<string> lines = new List<string>();
                for (uint i = 0; i < terrain.GetPaintingLayersCount(); i++)
                {
                    // Layer indices are passed to the terrain as bytes.
                    byte layer = (byte)i;
                    // The terrain type is written as its enum name, which Enum.Parse in
                    // mLoadButton_Click reads back.
                    lines.Add(terrain.GetLayerName(layer) + "\t" + terrain.GetLayerTerrainType(layer) + "\t" + terrain.GetPaintingLayerTextureFilePath(layer));
                }
                try
                {
                    // A failed write is only reported; the dialog stays open for another try.
                    File.WriteAllLines(dialog.FileName, lines.ToArray());
                }
                catch (Exception exc)
                {
                    MessageBox.Show(this, exc.Message, Strings.kErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void mLoadButton_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = kSetFileFilter;
                // The terrain check comes first, so no file dialog appears without a world.
                if (GetTerrain() == null || dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                try
                {
                    foreach (string line in File.ReadAllLines(dialog.FileName))
                    {
                        string[] fields = line.Split('\t');
                        // Lines without exactly three tab-separated fields are skipped, for
                        // example blank lines or names containing a tab.
                        if (fields.Length == 3)
                        {
                            // An unknown type name throws and stops the load. Layers from earlier
                            // lines stay added, because each was submitted on its own.
                            TerrainTypes terrainType = (TerrainTypes)Enum.Parse(typeof(TerrainTypes), fields[1]);
                            // The command takes its arguments in a different order from the file:
                            // texture path, then terrain type, then name.
                            WorldBuilderMainForm.Instance.SubmitUndoCommand(new AddPaintingLayerCommand(fields[2], terrainType, fields[0]));
                        }
                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show(this, exc.Message, Strings.kErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Returning here keeps the dialog open after a failed load.
                    return;
                }
            }
            // Reached only after the whole file loaded; saving never closes the dialog.
            Close();
        }

        private void InitializeComponent()
        {
            this.mInfoLabel = new Label();
            this.mSaveButton = new Button();
            this.mLoadButton = new Button();
            this.mCloseButton = new Button();
            this.SuspendLayout();
            // 
            // mInfoLabel
            // 
            this.mInfoLabel.Location = new Point(12, 12);
            this.mInfoLabel.Size = new Size(296, 44);
            this.mInfoLabel.Text = "Save the world's painting layers as a set, or add the layers of a saved set to the world.";
            // 
            // mSaveButton
            // 
            this.mSaveButton.Location = new Point(12, 64);
            this.mSaveButton.Size = new Size(100, 23);
            this.mSaveButton.Text = "Save Set...";
            this.mSaveButton.Click += new EventHandler(this.mSaveButton_Click);
            // 
            // mLoadButton
            // 
            this.mLoadButton.Location = new Point(118, 64);
            this.mLoadButton.Size = new Size(100, 23);
            this.mLoadButton.Text = "Load Set...";
            this.mLoadButton.Click += new EventHandler(this.mLoadButton_Click);
            // 
            // mCloseButton
            // 
            this.mCloseButton.DialogResult = DialogResult.Cancel;
            this.mCloseButton.Location = new Point(233, 64);
            this.mCloseButton.Size = new Size(75, 23);
            this.mCloseButton.Text = "Close";
            // 
            // TerrainLayersSetDialog
            // 
            this.CancelButton = this.mCloseButton;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(320, 99);
            this.Controls.Add(this.mInfoLabel);
            this.Controls.Add(this.mSaveButton);
            this.Controls.Add(this.mLoadButton);
            this.Controls.Add(this.mCloseButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "TerrainLayersSetDialog";
            this.Text = "Terrain Layer Sets";
            this.ResumeLayout(false);
        }
    }
}
