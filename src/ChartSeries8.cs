/*
 * Draws a series of bars where each point has an x position (Start) and two magnitudes (Spread and
 * Weight), laid out in one of three ways chosen by the mode. AddPoint keeps points in
 * non-decreasing Start order, and Write, FindCandidate and Finish depend on that order. Close
 * scans the points for the x extent, the lowest -Weight, the highest Spread and a mean value, and
 * ReadData turns those stored values into axis ranges, so it needs Close to have run first. Finish
 * stores the smallest x gap, which Write uses for the default bar width and FindCandidate for its
 * hit margin. Write also caches the index of the first visible point, and later searches start
 * from it.
 */
using System;
using System.Collections.Generic;

internal sealed class ChartSeries8 : ChartSeries
{
  /// <summary>
  /// Null until SetPoints, GetPoints or AddPoint supplies a list.
  /// </summary>
  private List<Range2> points;
  /// <summary>
  /// Smallest gap between neighbouring Starts, set by Finish. It is 1 when there are fewer than two
  /// points.
  /// </summary>
  private double minSpacing;
  /// <summary>
  /// Index found for the visible minimum x in the last Write, used as the starting point of later
  /// searches. Finish resets it to 0.
  /// </summary>
  private int lastIndex;
  private LabelPosition3 mode;
  private double thickness;
  private double fillRatio;
  private ArgbColor primaryBrush;
  private ArgbColor secondaryBrush;
  private ArgbColor neutralBrush;
  private double markerSize;
  private Alignment alignment;
  private bool fillPositive;
  private bool fillNegative;
  /// <summary>
  /// When positive, Write uses this as the full bar width in x units instead of the spacing-based
  /// width.
  /// </summary>
  private double baseValue;
  /// <summary>
  /// The three values below are set by Close. minValue is the lowest -Weight and never rises above
  /// 0, maxValue is the highest Spread, and midValue is the mean used by ReadData.
  /// </summary>
  private double minValue;
  private double maxValue;
  private double midValue;

  public ChartSeries8()
  {
    SetPrimaryBrush(NamedColors.DarkGreen);
    SetSecondaryBrush(NamedColors.Red);
    SetBaseValue(0d);
    SetThickness(1d);
    SetFillNegative(false);
    SetFillPositive(true);
    SetFillRatio(0.8);
    SetMode(LabelPosition3.Combined);
    SetNeutralBrush(NamedColors.Gray);
    SetAlignment(Alignment.Dash);
    SetMarkerSize(1d);
    SetTitle(
      StringTable.Lookup(1353978286));
  }

  /// <summary>
  /// Returns the stored list, creating and keeping an empty one when none is set, so callers can
  /// add to the result directly.
  /// </summary>
  public List<Range2> GetPoints()
  {
    var newPoints = new List<Range2>();
    List<Range2> result = this.points ?? (this.points = newPoints);
    return result;
  }

  public void SetPoints(List<Range2> value)
  {
    points = value;
  }

  public LabelPosition3 GetMode()
  {
    return this.mode;
  }

  public void SetMode(LabelPosition3 value)
  {
    mode = value;
  }

  public double GetThickness()
  {
    return this.thickness;
  }

  public void SetThickness(double value)
  {
    thickness = value;
  }

  public double GetFillRatio()
  {
    return this.fillRatio;
  }

  public void SetFillRatio(double value)
  {
    fillRatio = value;
  }

  public ArgbColor GetPrimaryBrush()
  {
    return this.primaryBrush;
  }

  public void SetPrimaryBrush(ArgbColor value)
  {
    primaryBrush = value;
  }

  public ArgbColor GetSecondaryBrush()
  {
    return this.secondaryBrush;
  }

  public void SetSecondaryBrush(ArgbColor value)
  {
    secondaryBrush = value;
  }

  public ArgbColor GetNeutralBrush()
  {
    return this.neutralBrush;
  }

  public void SetNeutralBrush(ArgbColor value)
  {
    neutralBrush = value;
  }

  public double GetMarkerSize()
  {
    return this.markerSize;
  }

