using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

internal sealed class SourceConfig
{
  /// <summary>
  /// Always set by the constructor to the dash array for the starting mode. Mode can change later
  /// without updating it, and a null value is filled in by ResolveSamples.
  /// </summary>
  private ArgbColor source;
  private double [] samples;
  private Alignment3 options;
  private Alignment mode;
  private double scale;

  /// <summary>
  /// Setter order matters only for Samples, which is derived from the mode argument, not from the
  /// stored field. So Samples and Mode agree right after construction.
  /// </summary>
  public SourceConfig( ArgbColor color, double scale = 1.0, Alignment mode = Alignment.Solid, Alignment3 options = Alignment3.Miter )
  {
    this.Source( color );
    this.Scale( scale );
    this.Samples( DashPatterns.GetDashArray( mode ) );
    this.Mode( mode );
    this.Options( options );
  }

  public ArgbColor Source()
  {
    return this.source;
  }

  public void Source( ArgbColor value )
  {
    this.source = value;
  }

  public double[] Samples()
  {
    return this.samples;
  }

  public void Samples( double[] value )
  {
    this.samples = value;
  }

  public Alignment3 Options()
  {
    return this.options;
  }

  public void Options( Alignment3 value )
  {
    this.options = value;
  }

  public Alignment Mode()
  {
    return this.mode;
  }

  public void Mode( Alignment value )
  {
    this.mode = value;
  }

  public double Scale()
  {
    return this.scale;
  }

  public void Scale( double value )
  {
    this.scale = value;
  }

  /// <summary>
  /// Returns the stored dash array if there is one. If Samples was set to null, it falls back to
  /// the array for the current Mode, so callers get an array whenever GetDashArray gives one.
  /// </summary>
  public double[] ResolveSamples()
  {
    double[] result = this.Samples();
    if( result == null )
    {
      result = DashPatterns.GetDashArray( this.Mode() );
    }
    return result;
  }

  /// <summary>
  /// Returns null for a transparent color, for Alignment.None, or for a scale whose magnitude is
  /// below double.Epsilon, which in practice means exactly zero. Negative scales pass. For example,
  /// scale -2 with a solid mode still builds a config.
  /// </summary>
  public static SourceConfig Create( ArgbColor color, double scale, Alignment mode, Alignment3 options )
  {
    if( !color.IsTransparent() )
    {
      if( mode == Alignment.None || Math.Abs( scale ) < double.Epsilon )
      {
        return null;
      }
      return new SourceConfig( color, scale, mode, options );
    }
    return null;
  }

  /// <summary>
  /// Mixes color, scale, mode and options with multiply-by-397 and XOR steps. Samples is not part
  /// of the hash, so two configs that differ only in their dash arrays hash alike.
  /// </summary>
  public override int GetHashCode()
  {
    int hash = this.Source().GetHashCode() * 397;
    hash = ( hash ^ this.Scale().GetHashCode() ) * 397;
    hash = ( hash ^ this.Mode().GetHashCode() ) * 397 ^ this.Options().GetHashCode();
    return hash;
  }
}

internal class SeriesChart : ChartSeries
{
  /// <summary>
  /// Stores the host default color captured in Reset2. ResolvedAxis swaps it in when Axis is white.
  /// </summary>
  private ArgbColor fallbackAxis;
  private ArgbColor axis;
  private double [] values;
  private string titleColumn;
  private string valueColumn;
  private string categoryColumn;
  private string seriesColumn;
  private string labelColumn;
  /// <summary>
  /// Filled by Finish from the bound source and read by hit testing, drawing and range calculation.
  /// The list instance itself is never replaced, so references returned by Items stay valid.
  /// </summary>
  private readonly List<DataPoint3> items = new List<DataPoint3>();
  private Alignment3 options;
  private Alignment mode;
  /// <summary>
  /// When set, Finish converts each source object through this delegate and does not use typed
  /// items or column binding.
  /// </summary>
  private Func<object, DataPoint3> selector;
  private double scale;
  /// <summary>
  /// Length of the open and close ticks, in the units passed to Orientate and added to screen
  /// points. The default is 4.
  /// </summary>
  private double offset;

