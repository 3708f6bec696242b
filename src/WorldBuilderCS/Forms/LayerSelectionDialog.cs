/*
 * Shows the given layer names in a combo box and exposes the chosen name as SelectedLayer.
 */
using System.Windows.Forms;

namespace WorldBuilderCS.Forms
{
	public partial class LayerSelectionDialog : Form
	{
		public string SelectedLayer
		{
			// Null when no item is selected.
			get { return comboBox1.SelectedItem as string; }
		}

		public LayerSelectionDialog(string[] layerNames)
		{
			InitializeComponent();
			this.Text = WorldBuilderCS.Localization.Strings.kLayerSelectDialog_Title;
			comboBox1.Items.AddRange(layerNames);
		}
	}
}
