using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace WorldBuilderCS.Controls
{
  /// <summary>
  /// Label that draws its text with ClearType grid-fitted rendering.
  /// </summary>
  public class WBLabelControl : System.Windows.Forms.Label
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    public WBLabelControl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }


    protected override void OnPaint( System.Windows.Forms.PaintEventArgs pevent )
    {
      // Set on every paint because each paint event supplies its own Graphics; it must precede
      // base.OnPaint, which draws the text.
      pevent.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
      base.OnPaint( pevent );
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Owned components are released only on an explicit Dispose, not during finalization.
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
    #endregion
  }
}