  public SeriesChart()
  {
    this.Axis( NamedColors.NearTransparentBlack );
    this.Offset( 4.0 );
    this.Scale( 1.0 );
    this.SetTitle( StringTable.Lookup( 1353978427 ) );
  }

  public ArgbColor Axis()
  {
    return this.axis;
  }

  public void Axis( ArgbColor value )
  {
    this.axis = value;
  }

  public ArgbColor ResolvedAxis()
  {
    return this.Axis().ReplaceIfWhite( this.fallbackAxis );
  }

  public double[] Values()
  {
    return this.values;
  }

  public void Values( double[] value )
  {
    this.values = value;
  }

  public string TitleColumn()
  {
    return this.titleColumn;
  }

  public void TitleColumn( string value )
  {
    this.titleColumn = value;
  }

  public string ValueColumn()
  {
    return this.valueColumn;
  }

  public void ValueColumn( string value )
  {
    this.valueColumn = value;
  }

  public string CategoryColumn()
  {
    return this.categoryColumn;
  }

  public void CategoryColumn( string value )
  {
    this.categoryColumn = value;
  }

  public string SeriesColumn()
  {
    return this.seriesColumn;
  }

  public void SeriesColumn( string value )
  {
    this.seriesColumn = value;
  }

  public string LabelColumn()
  {
    return this.labelColumn;
  }

  public void LabelColumn( string value )
  {
    this.labelColumn = value;
  }

  public List<DataPoint3> Items()
  {
    return this.items;
  }

  public Alignment3 Options()
  {
    return this.options;
  }

  public void Options( Alignment3 value )
  {
    this.options = value;
  }

  public Alignment Mode()
  {
    return this.mode;
  }

  public void Mode( Alignment value )
  {
    this.mode = value;
  }

  public Func<object, DataPoint3> Selector()
  {
    return this.selector;
  }

  public void Selector( Func<object, DataPoint3> value )
  {
    this.selector = value;
  }

  public double Scale()
  {
    return this.scale;
  }

  public void Scale( double value )
  {
    this.scale = value;
  }

  public double Offset()
  {
    return this.offset;
  }

  public void Offset( double value )
  {
    this.offset = value;
  }

  /// <summary>
  /// Hit testing only works against the four exact price points of each item. When interpolation is
  /// requested, the method returns null instead.
  /// </summary>
  public override HitResult FindCandidate( Point2D position, bool interpolate )
  {
    if( this.XAxis() == null || this.YAxis() == null )
    {
      return null;
    }
    if( interpolate )
    {
      return null;
    }
    double bestDistance = double.MaxValue;
    HitResult bestHit = null;
    // Keeps the closest point seen so far, counting it only if it lies within 20 units of the
    // position. A point at distance 25 never becomes a hit, even if nothing closer exists.
    Action<DoublePoint, DataPoint3, int> check = delegate( DoublePoint point, DataPoint3 item, int index )
    {
      double distance = this.ToScreenPoint( point ).DistanceTo( position );
      if( distance < bestDistance )
      {
        if( distance < 20.0 )
        {
          bestDistance = distance;
          HitResult hit = new HitResult();
          hit.SetSeries( this );
          hit.SetDataPoint( point );
          hit.SetPosition( this.ToScreenPoint( point ) );
          hit.SetItem( item );
          hit.SetIndex( index );
          hit.SetText( StringTable.Lookup( 1354034562 ) );
          bestHit = hit;
        }
      }
    };
    // The index is incremented only on the fourth check, so high, low, open and close of one item
    // all report the same item index.
    int itemIndex = 0;
    foreach( DataPoint3 item in this.items )
    {
      check( new DoublePoint( item.GetX(), item.GetHigh() ), item, itemIndex );
      check( new DoublePoint( item.GetX(), item.GetLow() ), item, itemIndex );
      check( new DoublePoint( item.GetX(), item.GetOpen() ), item, itemIndex );
      check( new DoublePoint( item.GetX(), item.GetClose() ), item, itemIndex++ );
    }
    // bestDistance drops below MaxValue only when a hit was stored, so this test is the same as
    // bestHit being non-null.
    if( bestDistance < double.MaxValue )
    {
      return bestHit;
    }
    return null;
  }