  public void SetMarkerSize(double value)
  {
    markerSize = value;
  }

  public Alignment GetAlignment()
  {
    return this.alignment;
  }

  public void SetAlignment(Alignment value)
  {
    alignment = value;
  }

  public bool GetFillPositive()
  {
    return this.fillPositive;
  }

  public void SetFillPositive(bool value)
  {
    fillPositive = value;
  }

  public bool GetFillNegative()
  {
    return this.fillNegative;
  }

  public void SetFillNegative(bool value)
  {
    fillNegative = value;
  }

  public double GetBaseValue()
  {
    return this.baseValue;
  }

  public void SetBaseValue(double value)
  {
    baseValue = value;
  }

  public double GetMinValue()
  {
    return this.minValue;
  }

  protected void SetMinValue(double value)
  {
    minValue = value;
  }

  public double GetMaxValue()
  {
    return this.maxValue;
  }

  protected void SetMaxValue(double value)
  {
    maxValue = value;
  }

  public double GetMidValue()
  {
    return this.midValue;
  }

  protected void SetMidValue(double value)
  {
    midValue = value;
  }

  /// <summary>
  /// An equal Start is accepted, but a Start smaller than the last one throws. This keeps the list
  /// sorted for the searches and for the early exit in Write.
  /// </summary>
  public void AddPoint(Range2 value)
  {
    if (this.points == null)
    {
      this.points = new List<Range2>();
    }

    if (this.points.Count > 0 &&
        this.points[this.points.Count - 1].Start > value.Start)
    {
      throw new ArgumentException(
        StringTable.Lookup(1353978929));
    }

    this.points.Add(value);
  }

  /// <summary>
  /// A negative startIndex means the search starts from the index cached by the last Write.
  /// </summary>
  public int FindPointIndex(double x, int startIndex)
  {
    if (startIndex < 0)
    {
      startIndex = this.lastIndex;
    }

    return Range2.FindIndex(this.points, x, startIndex);
  }

