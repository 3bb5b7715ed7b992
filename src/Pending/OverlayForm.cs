// OverlayForm as the a3-...-05-29.cs file holds it, while that file cannot compile (its chart series and
// signer wait on the chart model and the hash code), so that the docking theme runs. It goes when that
// file comes in.
using System;
using System.Drawing;
using System.Windows.Forms;

public class OverlayForm : Form
{
  private Color? highlightColor;

  public OverlayForm()
  {
    this.FormBorderStyle = FormBorderStyle.None;
    this.ShowInTaskbar = false;
    this.SetStyle( ControlStyles.Selectable, false );
    // Disabling the form together with non-selectable style keeps keyboard focus out of it.
    this.Enabled = false;
    this.TopMost = true;
    this.SizeChanged += this.HandleSizeChanged;
  }

  public Color? HighlightColor()
  {
    return this.highlightColor;
  }

  public void HighlightColor( Color? value )
  {
    this.highlightColor = value;
  }

  protected override CreateParams CreateParams
  {
    get
    {
      CreateParams createParams = base.CreateParams;
      // Adds WS_EX_NOACTIVATE (0x08000000) and WS_EX_TOOLWINDOW (0x80) to the window style, so the
      // overlay never takes focus when clicked and stays out of the Alt+Tab list.
      createParams.ExStyle = createParams.ExStyle | 134217856;
      return createParams;
    }
  }

  protected override void WndProc( ref Message message )
  {
    // WM_NCHITTEST (0x84) answered with HTTRANSPARENT (-1) makes mouse input fall through to the
    // window underneath, which is what lets clicks pass through the overlay.
    if( message.Msg == 132 )
    {
      message.Result = ( IntPtr )( -1 );
      return;
    }
    base.WndProc( ref message );
  }

  protected override void OnPaint( PaintEventArgs e )
  {
    base.OnPaint( e );
    Color? color = this.HighlightColor();
    if( color != null )
    {
      Rectangle bounds = base.ClientRectangle;
      // Paints only when both sides exceed 10 pixels, leaving a 5-pixel margin on every side. A
      // 100x40 client area fills 90x30 starting at (5,5).
      if( bounds.Width > 10 )
      {
        if( bounds.Height > 10 )
        {
          Point location = new Point( bounds.Location.X + 5, bounds.Location.Y + 5 );
          Size size = new Size( bounds.Width - 10, bounds.Height - 10 );
          Rectangle inner = new Rectangle( location, size );
          e.Graphics.FillRectangle( new SolidBrush( color.Value ), inner );
        }
      }
    }
  }

  protected override bool ShowWithoutActivation
  {
    get
    {
      return true;
    }
  }

  public virtual void ShowOverlay( bool activate )
  {
    base.Show();
    if( activate )
    {
      this.Activate();
    }
  }

  /// <summary>
  /// The fill depends on the size, so it is repainted on resize, but only when a highlight is set.
  /// </summary>
  private void HandleSizeChanged( object sender, EventArgs e )
  {
    if( this.HighlightColor() != null )
    {
      this.Invalidate();
    }
  }
}