  /// <summary>
  /// Requires a finite X, High and Low. Open and Close are not checked here: Write skips them when
  /// they are NaN, so an item with only a high and low still draws its vertical line.
  /// </summary>
  public virtual bool IsValidPoint( DataPoint3 item, Element3 xAxis, Element3 yAxis )
  {
    if( double.IsNaN( item.GetX() ) || double.IsInfinity( item.GetX() ) || double.IsNaN( item.GetHigh() ) )
    {
      return false;
    }
    if( !double.IsInfinity( item.GetHigh() ) && !double.IsNaN( item.GetLow() ) )
    {
      return !double.IsInfinity( item.GetLow() );
    }
    return false;
  }

  public override void Write( RenderContext context )
  {
    if( this.items.Count == 0 )
    {
      return;
    }
    this.ValidateAxes();
    Bounds clip = this.CreateSegment();
    // The dash array, color, scale and mode are resolved once per call and shared by every item's
    // three segments.
    double[] dashArray = DashPatterns.GetDashArray( this.Mode() );
    ArgbColor color = this.ResolveOrDefault( this.ResolvedAxis(), -1 );
    foreach( DataPoint3 item in this.items )
    {
      // The scale and mode tests do not depend on the item, yet they are repeated per item. With
      // Scale 0 or Alignment.None, nothing is drawn at all.
      if( this.IsValidPoint( item, this.XAxis(), this.YAxis() ) && this.Scale() > 0.0 && this.Mode() != Alignment.None )
      {
        // Each item draws a high-to-low line at its X position. The open tick then runs from the
        // open price toward -tick, and the close tick toward +tick, so the two ticks point in
        // opposite directions.
        Point2D high = this.ToScreenPoint( item.GetX(), item.GetHigh() );
        Point2D low = this.ToScreenPoint( item.GetX(), item.GetLow() );
        DrawingExtensions.DrawSimplifiedPolyline( context, clip, new Point2D[]
        {
          low,
          high
        }, 0.0, color, this.Scale(), dashArray, this.Options(), true, null, null );
        // The tick vector is built from Offset along the first component and passed through
        // Orientate before being added to or subtracted from screen points.
        Vector2 tick = this.Orientate( new Vector2( this.Offset(), 0.0 ) );
        if( !double.IsNaN( item.GetOpen() ) )
        {
          Point2D open = this.ToScreenPoint( item.GetX(), item.GetOpen() );
          Point2D openEnd = open - tick;
          DrawingExtensions.DrawSimplifiedPolyline( context, clip, new Point2D[]
          {
            open,
            openEnd
          }, 0.0, color, this.Scale(), dashArray, this.Options(), true, null, null );
        }
        if( !double.IsNaN( item.GetClose() ) )
        {
          Point2D close = this.ToScreenPoint( item.GetX(), item.GetClose() );
          Point2D closeEnd = close + tick;
          DrawingExtensions.DrawSimplifiedPolyline( context, clip, new Point2D[]
          {
            close,
            closeEnd
          }, 0.0, color, this.Scale(), dashArray, this.Options(), true, null, null );
        }
      }
    }
  }