  public override void Write(RenderContext rc)
  {
    // With no points nothing is drawn and the cached index stays as it was.
    if (this.points == null || this.points.Count == 0)
    {
      return;
    }

    List<Range2> items = this.points;
    int count = this.points.Count;
    base.ValidateAxes();
    Bounds clip = this.CreateSegment();
    // Half of the bar width. For example, with base value 0 and minSpacing 2, this gives 2 * 0.8 *
    // 0.5 = 0.8 on each side of Start.
    double halfWidth = (this.GetBaseValue() > 0
      ? this.GetBaseValue()
      : this.minSpacing * 0.8) *
      0.5;
    ArgbColor positiveColor = this.ResolveChain(this.GetPrimaryBrush(), -1);
    ArgbColor negativeColor = this.ResolveChain(this.GetSecondaryBrush(), -1);
    // When the fill flag is set, the bar interior is transparent white. Otherwise it takes the
    // resolved brush colour. Strokes use the brush with its brightness scaled by the fill ratio.
    ArgbColor positiveFill = this.GetFillPositive()
      ? NamedColors.TransparentWhite
      : positiveColor;
    ArgbColor negativeFill = this.GetFillNegative()
      ? NamedColors.TransparentWhite
      : negativeColor;
    ArgbColor positiveStroke = this.ResolveOrDefault(ColorExtensions.ScaleBrightness(this.GetPrimaryBrush(),
      this.GetFillRatio()), -1);
    ArgbColor negativeStroke = this.ResolveOrDefault(ColorExtensions.ScaleBrightness(this.GetSecondaryBrush(),
      this.GetFillRatio()), -1);
    double xmin = this.XAxis().GetActualMinimum();
    double xmax = this.XAxis().GetActualMaximum();
    // The search starts from the previous index, and the result is kept for the next Write and for
    // FindCandidate.
    this.lastIndex = Range2.FindIndex(items, xmin, this.lastIndex);
    // Stops at the first Start beyond the visible maximum, which is valid only because the points
    // are sorted.
    for (int i = this.lastIndex; i < count; i++)
    {
      Range2 item = items[i];
      if (item.Start > xmax)
      {
        break;
      }

      if (item.IsValid())
      {
        // Every bar's left corner sits at y 0.
        Point2D lowerLeft = this.ToScreenPoint(item.Start - halfWidth, 0d);
        switch (this.GetMode())
        {
          case LabelPosition3.None:
            break;
          // A single bar rises from 0 to |Spread - Weight|. It takes the positive colours when
          // Spread is larger, and a tie takes the negative ones. For example, Spread 5 and Weight
          // 2 give a positive bar of height 3.
          case LabelPosition3.Combined:
          {
            Point2D upperRight = this.ToScreenPoint(item.Start + halfWidth,
              Math.Abs(item.Spread - item.Weight));
            ArgbColor fill = item.Spread > item.Weight
              ? positiveFill
              : negativeFill;
            ArgbColor stroke = item.Spread > item.Weight
              ? positiveStroke
              : negativeStroke;
            DrawingExtensions.DrawIntersectedRect(rc, clip,
              new Bounds(lowerLeft, upperRight), fill, stroke,
              this.GetThickness());
          }
            break;
          // Spread rises above 0 and Weight hangs below 0 as -Weight, both drawn with the resolved
          // colours regardless of the fill flags.
          case LabelPosition3.PositiveNegative:
          {
            Point2D positiveCorner = this.ToScreenPoint(item.Start + halfWidth,
              item.Spread);
            Point2D negativeCorner = this.ToScreenPoint(item.Start + halfWidth,
              -item.Weight);
            DrawingExtensions.DrawIntersectedRect(rc, clip,
              new Bounds(lowerLeft, positiveCorner), positiveColor, positiveStroke,
              this.GetThickness());
            DrawingExtensions.DrawIntersectedRect(rc, clip,
              new Bounds(lowerLeft, negativeCorner), negativeColor, negativeStroke,
              this.GetThickness());
          }
            break;
          // The smaller of Spread and Weight sits at the bottom, with the other stacked on top up
          // to Spread + Weight. The Spread segment always gets the positive colours and the Weight
          // segment the negative ones. For example, Spread 4 and Weight 1 give a negative segment
          // from 0 to 1 and a positive one from 1 to 5.
          case LabelPosition3.Stacked:
          {
            Point2D spreadCorner = this.ToScreenPoint(item.Start + halfWidth,
              item.Spread);
            Point2D weightCorner = this.ToScreenPoint(item.Start + halfWidth,
              item.Weight);
            Point2D topCorner = this.ToScreenPoint(item.Start - halfWidth,
              item.Spread + item.Weight);
            Bounds upperRect;
            Bounds lowerRect;
            if (item.Spread > item.Weight)
            {
              upperRect = new Bounds(lowerLeft, weightCorner);
              lowerRect = new Bounds(weightCorner, topCorner);
            }
            else
            {
              lowerRect = new Bounds(lowerLeft, spreadCorner);
              upperRect = new Bounds(spreadCorner, topCorner);
            }

            DrawingExtensions.DrawIntersectedRect(rc, clip,
              lowerRect, positiveColor, positiveStroke,
              this.GetThickness());
            DrawingExtensions.DrawIntersectedRect(rc, clip,
              upperRect, negativeColor, negativeStroke,
              this.GetThickness());
          }
            break;
          default:
            // Any mode other than the four handled above throws.
            throw new ArgumentOutOfRangeException();
        }
      }
    }

    // Draws a baseline at y 0 with the neutral brush and a dash pattern taken from the alignment.
    // It is skipped when the marker size is not positive or the alignment is None.
    if (this.GetMarkerSize() > 0 && this.GetAlignment() != Alignment.None)
    {
      // The clip corners are mapped back to data x so the line spans exactly the clipped width.
      DoublePoint left = this.InverseTransform(clip.TopLeft());
      DoublePoint right = this.InverseTransform(clip.BottomRight());
      Point2D baseStart = this.ToScreenPoint(left.GetX(), 0d);
      Point2D baseEnd = this.ToScreenPoint(right.GetX(), 0d);
      DrawingExtensions.DrawSimplifiedPolyline(rc, clip,
        new[] {baseStart, baseEnd}, 0d,
        this.GetNeutralBrush(), this.GetMarkerSize(),
        DashPatterns.GetDashArray(this.GetAlignment()),
        Alignment3.Miter, true, null, null);
    }
  }

