/*
 * Side-panel form that lists the current terrain's road texture sets as a tree and lets the user
 * pick road-placement tools. UpdateForm rebuilds the tree from the terrain, and
 * AddRoadTextureSetToUI builds one root node per set whose Tag is the set's index.
 * SetActiveRoadSet pushes a chosen index to the terrain and bolds that node. The add, edit,
 * refresh, delete and rename handlers read a selected root's index, call the terrain, then patch
 * the tree in place, relying on the fixed child layout AddRoadTextureSetToUI creates. The four
 * radio buttons start tools in the main form only when they become checked.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Sims3.CSHost;

namespace WorldBuilderCS
{
  public partial class RoadToolForm : Form
  {
    #region Members
    /// <summary>
    /// Root node of the set last made active by SetActiveRoadSet, drawn in a bold font this form
    /// creates and disposes; null until a set is activated, or after the last set is deleted.
    /// </summary>
    private Node mActiveRoadSet;
    #endregion

    #region Constructor/Destructor
    public RoadToolForm()
    {
      InitializeComponent();

      // In user world builder mode the Refresh item and its separator are hidden; Set Active, Edit
      // and Delete stay.
      if (WorldBuilderMainForm.IsUserWorldBuilder)
      {
        mRefreshToolStripMenuItem.Visible = false;
        mRefreshToolStripSeparator.Visible = false;
      }

      // Label edits go through OnAfterLabelEdit, which decides whether a rename reaches the
      // terrain or is cancelled.
      mRoadObjectTexturesTreeControl.AfterLabelEdit += new Crownwood.DotNetMagic.Controls.LabelEditEventHandler(OnAfterLabelEdit);
    }
    #endregion

    #region Public
    /// <summary>
    /// Rebuilds the tree from scratch, one root per road texture set in index order, so each root's
    /// Tag equals its position. Sets are only displayed here (bAddToTerrainData false): no DDS
    /// conversion and no terrain write. With no world, no terrain or zero sets the tree stays empty
    /// and nothing is activated.
    /// </summary>
    public void UpdateForm()
    {
      mRoadObjectTexturesTreeControl.Nodes.Clear();

      World curWorld = WorldBuilderMainForm.Instance.GetCurrentWorld();
      if (curWorld != null)
      {
        WorldTerrain curTerrain = curWorld.GetTerrain();
        if (curTerrain != null)
        {
          ushort roadTexturesCount = (ushort)curTerrain.GetRoadTextureArraySize();
          for (ushort idx = 0; idx < roadTexturesCount; ++idx)
          {
            // Index 0 shows the localized base game road name instead of the stored name; other
            // indices use the name stored in the terrain. With three sets the roots read the base
            // name, name 1 and name 2, tagged 0, 1 and 2.
            RoadTexturesForm roadTexturesDialog = new RoadTexturesForm(idx == 0 ? Localization.Strings.kRoad_BaseGameRoad : curTerrain.GetRoadName(idx),
              curTerrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kStreetTexture, idx),
              curTerrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kStreetDetailTexture, idx),
              curTerrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kSidewalkTexture, idx),
              curTerrain.GetRoadNormalMapFilePath(WorldTerrain.RoadTextureTypes.kSidewalkTexture, idx),
              curTerrain.GetRoadOpacityMapFilePath(WorldTerrain.RoadTextureTypes.kSidewalkTexture, idx),
              curTerrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kSidewalkCornerTexture, idx),
              curTerrain.GetRoadNormalMapFilePath(WorldTerrain.RoadTextureTypes.kSidewalkCornerTexture, idx),
              curTerrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kCrosswalkTexture, idx));
            AddRoadTextureSetToUI(curTerrain, roadTexturesDialog, idx, false);
          }
        }
      }

      // After a rebuild the set at index 0 becomes active, which also calls SetRoadTextureIdx(0)
      // on the terrain.
      if (mRoadObjectTexturesTreeControl.Nodes.Count > 0)
      {
        SetActiveRoadSet(mRoadObjectTexturesTreeControl.Nodes[0]);
      }
    }

    /// <summary>
    /// Checking the street button raises CheckedChanged, whose handler starts the street road tool;
    /// if the button is already checked no change event fires and no tool is restarted.
    /// </summary>
    public void StartDefaultRoadTool()
    {
      mPlaceRoadModeRadioButton.Checked = true;
    }

    /// <summary>
    /// Clearing the buttons raises CheckedChanged on any that were checked, but the handlers ignore
    /// unchecks, so no tool starts from this.
    /// </summary>
    public void UncheckToolsButtons()
    {
      mPlaceRoadModeRadioButton.Checked = false;
      mPlaceRoadIntersectionRadioButton.Checked = false;
      mPlaceSidewalkModeRadioButton.Checked = false;
      mPlaceSidewalkIntersectionRadioButton.Checked = false;
    }
    #endregion

    #region Private
    /// <summary>
    /// Builds the tree entry for one texture set and, when bAddToTerrainData is true, first
    /// converts each image to DDS and passes paths and keys to AddRoadTextures. The entry is a root
    /// (Text = road name, Tag = idx as a boxed ushort) with three groups in fixed order: Street
    /// (Base, Detail), Sidewalk (Base, Normal map, optional Opacity map) and Intersection (Corner,
    /// Corner normal map, Crosswalk). The refresh and edit handlers index these children by
    /// position, so the order must not change. Leaves carry their file path in Tag and Tooltip.
    /// </summary>
    private void AddRoadTextureSetToUI(WorldTerrain curTerrain, RoadTexturesForm roadTexturesDialog, ushort idx, bool bAddToTerrainData)
    {
      // A null terrain adds nothing to either the terrain or the tree.
      if (curTerrain == null)
      {
        return;
      }

      // Road Textures

      string roadName = roadTexturesDialog.RoadName;

      // Keys start as ResourceKey.Zero and are filled only when the set is being added to the
      // terrain; when only displaying, they are never read.
      ResourceKey streetBaseRKey = ResourceKey.Zero;
      string streetBaseFilePath = roadTexturesDialog.StreetBaseFilePath;
      if (bAddToTerrainData)
      {
        // ConvertImageToDDS hands back the converted image's key through its out parameter; that
        // key travels with the path into AddRoadTextures.
        WorldBuilderUtils.ConvertImageToDDS(streetBaseFilePath, out streetBaseRKey);
      }

      ResourceKey streetDetailRKey = ResourceKey.Zero;
      string streetDetailFilePath = roadTexturesDialog.StreetDetailFilePath;
      if (bAddToTerrainData)
      {
        WorldBuilderUtils.ConvertImageToDDS(streetDetailFilePath, out streetDetailRKey);
      }

      ResourceKey sidewalkBaseRKey = ResourceKey.Zero;
      string sidewalkBaseFilePath = roadTexturesDialog.SidewalkBaseFilePath;
      if (bAddToTerrainData)
      {
        WorldBuilderUtils.ConvertImageToDDS(sidewalkBaseFilePath, out sidewalkBaseRKey);
      }

      ResourceKey sidewalkNormalMapRKey = ResourceKey.Zero;
      string sidewalkNormalMapFilePath = roadTexturesDialog.SidewalkNormalMapFilePath;
      if (bAddToTerrainData)
      {
        WorldBuilderUtils.ConvertImageToDDS(sidewalkNormalMapFilePath, out sidewalkNormalMapRKey);
      }

      ResourceKey sidewalkOpacityMapRKey = ResourceKey.Zero;
      string sidewalkOpacityMapFilePath = roadTexturesDialog.SidewalkOpacityMapFilePath;
      // The opacity map is optional: a null or empty path skips conversion, leaves its key at Zero
      // and, further down, skips its tree node.
      if (!string.IsNullOrEmpty(sidewalkOpacityMapFilePath) &&
          bAddToTerrainData)
      {
        WorldBuilderUtils.ConvertImageToDDS(sidewalkOpacityMapFilePath, out sidewalkOpacityMapRKey);
      }

      ResourceKey cornerBaseRKey = ResourceKey.Zero;
      string cornerBaseFilePath = roadTexturesDialog.CornerFilePath;
      if (bAddToTerrainData)
      {
        WorldBuilderUtils.ConvertImageToDDS(cornerBaseFilePath, out cornerBaseRKey);
      }

      ResourceKey cornerNormalMapRKey = ResourceKey.Zero;
      string cornerNormalMapFilePath = roadTexturesDialog.CornerNormalMapFilePath;
      if (bAddToTerrainData)
      {
        WorldBuilderUtils.ConvertImageToDDS(cornerNormalMapFilePath, out cornerNormalMapRKey);
      }

      ResourceKey crosswalkRKey = ResourceKey.Zero;
      string crosswalkFilePath = roadTexturesDialog.CrosswalkFilePath;
      if (bAddToTerrainData)
      {
        WorldBuilderUtils.ConvertImageToDDS(crosswalkFilePath, out crosswalkRKey);
      }

      // Only a newly added set is written to the terrain; sets loaded by UpdateForm already exist
      // there.
      if (bAddToTerrainData)
      {
        curTerrain.AddRoadTextures(roadTexturesDialog.RoadName,
          roadTexturesDialog.StreetBaseFilePath, streetBaseRKey,
          roadTexturesDialog.StreetDetailFilePath, streetDetailRKey,
          roadTexturesDialog.SidewalkBaseFilePath, sidewalkBaseRKey,
          roadTexturesDialog.SidewalkNormalMapFilePath, sidewalkNormalMapRKey,
          roadTexturesDialog.SidewalkOpacityMapFilePath, sidewalkOpacityMapRKey,
          roadTexturesDialog.CornerFilePath, cornerBaseRKey,
          roadTexturesDialog.CornerNormalMapFilePath, cornerNormalMapRKey,
          roadTexturesDialog.CrosswalkFilePath, crosswalkRKey);
      }

      // Road tree node

      // Base Road Texture
      Node texturesStreetBaseNode = new Node();
      // Child nodes are unselectable, so selection can land only on roots, which are the nodes the
      // menu handlers scan for IsSelected.
      texturesStreetBaseNode.Selectable = false;
      texturesStreetBaseNode.Image = roadTexturesDialog.StreetBaseImage;
      texturesStreetBaseNode.Tooltip = streetBaseFilePath;
      texturesStreetBaseNode.Tag = streetBaseFilePath;
      texturesStreetBaseNode.Text = Localization.Strings.kRoadToolForm_Base;
      // Detail Road Texture
      Node texturesStreetDetailNode = new Node();
      texturesStreetDetailNode.Selectable = false;
      texturesStreetDetailNode.Image = roadTexturesDialog.StreetDetailImage;
      texturesStreetDetailNode.Tooltip = streetDetailFilePath;
      texturesStreetDetailNode.Tag = streetDetailFilePath;
      texturesStreetDetailNode.Text = Localization.Strings.kRoadToolForm_Detail;
      // Street Group
      Node texturesStreetNode = new Node();
      texturesStreetNode.Selectable = false;
      texturesStreetNode.Text = Localization.Strings.kRoadToolForm_Street;
      texturesStreetNode.Nodes.Add(texturesStreetBaseNode);
      texturesStreetNode.Nodes.Add(texturesStreetDetailNode);

      // Base Sidewalk Texture
      Node texturesSidewalkBaseNode = new Node();
      texturesSidewalkBaseNode.Selectable = false;
      texturesSidewalkBaseNode.Image = roadTexturesDialog.SidewalkBaseImage;
      texturesSidewalkBaseNode.Tooltip = sidewalkBaseFilePath;
      texturesSidewalkBaseNode.Tag = sidewalkBaseFilePath;
      texturesSidewalkBaseNode.Text = Localization.Strings.kRoadToolForm_Base;
      // Normal Sidewalk Texture
      Node texturesSidewalkNormalMapNode = new Node();
      texturesSidewalkNormalMapNode.Selectable = false;
      texturesSidewalkNormalMapNode.Image = roadTexturesDialog.SidewalkNormalMapImage;
      texturesSidewalkNormalMapNode.Tooltip = sidewalkNormalMapFilePath;
      texturesSidewalkNormalMapNode.Tag = sidewalkNormalMapFilePath;
      texturesSidewalkNormalMapNode.Text = Localization.Strings.kRoadToolForm_SidewalkNormalMap;
      // Opacity Sidewalk Texture
      Node texturesSidewalkOpacityMapNode = null;
      // The opacity node exists only for a non-empty path, so the Sidewalk group holds two or
      // three children; the edit handler adds or removes index 2 to keep this in step.
      if (!string.IsNullOrEmpty(sidewalkOpacityMapFilePath))
      {
        texturesSidewalkOpacityMapNode = new Node();
        texturesSidewalkOpacityMapNode.Selectable = false;
        texturesSidewalkOpacityMapNode.Image = roadTexturesDialog.SidewalkOpacityMapImage;
        texturesSidewalkOpacityMapNode.Tooltip = sidewalkOpacityMapFilePath;
        texturesSidewalkOpacityMapNode.Tag = sidewalkOpacityMapFilePath;
        texturesSidewalkOpacityMapNode.Text = Localization.Strings.kRoadToolForm_SidewalkOpacityMap;
      }
      // Sidewalk Group
      Node texturesSidewalkNode = new Node();
      texturesSidewalkNode.Selectable = false;
      texturesSidewalkNode.Text = Localization.Strings.kRoadToolForm_Sidewalk;
      texturesSidewalkNode.Nodes.Add(texturesSidewalkBaseNode);
      texturesSidewalkNode.Nodes.Add(texturesSidewalkNormalMapNode);
      if (texturesSidewalkOpacityMapNode != null)
        texturesSidewalkNode.Nodes.Add(texturesSidewalkOpacityMapNode);

      // Corner Base road Texture
      Node texturesCornerNode = new Node();
      texturesCornerNode.Selectable = false;
      texturesCornerNode.Image = roadTexturesDialog.CornerImage;
      texturesCornerNode.Tooltip = cornerBaseFilePath;
      texturesCornerNode.Tag = cornerBaseFilePath;
      texturesCornerNode.Text = Localization.Strings.kRoadToolForm_Corner;
      // Corner Normal Map Road Texture
      Node texturesCornerNormalMapNode = new Node();
      texturesCornerNormalMapNode.Selectable = false;
      texturesCornerNormalMapNode.Image = roadTexturesDialog.CornerNormalMapImage;
      texturesCornerNormalMapNode.Tooltip = cornerNormalMapFilePath;
      texturesCornerNormalMapNode.Tag = cornerNormalMapFilePath;
      texturesCornerNormalMapNode.Text = Localization.Strings.kRoadToolForm_CornerNormalMap;
      // Crosswalk Road Texture
      Node texturesCrosswalkNode = new Node();
      texturesCrosswalkNode.Selectable = false;
      texturesCrosswalkNode.Image = roadTexturesDialog.CrosswalkImage;
      texturesCrosswalkNode.Tooltip = crosswalkFilePath;
      texturesCrosswalkNode.Tag = crosswalkFilePath;
      texturesCrosswalkNode.Text = Localization.Strings.kRoadToolForm_Crosswalk;
      // Intersection Group
      Node texturesIntersectionNode = new Node();
      texturesIntersectionNode.Selectable = false;
      texturesIntersectionNode.Text = Localization.Strings.kRoadToolForm_Intersection;
      texturesIntersectionNode.Nodes.Add(texturesCornerNode);
      texturesIntersectionNode.Nodes.Add(texturesCornerNormalMapNode);
      texturesIntersectionNode.Nodes.Add(texturesCrosswalkNode);

      // Root Node
      Node roadRootNode = new Node();
      roadRootNode.Text = roadName;
      // The root's Tag is the set index every other method uses to address the terrain; it is
      // unboxed with (ushort), so it must stay a ushort.
      roadRootNode.Tag = idx;
      roadRootNode.Nodes.Add(texturesStreetNode);
      roadRootNode.Nodes.Add(texturesSidewalkNode);
      roadRootNode.Nodes.Add(texturesIntersectionNode);

      // Roots are appended, so tree order follows call order; UpdateForm and the add handler call
      // in index order.
      mRoadObjectTexturesTreeControl.Nodes.Add(roadRootNode);
    }

    /// <summary>
    /// Makes the set at targetNode.Tag the terrain's current road set and moves the bold highlight
    /// to targetNode. The previous bold font was made here, so the old node is switched back to
    /// DefaultFont and that font is disposed before a new bold font is created for the target,
    /// which owns it until the next call. Returns false and changes nothing when there is no
    /// current world or terrain.
    /// </summary>
    private bool SetActiveRoadSet(Node targetNode)
    {
      // Unboxing needs the Tag to be a ushort, which roots built by AddRoadTextureSetToUI and
      // renumbered by the delete handler are.
      ushort roadIdx = (ushort)targetNode.Tag;

      World curWorld = WorldBuilderMainForm.Instance.GetCurrentWorld();
      if (curWorld != null)
      {
        WorldTerrain curTerrain = curWorld.GetTerrain();
        if (curTerrain != null)
        {
          // Reset previous road set to the default font
          if (mActiveRoadSet != null)
          {
            // The font is captured before the swap so the node is never left holding a disposed
            // font.
            Font boldFont = mActiveRoadSet.NodeFont;
            mActiveRoadSet.NodeFont = DefaultFont;
            boldFont.Dispose();
          }
          // Set the active road set and bold it
          curTerrain.SetRoadTextureIdx(roadIdx);
          targetNode.NodeFont = new Font(DefaultFont.FontFamily, DefaultFont.Size, FontStyle.Bold);
          mActiveRoadSet = targetNode;
          return true;
        }
      }

      return false;
    }
    #endregion

    #region Event Handler
    /// <summary>
    /// Accepts a rename only for a root with an index, a non-empty label that differs from the
    /// terrain's stored name, and an index above 0; the edit then stands only if SetRoadName
    /// succeeds. Every other path falls through to Cancel = true, reverting the label. Renaming
    /// index 0 or clearing a label is cancelled; renaming index 2 to a new name is kept if the
    /// terrain accepts it.
    /// </summary>
    private void OnAfterLabelEdit(object sender, Crownwood.DotNetMagic.Controls.LabelEditEventArgs args)
    {
      World curWorld = WorldBuilderMainForm.Instance.GetCurrentWorld();
      if (curWorld != null)
      {
        WorldTerrain curTerrain = curWorld.GetTerrain();
        string newName = args.Label;
        if (curTerrain != null &&
            !string.IsNullOrEmpty(newName))
        {
          Node curNode = args.Node;
          if (curNode != null &&
              curNode.Parent == null &&
              curNode.Tag != null)
          {
            ushort curIdx = (ushort)curNode.Tag;
            string oldName = curTerrain.GetRoadName(curIdx);
            // string.Compare is case-sensitive, so changing only letter case counts as a new name.
            if (string.Compare(oldName, newName) != 0 && curIdx > 0) // Do not allow to edit the base game road.
            {
              args.Cancel = !curTerrain.SetRoadName(curIdx, newName);
              return;
            }
          }
        }
      }

      args.Cancel = true;
    }

    /// <summary>
    /// CheckedChanged fires both when a button becomes checked and when its group clears it; acting
    /// only on the checked sender starts the tool once per switch.
    /// </summary>
    private void mPlaceRoadModeRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      if (sender != null &&
          sender is RadioButton &&
          (sender as RadioButton).Checked)
      {
        WorldBuilderMainForm.Instance.StartNewRoadTool(NewRoadTool.Mode.kStreet);
      }
    }

    /// <summary>
    /// Starts the intersection tool in street mode when this button becomes checked.
    /// </summary>
    private void mPlaceRoadIntersectionRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      if (sender != null &&
          sender is RadioButton &&
          (sender as RadioButton).Checked)
      {
        WorldBuilderMainForm.Instance.StartNewIntersectionTool(NewRoadTool.Mode.kStreet);
      }
    }

    /// <summary>
    /// Starts the road tool in sidewalk mode when this button becomes checked.
    /// </summary>
    private void mPlaceSidewalkModeRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      if (sender != null &&
          sender is RadioButton &&
          (sender as RadioButton).Checked)
      {
        WorldBuilderMainForm.Instance.StartNewRoadTool(NewRoadTool.Mode.kSidewalk);
      }
    }

    /// <summary>
    /// Starts the intersection tool in sidewalk mode when this button becomes checked.
    /// </summary>
    private void mPlaceSidewalkIntersectionRadioButton_CheckedChanged(object sender, EventArgs e)
    {
      if (sender != null &&
          sender is RadioButton &&
          (sender as RadioButton).Checked)
      {
        WorldBuilderMainForm.Instance.StartNewIntersectionTool(NewRoadTool.Mode.kSidewalk);
      }
    }

    /// <summary>
    /// Opens an empty texture dialog and, on OK, appends the new set at an index equal to the
    /// terrain's current set count, converting and registering it through AddRoadTextureSetToUI.
    /// With sets 0 to 2 present, the new root gets Tag 3. The dialog is disposed on every path,
    /// since a form shown with ShowDialog is not disposed when it closes.
    /// </summary>
    private void mAddRoadTexturesButton_Click(object sender, EventArgs e)
    {
      RoadTexturesForm roadTexturesDialog = new RoadTexturesForm();
      if (roadTexturesDialog.ShowDialog() == DialogResult.OK)
      {
        World curWorld = WorldBuilderMainForm.Instance.GetCurrentWorld();
        if (curWorld != null)
        {
          WorldTerrain curTerrain = curWorld.GetTerrain();
          if (curTerrain != null)
          {
            // Math.Max turns a negative count into 0 before the cast, so such a count yields index
            // 0 rather than a wrapped ushort.
            ushort numRoadTextures = (ushort)Math.Max(0, curTerrain.GetRoadTextureArraySize());

            AddRoadTextureSetToUI(curTerrain, roadTexturesDialog, numRoadTextures, true);

            // Activates the new set only when it is the single set in the tree and nothing is
            // active yet; otherwise the current active set is kept.
            if (mActiveRoadSet == null &&
                mRoadObjectTexturesTreeControl.Nodes.Count == 1)
            {
              SetActiveRoadSet(mRoadObjectTexturesTreeControl.Nodes[0]);
            }
          }
        }
      }
      roadTexturesDialog.Dispose();
    }

    /// <summary>
    /// A right-click on a root opens the set menu at the cursor; clicks on group or texture nodes
    /// or empty space show nothing. Edit and Delete are disabled for the base game road (Tag 0),
    /// while Set Active stays enabled. This handler does not select the clicked node; the menu
    /// actions work on whichever roots are already selected.
    /// </summary>
    private void mRoadObjectTexturesTreeControl_MouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {
        Crownwood.DotNetMagic.Controls.TreeControl treeControl = (Crownwood.DotNetMagic.Controls.TreeControl)sender;
        Node selctedNode = treeControl.GetNodeAt(e.X, e.Y);
        if (selctedNode != null && selctedNode.Parent == null)
        {
          bool bIsBaseGameRoad = ((ushort)selctedNode.Tag) == 0;
          mEditToolStripMenuItem.Enabled = !bIsBaseGameRoad;
          mDeleteToolStripMenuItem.Enabled = !bIsBaseGameRoad;

          mRoadContextMenuStrip.Show(sender as Control, e.X, e.Y);
        }
      }
    }

    /// <summary>
    /// The tree allows multiple selection, but only the first selected root in tree order is
    /// activated.
    /// </summary>
    private void setActiveToolStripMenuItem_Click(object sender, EventArgs e)
    {
      foreach (Node curTreeNode in mRoadObjectTexturesTreeControl.Nodes)
      {
        if (curTreeNode.IsSelected && curTreeNode.Parent == null)
        {
          SetActiveRoadSet(curTreeNode);
          break;
        }
      }
    }

    /// <summary>
    /// Deletes the first selected set, but only if no road splines or intersections use it. When
    /// some do, they are selected in the main form, a warning is shown and nothing is removed. If
    /// the terrain refuses the removal, the tree is left unchanged.
    /// </summary>
    private void mDeleteToolStripMenuItem_Click(object sender, EventArgs e)
    {
      WorldBuilderMainForm form = WorldBuilderMainForm.Instance;
      World curWorld = form.GetCurrentWorld();
      if (curWorld == null)
      {
        return;
      }

      WorldTerrain curTerrain = curWorld.GetTerrain();
      if (curTerrain == null)
      {
        return;
      }

      bool bItemDeleted = false;
      foreach (Node curTreeNode in mRoadObjectTexturesTreeControl.Nodes)
      {
        if (curTreeNode.IsSelected)
        {
          // Any road-object selection is cleared first so that only the objects blocking this
          // deletion end up selected.
          if (form.IsRoadObjectSelected())
            form.DeselectAllRoadObjects();

          ushort itemIdx = (ushort)curTreeNode.Tag;
          bool bCanDelete = true;

          // check if there are any objects associated with these road textures
          List<RoadSpline> roadSplines = curTerrain.GetRoadTextureSetRoadSplines(itemIdx);
          // A null list is treated the same as an empty one.
          if (roadSplines != null
              && roadSplines.Count > 0)
          {
            bCanDelete = false;

            foreach (RoadSpline curSpline in roadSplines)
            {
              form.SelectRoadObject(curSpline);
            }
          }

          List<RoadIntersection> roadIntersections = curTerrain.GetRoadTextureSetRoadIntersections(itemIdx);
          if (roadIntersections != null &&
              roadIntersections.Count > 0)
          {
            bCanDelete = false;

            foreach (RoadIntersection curIntersection in roadIntersections)
            {
              form.SelectRoadObject(curIntersection);
            }
          }

          if (!bCanDelete)
          {
            MessageBox.Show(Localization.Strings.kWarn_DeleteRoadTexturesSet, Localization.Strings.kWarnTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            break;
          }

          // The terrain is changed before the tree, so a refused removal leaves both still
          // matching.
          if (!curTerrain.RemoveRoadTextures(itemIdx))
          {
            break;
          }

          // Removing from the collection being enumerated works here only because the loop breaks
          // below without advancing.
          mRoadObjectTexturesTreeControl.Nodes.Remove(curTreeNode);
          bItemDeleted = true;

          // Tags are compared before the renumbering below; if the removed set was active, the
          // first remaining root (Tag 0) becomes active, or none if the tree is now empty.
          if ((ushort)curTreeNode.Tag == (ushort)mActiveRoadSet.Tag)
          {
            if (mRoadObjectTexturesTreeControl.Nodes.Count > 0)
            {
              SetActiveRoadSet(mRoadObjectTexturesTreeControl.Nodes[0]);
            }
            else
            {
              mActiveRoadSet = null;
            }
          }

          break;
        }
      }

      // recalculate the idx for all root nodes
      if (bItemDeleted)
      {
        // Renumbers roots 0, 1, 2 and so on in tree order so each Tag again matches its position.
        // Deleting Tag 1 from roots tagged 0, 1, 2 leaves 0, 2, which become 0, 1.
        ushort rootNodeIdx = 0;
        foreach (Node curTreeNode in mRoadObjectTexturesTreeControl.Nodes)
        {
          if (curTreeNode.Parent == null)
          {
            curTreeNode.Tag = rootNodeIdx;
            ++rootNodeIdx;
          }
        }
      }
    }

    /// <summary>
    /// Re-reads the first selected set's paths from the terrain, reconverts each file to DDS and
    /// updates only the tree images; names, tooltips, tags and terrain data stay as they are.
    /// </summary>
    private void mRefreshToolStripMenuItem_Click(object sender, EventArgs e)
    {
      World curWorld = WorldBuilderMainForm.Instance.GetCurrentWorld();
      if (curWorld == null)
      {
        return;
      }

      WorldTerrain curTerrain = curWorld.GetTerrain();
      if (curTerrain == null)
      {
        return;
      }

      foreach (Node curTreeNode in mRoadObjectTexturesTreeControl.Nodes)
      {
        if (curTreeNode.IsSelected)
        {
          ushort itemIdx = (ushort)curTreeNode.Tag;
          RoadTexturesForm roadTexturesDialog = new RoadTexturesForm(curTerrain.GetRoadName(itemIdx),
            curTerrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kStreetTexture, itemIdx),
            curTerrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kStreetDetailTexture, itemIdx),
            curTerrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kSidewalkTexture, itemIdx),
            curTerrain.GetRoadNormalMapFilePath(WorldTerrain.RoadTextureTypes.kSidewalkTexture, itemIdx),
            curTerrain.GetRoadOpacityMapFilePath(WorldTerrain.RoadTextureTypes.kSidewalkTexture, itemIdx),
            curTerrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kSidewalkCornerTexture, itemIdx),
            curTerrain.GetRoadNormalMapFilePath(WorldTerrain.RoadTextureTypes.kSidewalkCornerTexture, itemIdx),
            curTerrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kCrosswalkTexture, itemIdx));

          // make sure all textures are converted to dds
          WorldBuilderUtils.ConvertImageToDDS(roadTexturesDialog.StreetBaseFilePath);
          WorldBuilderUtils.ConvertImageToDDS(roadTexturesDialog.StreetDetailFilePath);
          WorldBuilderUtils.ConvertImageToDDS(roadTexturesDialog.SidewalkBaseFilePath);
          WorldBuilderUtils.ConvertImageToDDS(roadTexturesDialog.SidewalkNormalMapFilePath);
          WorldBuilderUtils.ConvertImageToDDS(roadTexturesDialog.CornerFilePath);
          WorldBuilderUtils.ConvertImageToDDS(roadTexturesDialog.CornerNormalMapFilePath);
          WorldBuilderUtils.ConvertImageToDDS(roadTexturesDialog.CrosswalkFilePath);
          bool bUpdatedOpacityMap = false;
          string sidewalkOpacityMapFilePath = roadTexturesDialog.SidewalkOpacityMapFilePath;
          if (!string.IsNullOrEmpty(sidewalkOpacityMapFilePath))
          {
            bUpdatedOpacityMap = true;
            WorldBuilderUtils.ConvertImageToDDS(sidewalkOpacityMapFilePath);
          }

          // process node for Base Road Textures
          Node streetTextureNode = curTreeNode.Nodes[0];
          streetTextureNode.Nodes[0].Image = roadTexturesDialog.StreetBaseImage;
          streetTextureNode.Nodes[1].Image = roadTexturesDialog.StreetDetailImage;

          // process node for Sidewalk Road Textures
          Node sidewalkTextureNode = curTreeNode.Nodes[1];
          sidewalkTextureNode.Nodes[0].Image = roadTexturesDialog.SidewalkBaseImage;
          sidewalkTextureNode.Nodes[1].Image = roadTexturesDialog.SidewalkNormalMapImage;
          // The opacity image is refreshed only when the set has an opacity path and the Sidewalk
          // group already has its third node; this handler never adds or removes that node.
          if (bUpdatedOpacityMap && sidewalkTextureNode.Nodes.Count > 2) // existing node
          {
            sidewalkTextureNode.Nodes[2].Image = roadTexturesDialog.SidewalkOpacityMapImage;
          }

          // process node for Intersection Road Textures
          Node intersectionTextureNode = curTreeNode.Nodes[2];
          intersectionTextureNode.Nodes[0].Image = roadTexturesDialog.CornerImage;
          intersectionTextureNode.Nodes[1].Image = roadTexturesDialog.CornerNormalMapImage;
          intersectionTextureNode.Nodes[2].Image = roadTexturesDialog.CrosswalkImage;
          break;
        }
      }
    }

    /// <summary>
    /// Opens the texture dialog prefilled from the terrain for the first selected set. On OK it
    /// converts every image to DDS, renames the set, pushes the new paths and keys through
    /// UpdateRoadTextures, then syncs the leaf images, tooltips and tags. Cancelling changes
    /// nothing.
    /// </summary>
    private void mEditToolStripMenuItem_Click(object sender, EventArgs e)
    {
      World curWorld = WorldBuilderMainForm.Instance.GetCurrentWorld();
      if (curWorld == null)
      {
        return;
      }

      WorldTerrain curTerrain = curWorld.GetTerrain();
      if (curTerrain == null)
      {
        return;
      }

      foreach (Node curTreeNode in mRoadObjectTexturesTreeControl.Nodes)
      {
        if (curTreeNode.IsSelected)
        {
          ushort itemIdx = (ushort)curTreeNode.Tag;
          RoadTexturesForm roadTexturesDialog = new RoadTexturesForm(curTerrain.GetRoadName(itemIdx),
            curTerrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kStreetTexture, itemIdx),
            curTerrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kStreetDetailTexture, itemIdx),
            curTerrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kSidewalkTexture, itemIdx),
            curTerrain.GetRoadNormalMapFilePath(WorldTerrain.RoadTextureTypes.kSidewalkTexture, itemIdx),
            curTerrain.GetRoadOpacityMapFilePath(WorldTerrain.RoadTextureTypes.kSidewalkTexture, itemIdx),
            curTerrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kSidewalkCornerTexture, itemIdx),
            curTerrain.GetRoadNormalMapFilePath(WorldTerrain.RoadTextureTypes.kSidewalkCornerTexture, itemIdx),
            curTerrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kCrosswalkTexture, itemIdx));
          if (roadTexturesDialog.ShowDialog() != DialogResult.OK)
          {
            roadTexturesDialog.Dispose();
            break;
          }

          // Base Street Road Texture
          ResourceKey streetRKey = ResourceKey.Zero;
          string streetTexture = roadTexturesDialog.StreetBaseFilePath;
          WorldBuilderUtils.ConvertImageToDDS(streetTexture, out streetRKey);
          // Detail Street Road Texture
          ResourceKey streetDetailRKey = ResourceKey.Zero;
          string streetDetailTexture = roadTexturesDialog.StreetDetailFilePath;
          WorldBuilderUtils.ConvertImageToDDS(streetDetailTexture, out streetDetailRKey);

          // Base Sidewalk Road Texture
          ResourceKey sidewalkRKey = ResourceKey.Zero;
          string sidewalkTexture = roadTexturesDialog.SidewalkBaseFilePath;
          WorldBuilderUtils.ConvertImageToDDS(sidewalkTexture, out sidewalkRKey);
          // Normal Map Sidewalk Road Texture
          ResourceKey sidewalkNormalMapRKey = ResourceKey.Zero;
          string sidewalkNormalMapTexture = roadTexturesDialog.SidewalkNormalMapFilePath;
          WorldBuilderUtils.ConvertImageToDDS(sidewalkNormalMapTexture, out sidewalkNormalMapRKey);
          // Opacity Map Sidewalk Road Texture
          ResourceKey sidewalkOpacityMapRKey = ResourceKey.Zero;
          string sidewalkOpacityMapTexture = roadTexturesDialog.SidewalkOpacityMapFilePath;
          if (!string.IsNullOrEmpty(sidewalkOpacityMapTexture))
          {
            WorldBuilderUtils.ConvertImageToDDS(sidewalkOpacityMapTexture, out sidewalkOpacityMapRKey);
          }

          // Corner Base Road Texture
          ResourceKey cornerRKey = ResourceKey.Zero;
          string cornerTexture = roadTexturesDialog.CornerFilePath;
          WorldBuilderUtils.ConvertImageToDDS(cornerTexture, out cornerRKey);
          // Corner Normal Map Road Texture
          ResourceKey cornerNormalMapRKey = ResourceKey.Zero;
          string cornerNormalMapTexture = roadTexturesDialog.CornerNormalMapFilePath;
          WorldBuilderUtils.ConvertImageToDDS(cornerNormalMapTexture, out cornerNormalMapRKey);
          // Crosswalk Road Texture
          ResourceKey crosswalkRKey = ResourceKey.Zero;
          string crosswalkTexture = roadTexturesDialog.CrosswalkFilePath;
          WorldBuilderUtils.ConvertImageToDDS(crosswalkTexture, out crosswalkRKey);

          string roadName = roadTexturesDialog.RoadName;
          // The tree label follows the new name only when the terrain accepts it; an accepted
          // rename stays even if the texture update below fails.
          if (curTerrain.SetRoadName(itemIdx, roadName))
          {
            curTreeNode.Text = roadName;
          }
          // If the terrain rejects the new textures, the tree keeps its old images and paths.
          if (!curTerrain.UpdateRoadTextures(itemIdx, streetTexture, streetRKey,
            streetDetailTexture, streetDetailRKey,
            sidewalkTexture, sidewalkRKey,
            sidewalkNormalMapTexture, sidewalkNormalMapRKey,
            sidewalkOpacityMapTexture, sidewalkOpacityMapRKey,
            cornerTexture, cornerRKey,
            cornerNormalMapTexture, cornerNormalMapRKey,
            crosswalkTexture, crosswalkRKey))
          {
            roadTexturesDialog.Dispose();
            break;
          }

          // process node for Base Road Textures
          Node streetTextureNode = curTreeNode.Nodes[0];
          streetTextureNode.Nodes[0].Image = roadTexturesDialog.StreetBaseImage;
          streetTextureNode.Nodes[0].Tooltip = streetTexture;
          streetTextureNode.Nodes[0].Tag = streetTexture;
          streetTextureNode.Nodes[1].Image = roadTexturesDialog.StreetDetailImage;
          streetTextureNode.Nodes[1].Tooltip = streetDetailTexture;
          streetTextureNode.Nodes[1].Tag = streetDetailTexture;

          // process node for Sidewalk Road Textures
          Node sidewalkTextureNode = curTreeNode.Nodes[1];
          sidewalkTextureNode.Nodes[0].Image = roadTexturesDialog.SidewalkBaseImage;
          sidewalkTextureNode.Nodes[0].Tooltip = sidewalkTexture;
          sidewalkTextureNode.Nodes[0].Tag = sidewalkTexture;
          sidewalkTextureNode.Nodes[1].Image = roadTexturesDialog.SidewalkNormalMapImage;
          sidewalkTextureNode.Nodes[1].Tooltip = sidewalkNormalMapTexture;
          sidewalkTextureNode.Nodes[1].Tag = sidewalkNormalMapTexture;
          // Keeps the Sidewalk group's optional third child in step with the opacity path: added
          // when a path appears, updated when one already exists, removed when the path is now
          // empty.
          if (!string.IsNullOrEmpty(sidewalkOpacityMapTexture))
          {
            if (sidewalkTextureNode.Nodes.Count < 3) // new node
            {
              Node texturesSidewalkOpacityMapNode = new Node();
              texturesSidewalkOpacityMapNode.Selectable = false;
              texturesSidewalkOpacityMapNode.Image = roadTexturesDialog.SidewalkOpacityMapImage;
              texturesSidewalkOpacityMapNode.Tooltip = sidewalkOpacityMapTexture;
              texturesSidewalkOpacityMapNode.Tag = sidewalkOpacityMapTexture;
              texturesSidewalkOpacityMapNode.Text = Localization.Strings.kRoadToolForm_SidewalkOpacityMap;
              sidewalkTextureNode.Nodes.Add(texturesSidewalkOpacityMapNode);
            }
            else
            {
              sidewalkTextureNode.Nodes[2].Image = roadTexturesDialog.SidewalkOpacityMapImage;
              sidewalkTextureNode.Nodes[2].Tooltip = sidewalkOpacityMapTexture;
              sidewalkTextureNode.Nodes[2].Tag = sidewalkOpacityMapTexture;
            }
          }
          else
          {
            if (sidewalkTextureNode.Nodes.Count >= 3)
            {
              sidewalkTextureNode.Nodes.RemoveAt(2);
            }
          }

          // process node for Intersection Road Textures
          Node intersectionTextureNode = curTreeNode.Nodes[2];
          intersectionTextureNode.Nodes[0].Image = roadTexturesDialog.CornerImage;
          intersectionTextureNode.Nodes[0].Tooltip = cornerTexture;
          intersectionTextureNode.Nodes[0].Tag = cornerTexture;
          intersectionTextureNode.Nodes[1].Image = roadTexturesDialog.CornerNormalMapImage;
          intersectionTextureNode.Nodes[1].Tooltip = cornerNormalMapTexture;
          intersectionTextureNode.Nodes[1].Tag = cornerNormalMapTexture;
          intersectionTextureNode.Nodes[2].Image = roadTexturesDialog.CrosswalkImage;
          intersectionTextureNode.Nodes[2].Tooltip = crosswalkTexture;
          intersectionTextureNode.Nodes[2].Tag = crosswalkTexture;

          roadTexturesDialog.Dispose();
          break;
        }
      }
    }
    #endregion
  }
}