  /// <summary>
  /// Draws a miniature bar in the legend box: a full-height vertical line at the center, an open
  /// tick at 70% of the height reaching left by Offset, and a close tick at 30% reaching right.
  /// With Bottom 0 and Top 10, openY is 7 and closeY is 3. The line join is fixed at Miter, and
  /// Options is ignored here.
  /// </summary>
  public override void WriteWith( RenderContext context, Bounds legendBox )
  {
    double centerX;
    double[] dashArray;
    centerX = ( legendBox.Left() + legendBox.Right() ) / 2.0;
    double openY = legendBox.Bottom() + ( legendBox.Top() - legendBox.Bottom() ) * 0.7;
    double closeY = legendBox.Bottom() + ( legendBox.Top() - legendBox.Bottom() ) * 0.3;
    dashArray = DashPatterns.GetDashArray( this.Mode() );
    ArgbColor color = this.ResolveOrDefault( this.ResolvedAxis(), -1 );
    if( this.Scale() > 0.0 )
    {
      if( this.Mode() != Alignment.None )
      {
        context.DrawPoints( new Point2D[]
        {
          new Point2D(centerX, legendBox.Bottom()),
          new Point2D(centerX, legendBox.Top())
        }, color, this.Scale(), dashArray, Alignment3.Miter, true );
        context.DrawPoints( new Point2D[]
        {
          new Point2D(centerX - this.Offset(), openY),
          new Point2D(centerX, openY)
        }, color, this.Scale(), dashArray, Alignment3.Miter, true );
        context.DrawPoints( new Point2D[]
        {
          new Point2D(centerX + this.Offset(), closeY),
          new Point2D(centerX, closeY)
        }, color, this.Scale(), dashArray, Alignment3.Miter, true );
      }
    }
  }

  /// <summary>
  /// Runs only when Axis is white. It replaces Axis with the host default color and records the
  /// same color as the fallback that ResolvedAxis uses.
  /// </summary>
  protected internal override void Reset2()
  {
    if( this.Axis().IsWhite() )
    {
      this.Axis( this.GetHost().GetDefaultColor() );
      this.fallbackAxis = this.GetHost().GetDefaultColor();
    }
  }

  /// <summary>
  /// Rebuilds items from the source on each call. The paths are tried in a fixed order: the
  /// Selector delegate, then a source that already is an IEnumerable of DataPoint3, then column
  /// binding. A null source leaves the existing items untouched.
  /// </summary>
  protected internal override void Finish()
  {
    if( this.GetSourceItems() == null )
    {
      return;
    }
    this.items.Clear();
    if( this.Selector() != null )
    {
      // The enumerator is walked by hand and disposed in finally when it implements IDisposable,
      // matching what foreach would do for a non-generic IEnumerable.
      IEnumerator enumerator = this.GetSourceItems().GetEnumerator();
      try
      {
        while( enumerator.MoveNext() )
        {
          object item = enumerator.Current;
          this.items.Add( this.Selector().Invoke( item ) );
        }
      }
      finally
      {
        IDisposable disposable = enumerator as IDisposable;
        if( disposable != null )
        {
          disposable.Dispose();
        }
      }
      return;
    }
    IEnumerable<DataPoint3> typedItems = ( object )this.GetSourceItems() as IEnumerable<DataPoint3>;
    if( typedItems != null )
    {
      this.items.AddRange( typedItems );
      return;
    }
    // Columns are added in this order, and the factory reads values[0] to values[4] by the same
    // positions. Reordering AddColumn calls changes which column feeds which DataPoint3 argument.
    // Each column's given default is NaN.
    DataBinder<DataPoint3> binder = new DataBinder<DataPoint3>();
    binder.AddColumn<double>( this.LabelColumn(), double.NaN );
    binder.AddColumn<double>( this.ValueColumn(), double.NaN );
    binder.AddColumn<double>( this.CategoryColumn(), double.NaN );
    binder.AddColumn<double>( this.SeriesColumn(), double.NaN );
    binder.AddColumn<double>( this.TitleColumn(), double.NaN );
    binder.Fill( this.items, this.GetSourceItems(), ( IList<object> values ) => new DataPoint3( Convert.ToDouble( values[0] ), Convert.ToDouble( values[1] ), Convert.ToDouble( values[2] ), Convert.ToDouble( values[3] ), Convert.ToDouble( values[4] ) ) );
  }

  protected internal override void Close()
  {
    base.Close();
    // The range is widened by X for both horizontal bounds and by Low and High for the vertical
    // ones. Open and Close do not extend it.
    this.UpdateRangeWithBounds<DataPoint3>( this.items, ( DataPoint3 item ) => item.GetX(), ( DataPoint3 item ) => item.GetX(), ( DataPoint3 item ) => item.GetLow(), ( DataPoint3 item ) => item.GetHigh() );
  }
}