  /// <summary>
  /// Draws the legend as a vertical line through the centre with a bar 75% of the box width. The
  /// bar runs from 30% to 70% of the height, so a box from 0 to 10 gives a bar from 3 to 7.
  /// </summary>
  public override void WriteWith(RenderContext rc, Bounds legendBox)
  {
    double xmid = (legendBox.Left() +
                   legendBox.Right()) / 2;
    double yhigh =
      legendBox.Bottom() +
      (legendBox.Top() -
       legendBox.Bottom()) * 0.7;
    double ylow = legendBox.Bottom() +
                  (legendBox.Top() -
                   legendBox.Bottom()) *
                  0.3;
    double[] dashArray = DashPatterns.GetDashArray(Alignment.Solid);
    ArgbColor fill = this.ResolveChain(this.primaryBrush, -1);
    ArgbColor stroke = this.ResolveOrDefault(ColorExtensions.ScaleBrightness(this.primaryBrush,
      this.GetFillRatio()), -1);
    double barWidth = legendBox.Width() * 0.75;
    // With a thickness of zero or less, the legend draws nothing.
    if (this.GetThickness() > 0)
    {
      rc.DrawPoints(
        new[]
        {
          new Point2D(xmid, legendBox.Bottom()),
          new Point2D(xmid, legendBox.Top())
        }, stroke, this.GetThickness(),
        dashArray, Alignment3.Miter, true);
      DrawingExtensions.DrawRectangleOutline(rc, new Bounds(xmid - barWidth * 0.5, ylow,
          barWidth, yhigh - ylow),
        fill, stroke, this.GetThickness());
    }
  }

  public override HitResult FindCandidate(Point2D point, bool interpolate)
  {
    // Returns null when an axis is missing, when interpolation is requested or when there are no
    // points.
    if ((this.XAxis() == null || this.YAxis() == null) | interpolate ||
        this.points.Count == 0)
    {
      return null;
    }

    int count = this.points.Count;
    DoublePoint anchor = this.InverseTransform(point);
    double x = anchor.GetX();
    // A point more than minSpacing beyond the last Start or before the first is treated as a miss.
    if (x > this.points[count - 1].Start +
        this.minSpacing)
    {
      return null;
    }

    if (x < this.points[0].Start -
        this.minSpacing)
    {
      return null;
    }

    int index = Range2.FindIndex(this.points, x,
      this.lastIndex);
    // Compares this point with its right neighbour by horizontal distance to Start. A tie keeps the
    // left one.
    int nextIndex = index + 1 < this.points.Count ? index + 1 : index;
    Func<Range2, double> distance = candidate => Math.Abs(candidate.Start - x);
    int nearestIndex = distance(this.points[index]) <= distance(this.points[nextIndex])
      ? index
      : nextIndex;
    Range2 nearest = this.points[nearestIndex];
    // The hit reports the point's Mid as its y value, while the text shows Spread and Weight.
    var dataPoint = new DoublePoint(nearest.Start,
      nearest.Mid);
    var result = new HitResult();
    result.SetSeries(this);
    result.SetDataPoint(dataPoint);
    result.SetPosition(this.ToScreenPoint(dataPoint));
    result.SetItem(nearest);
    result.SetIndex(nearestIndex);
    // The title serves as the format template, with the formatted x, Spread and Weight as its
    // arguments.
    result.SetText(
      FormatHelpers.FormatTemplate(this.GetCulture(), this.GetTitle(), nearest,
        new object[]
        {
          this.XAxis().FormatValue(nearest.Start),
          this.YAxis().FormatValue(nearest.Spread),
          this.YAxis().FormatValue(nearest.Weight)
        }));
    return result;
  }