internal sealed class HmacSigner
{
  private readonly Sha1Hasher digest = new Sha1Hasher();
  private readonly int digestSize;
  private readonly int blockSize;
  /// <summary>
  /// Hasher states captured by SetKey. Inner has absorbed the key XOR the inner pad, and outer has
  /// absorbed the key XOR the outer pad. ComputeHash restores from them instead of reprocessing the
  /// key.
  /// </summary>
  private Sha1Hasher innerState;
  private Sha1Hasher outerState;
  private readonly byte[] inputPad;
  /// <summary>
  /// The first blockSize bytes hold the key XOR the outer pad, and the following digestSize bytes
  /// receive the inner digest during ComputeHash.
  /// </summary>
  private readonly byte[] outputBuffer;

  public HmacSigner()
  {
    this.digestSize = this.digest.GetHashSize();
    this.blockSize = this.digest.GetBlockSize();
    this.inputPad = new byte[this.blockSize];
    this.outputBuffer = new byte[this.blockSize + this.digestSize];
  }

  /// <summary>
  /// Keys longer than one block are hashed first and replaced by their digest. Shorter keys are
  /// copied. The rest of the block is then zeroed. For example, with a 64-byte block and a 20-byte
  /// digest, a 100-byte key becomes 20 bytes followed by 44 zeros, and a 10-byte key is followed by
  /// 54 zeros.
  /// </summary>
  public void SetKey( byte[] key )
  {
    this.digest.Reset();
    int keyLength = key.Length;
    if( keyLength > this.blockSize )
    {
      this.digest.Update( key, 0, keyLength );
      this.digest.FinalizeInto( this.inputPad, 0 );
      keyLength = this.digestSize;
    }
    else
    {
      Array.Copy( key, 0, this.inputPad, 0, keyLength );
    }
    Array.Clear( this.inputPad, keyLength, this.blockSize - keyLength );
    // The padded key is copied before either XOR, so both pads are derived from the same key
    // block.
    Array.Copy( this.inputPad, 0, this.outputBuffer, 0, this.blockSize );
    XorWith( this.inputPad, this.blockSize, 54 );
    XorWith( this.outputBuffer, this.blockSize, 92 );
    this.outerState = this.digest.Clone();
    this.outerState.Update( this.outputBuffer, 0, this.blockSize );
    this.digest.Update( this.inputPad, 0, this.inputPad.Length );
    // Leaves digest primed with the inner-padded key, ready for Update calls on the message.
    this.innerState = this.digest.Clone();
  }

  public int HashSize()
  {
    return this.digestSize;
  }

  public void Update( byte[] input, int offset, int length )
  {
    this.digest.Update( input, offset, length );
  }

  /// <summary>
  /// Finishes the inner hash into the buffer tail, hashes it under the outer state into output, and
  /// returns the written length. It then clears the tail and restores the inner state, so the next
  /// message can be fed with Update without calling SetKey again.
  /// </summary>
  public int ComputeHash( byte[] output, int offset )
  {
    this.digest.FinalizeInto( this.outputBuffer, this.blockSize );
    this.digest.CopyFrom( this.outerState );
    this.digest.Update( this.outputBuffer, this.blockSize, this.digest.GetHashSize() );
    int length = this.digest.FinalizeInto( output, offset );
    Array.Clear( this.outputBuffer, this.blockSize, this.digestSize );
    this.digest.CopyFrom( this.innerState );
    return length;
  }

  private static void XorWith( byte[] buffer, int length, byte value )
  {
    for( int index = 0; index < length; index++ )
    {
      buffer[index] ^= value;
    }
  }
}

internal sealed class ParameterBuilder
{
  private readonly ParameterBinding2 binding;