  /// <summary>
  /// Resets the cached index and recomputes the smallest gap between neighbouring Starts. For
  /// example, Starts 0, 2 and 3 give 1. A negative gap throws, and fewer than two points leave the
  /// gap at 1 instead of Double.MaxValue.
  /// </summary>
  protected internal override void Finish()
  {
    base.Finish();
    this.lastIndex = 0;
    List<Range2> items = this.points;
    int count = items.Count;
    this.minSpacing = Double.MaxValue;
    for (int i = 1; i < count; i++)
    {
      this.minSpacing = Math.Min(this.minSpacing,
        items[i].Start - items[i - 1].Start);
      if (this.minSpacing < 0)
      {
        throw new ArgumentException(
          StringTable.Lookup(1353979250));
      }
    }

    if (count <= 1)
    {
      this.minSpacing = 1;
    }
  }

  /// <summary>
  /// Includes the stored x extent in the x axis, then derives a y range from the values Close
  /// stored. For example, min -2, max 6 and mid 2 give quarter 2. PositiveNegative then yields -3
  /// to 3, Stacked 0 to 4, and any other mode 0 to 3.
  /// </summary>
  protected internal override void ReadData()
  {
    this.XAxis()
      .Include(
        this.MaxX());
    this.XAxis()
      .Include(
        this.MinX());
    double ymin = this.GetMinValue();
    double ymax = this.GetMaxValue();
    double ymid = this.GetMidValue();
    double quarter = (ymax - ymin) / 4;
    switch (this.GetMode())
    {
      case LabelPosition3.PositiveNegative:
        ymin = -(ymid + quarter / 2);
        ymax = ymid + quarter / 2;
        break;
      case LabelPosition3.Stacked:
        ymax = ymid + quarter;
        ymin = 0;
        break;
      default:
        ymax = ymid + quarter / 2;
        ymin = 0;
        break;
    }

    // Clamps the derived range to the y axis filter limits before including it.
    ymin = Math.Max(this.YAxis().GetFilterMinValue(), ymin);
    ymax = Math.Min(this.YAxis().GetFilterMaxValue(), ymax);
    this.YAxis().Include(ymin);
    this.YAxis().Include(ymax);
  }

  /// <summary>
  /// Scans the valid points for the x extent, the y extent and the mean of Spread and Weight. For
  /// example, a single point with Spread 3 and Weight 1 gives mid 4 / 2 = 2.
  /// </summary>
  protected internal override void Close()
  {
    base.Close();
    double xmin = double.MaxValue;
    double xmax = double.MinValue;
    // Starting at 0 keeps 0 inside the y range even when every -Weight is positive.
    double ymin = 0;
    double ymax = double.MinValue;
    // Each positive Spread and each positive Weight counts once, so one point adds 0, 1 or 2.
    double nonZeroCount = 0;
    double total = 0;
    foreach (Range2 item in this.GetPoints())
    {
      if (item.IsValid())
      {
        if (item.Weight > 0)
        {
          nonZeroCount++;
        }

        if (item.Spread > 0)
        {
          nonZeroCount++;
        }

        total += item.Spread;
        total += item.Weight;
        xmin = Math.Min(xmin, item.Start);
        xmax = Math.Max(xmax, item.Start);
        ymin = Math.Min(ymin, -item.Weight);
        ymax = Math.Max(ymax, item.Spread);
      }
    }

    // The smallest Start, raised to the x axis filter minimum, goes to MaxX, and the largest,
    // lowered to the filter maximum, goes to MinX. ReadData includes both values in the x axis.
    this.MaxX(Math.Max(this.XAxis().GetFilterMinValue(), xmin));
    this.MinX(Math.Min(this.XAxis().GetFilterMaxValue(), xmax));
    this.SetMinValue(ymin);
    this.SetMaxValue(ymax);
    // With no positive Spread or Weight, this divides by zero, and double division gives NaN or an
    // infinity.
    this.SetMidValue(total / nonZeroCount);
  }
}