  /// <summary>
  /// A null map throws at once. The parameter itself is passed through unchecked.
  /// </summary>
  public ParameterBuilder( ParameterInfo parameter, ClassMapBase map )
  {
    if( map == null )
    {
      throw new ArgumentNullException( StringTable.Lookup( 1354040717 ) );
    }
    this.binding = new ParameterBinding2( parameter, map );
  }

  public ParameterBinding2 Builder()
  {
    return this.binding;
  }

  /// <summary>
  /// A null or empty name is replaced by the parameter's own name plus a fixed suffix taken from
  /// the string table.
  /// </summary>
  public ParameterBuilder WithName( string name )
  {
    if( string.IsNullOrEmpty( name ) )
    {
      name = this.binding.Parameter().Name + StringTable.Lookup( 1354043603 );
    }
    this.binding.Name( name );
    return this;
  }

  internal int Position()
  {
    return this.binding.Owner().GetPosition();
  }
}

public class OverlayForm : Form
{
  private Color? highlightColor;

  /// <summary>
  /// The form has no border, stays out of the taskbar, cannot be selected or enabled, and stays on
  /// top, so it can cover other windows as a passive overlay.
  /// </summary>
  public OverlayForm()
  {
    this.FormBorderStyle = FormBorderStyle.None;
    this.ShowInTaskbar = false;
    this.SetStyle( ControlStyles.Selectable, false );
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
      createParams.ExStyle = createParams.ExStyle | 134217856;
      return createParams;
    }
  }

  /// <summary>
  /// One window message is answered with -1 without reaching the base handler. Every other message
  /// goes through normally.
  /// </summary>
  protected override void WndProc( ref Message message )
  {
    if( message.Msg == 132 )
    {
      message.Result = ( IntPtr )( -1 );
      return;
    }
    base.WndProc( ref message );
  }

  /// <summary>
  /// Fills the client area inset by 5 on every side, and only when both dimensions exceed 10. A 100
  /// by 50 client gets a 90 by 40 fill at (5, 5).
  /// </summary>
  protected override void OnPaint( PaintEventArgs e )
  {
    base.OnPaint( e );
    Color? color = this.HighlightColor();
    if( color != null )
    {
      Rectangle bounds = base.ClientRectangle;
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

  /// <summary>
  /// The base Show does not activate the form, so the form is activated explicitly only when the
  /// caller asks for it.
  /// </summary>
  public virtual void ShowOverlay( bool activate )
  {
    base.Show();
    if( activate )
    {
      this.Activate();
    }
  }

  /// <summary>
  /// Repaints after a resize so the inset fill follows the new size. With no highlight color there
  /// is nothing to redraw.
  /// </summary>
  private void HandleSizeChanged( object sender, EventArgs e )
  {
    if( this.HighlightColor() != null )
    {
      this.Invalidate();
    }
  }
}

/// <summary>
/// Each overload forwards its arguments unchanged to the matching TabStripPainter constructor, so
/// every pane the docking panel creates through this factory is a TabStripPainter.
/// </summary>
internal sealed class DockContentFactory : DockPanelExtender.IDockPaneFactory
{
  public DockPane CreateDockPane( IDockContent document, DockState state, bool show )
  {
    return new TabStripPainter( document, state, show );
  }

  public DockPane CreateDockPane( IDockContent document, ContentPane pane, bool show )
  {
    return new TabStripPainter( document, pane, show );
  }

  public DockPane CreateDockPane( IDockContent document, DockPane previous, DockAlignment alignment, double proportion, bool show )
  {
    return new TabStripPainter( document, previous, alignment, proportion, show );
  }

  public DockPane CreateDockPane( IDockContent document, Rectangle floatWindowBounds, bool show )
  {
    return new TabStripPainter( document, floatWindowBounds, show );
  }
}

internal sealed partial class ChartBorder : BoundValue
{
  /// <summary>
  /// Two shared instances that differ only in the flag passed to the constructor: false for Plain
  /// and true for Shadowed.
  /// </summary>
  public static readonly ChartBorder Plain = new ChartBorder( false );

  public static readonly ChartBorder Shadowed = new ChartBorder( true );
}
