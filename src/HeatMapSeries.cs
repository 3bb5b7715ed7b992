/*
 * Draws a two-dimensional grid of values as colored cells, mapping each value through a color axis
 * (the palette) either into one cached PNG image or into one filled rectangle per cell, with
 * optional value labels. Reset2 must resolve the palette before Write runs, since Write throws
 * when it is missing; Close sets the padded axis limits and the value range, and ReadData then
 * widens the color axis to that range. The cached image is rebuilt only when the data array
 * reference, the palette property count or an explicit InvalidateCache call says it is stale.
 * FindCandidate maps a screen point back to fractional grid indices and reads a snapped or
 * bilinearly interpolated value for the tracker text.
 */
using System;

internal sealed class HeatMapSeries : ChartSeries
{
	/// <summary>
	/// Cache keys compared in Write. The values key is the array's reference-based hash and the
	/// palette key is its property count, so only a new array or a changed property count triggers
	/// a rebuild.
	/// </summary>
	private int cachedValuesHash;
	private int cachedPaletteHash;
	private ImageFile cachedImage;
	/// <summary>
	/// Holds X0. xMax, yMin and yMax hold X1, Y0 and Y1 in the same way.
	/// </summary>
	private double xMin;
	private double xMax;
	private double yMin;
	private double yMax;
	private double[,] values;
	/// <summary>
	/// Backs GetInterpolate. It controls image smoothing in bitmap mode and whether FindCandidate
	/// may interpolate.
	/// </summary>
	private bool filled;
	private double minValue;
	private double maxValue;
	private IRenderable palette;
	private string paletteName;
	private ScaleType scaleType;
	private RenderMethod fillMode;
	private string labelFormat;
	/// <summary>
	/// Backs the label font size factor that DrawLabels multiplies by the screen height of one row.
	/// </summary>
	private double labelSpacing;

	public HeatMapSeries()
		: base()
	{
		this.SetTitle(StringTable.Lookup(1353978576));
		this.SetInterpolate(true);
		this.SetLabelFormat(StringTable.Lookup(1353978494));
		// A size of zero switches labels off, because Write only calls DrawLabels for a positive
		// size.
		this.SetLabelFontSize(0.0);
	}

	/// <summary>The x axis value of the first column of the values.</summary>
	public double GetX0() { var re = this; return re.xMin; }

	public void SetX0(double value)
	{
		xMin = value;
	}

	/// <summary>The x axis value of the last column of the values.</summary>
	public double GetX1() { var re = this; return re.xMax; }

	public void SetX1(double value)
	{
		xMax = value;
	}

	/// <summary>The y axis value of the first row of the values.</summary>
	public double GetY0() { var re = this; return re.yMin; }

	public void SetY0(double value)
	{
		yMin = value;
	}

	/// <summary>The y axis value of the last row of the values.</summary>
	public double GetY1() { var re = this; return re.yMax; }

	public void SetY1(double value)
	{
		yMax = value;
	}

	public double[,] GetData() { var re = this; return re.values; }

	public void SetData(double[,] value)
	{
		values = value;
	}

	public bool GetInterpolate() { var re = this; return re.filled; }

	public void SetInterpolate(bool value)
	{
		filled = value;
	}

	public double MinValue() { var re = this; return re.minValue; }

	private void MinValue(double value)
	{
		minValue = value;
	}

	public double MaxValue() { var re = this; return re.maxValue; }

	private void MaxValue(double value)
	{
		maxValue = value;
	}

	public IRenderable Palette() { var re = this; return re.palette; }

	protected void Palette(IRenderable value)
	{
		palette = value;
	}

	public string GetColorAxisKey() { var re = this; return re.paletteName; }

	public void SetColorAxisKey(string value)
	{
		paletteName = value;
	}

	public ScaleType ScaleType() { var re = this; return re.scaleType; }

	public void ScaleType(ScaleType value) { scaleType = value; }

	public RenderMethod GetRenderMethod() { var re = this; return re.fillMode; }

	public void SetRenderMethod(RenderMethod value) { fillMode = value; }

	/// <returns>The format string used for the cell labels.</returns>
	public string GetLabelFormat() { var re = this; return re.labelFormat; }

	public void SetLabelFormat(string value)
	{
		labelFormat = value;
	}

	/// <summary>Relative size of the cell labels; no labels are drawn if not positive.</summary>
	public double GetLabelFontSize() { var re = this; return re.labelSpacing; }

	public void SetLabelFontSize(double value)
	{
		labelSpacing = value;
	}

	/// <summary>
	/// Needed after changing Data in place, because the reference-based hash in Write cannot
	/// detect that.
	/// </summary>
	public void InvalidateCache()
	{
		cachedImage = null;
	}

	public override void Write(RenderContext rc)
	{
		// With no data nothing is drawn, and the image is dropped so that later data gets a fresh
		// one.
		if (GetData() == null) {
			cachedImage = null;
			return;
		}
		if (Palette() == null) {
			throw new InvalidOperationException(StringTable.Lookup(1353978481));
		}
		int i,
			j;
		double left = GetX0();
		double right = GetX1();
		double bottom = GetY0();
		double top = GetY1();
		int xSize = GetData().GetLength(0);
		int ySize = GetData().GetLength(1);
		// Distance between neighbouring sample positions. For example, X0 = 0, X1 = 10 and 6
		// columns give a gap of 2, and Center mode then widens the drawn range to -1..11.
		double xGap = (GetX1() - GetX0()) / (xSize - 1);
		double yGap = (GetY1() - GetY0()) / (ySize - 1);
		if (ScaleType() == global::ScaleType.Center) {
			if (XAxis().IsLogarithmic()) {
				// On a log axis the half-cell padding is a factor. With X0 = 1, X1 = 100 and 3
				// columns, logGapX = ln 10, so left becomes about 0.316 and right about 316.
				double logGapX = Math.Log(GetX1() / GetX0()) / (xSize - 1);
				left *= Math.Exp(logGapX / -2.0);
				right *= Math.Exp(logGapX / 2.0);
			} else {
				left -= xGap / 2.0;
				right += xGap / 2.0;
			}
			if (YAxis().IsLogarithmic()) {
				double logGapY = Math.Log(GetY1() / GetY0()) / (ySize - 1);
				bottom *= Math.Exp(logGapY / -2.0);
				top *= Math.Exp(logGapY / 2.0);
			} else {
				bottom -= yGap / 2.0;
				top += yGap / 2.0;
			}
		}
		Point2D lowCorner = ToScreenPoint(left, bottom);
		Point2D highCorner = ToScreenPoint(right, top);
		Bounds rect = new Bounds(lowCorner, highCorner);
		bool useImage = GetRenderMethod() == RenderMethod.Bitmap;
		int valuesHash = GetData().GetHashCode();
		int paletteHash = Palette().GetPropertyCount();
		// Rebuild in bitmap mode when no image is cached, and in either mode when the values or
		// palette hash changes; in rectangle mode such a change drops the cached image, so switching
		// back to bitmap mode rebuilds it from the current values.
		if (useImage && cachedImage == null || (valuesHash != cachedValuesHash || paletteHash != cachedPaletteHash)) {
			if (useImage) {
				UpdateImage();
			} else {
				cachedImage = null;
			}
			cachedValuesHash = valuesHash;
			cachedPaletteHash = paletteHash;
		}
		Bounds clip = CreateSegment();
		if (useImage) {
			if (cachedImage != null) {
				DrawingExtensions.DrawClippedTiles(rc, clip, cachedImage, rect.Left(), rect.Bottom(), rect.Width(), rect.Height(), 1.0, GetInterpolate());
			}
		} else {
			// Rectangle mode splits the screen rectangle into equal cells in screen space. For
			// example, 6 columns over 300 pixels gives 50-pixel cells whatever the axis type.
			lowCorner = NormalizeOrientation(lowCorner);
			highCorner = NormalizeOrientation(highCorner);
			double cellWidth = (highCorner.X() - lowCorner.X()) / xSize;
			double cellHeight = (highCorner.Y() - lowCorner.Y()) / ySize;
			for (i = 0 ; i < xSize ; i++) {
				for (j = 0 ; j < ySize ; j++) {
					ArgbColor color = ColorMapper.Map(Palette(), GetData()[i, j]);
					Point2D cellLow = NormalizeOrientation(new Point2D(lowCorner.X() + i * cellWidth, lowCorner.Y() + j * cellHeight));
					Point2D cellHigh = NormalizeOrientation(new Point2D(lowCorner.X() + (i + 1) * cellWidth, lowCorner.Y() + (j + 1) * cellHeight));
					Bounds cell = new Bounds(cellLow, cellHigh);
					DrawingExtensions.DrawClippedRect(rc, clip, cell, color, NamedColors.Transparent, 0.0);
				}
			}
		}
		// Labels are drawn over either render mode, after the cells, so they stay on top.
		if (GetLabelFontSize() > 0.0) {
			DrawLabels(rc, rect);
		}
	}

	public override HitResult FindCandidate(Point2D point, bool interpolate)
	{
		// A series without interpolation never reports interpolated values, whatever the caller
		// asks.
		if (!GetInterpolate()) {
			interpolate = false;
		}
		HitResult result;
		double i,
			j;
		DoublePoint dataPoint = InverseTransform(point);
		// Points outside the padded grid area give no hit.
		if (!ContainsPoint(dataPoint)) {
			return null;
		}
		double x,
			y;
		if (XAxis().IsLogarithmic()) {
			double logGapX = Math.Log(GetX1() / GetX0()) / (GetData().GetLength(0) - 1);
			// Fractional column index of the point. For example, X0 = 0, X1 = 10, 6 columns and x
			// = 3.4 give i = 1.7.
			i = Math.Log(dataPoint.GetX() / GetX0()) / logGapX;
		} else {
			double xGap = (GetX1() - GetX0()) / (GetData().GetLength(0) - 1);
			i = (dataPoint.GetX() - GetX0()) / xGap;
		}
		if (YAxis().IsLogarithmic()) {
			double logGapY = Math.Log(GetY1() / GetY0()) / (GetData().GetLength(1) - 1);
			j = Math.Log(dataPoint.GetY() / GetY0()) / logGapY;
		} else {
			double yGap = (GetY1() - GetY0()) / (GetData().GetLength(1) - 1);
			j = (dataPoint.GetY() - GetY0()) / yGap;
		}
		if (!interpolate) {
			// Snapping rounds to the nearest sample, so 1.7 becomes 2, with x = 4 in the example.
			// The reported data point and screen position move to that sample, so the tracker sits
			// on it.
			i = Math.Round(i);
			j = Math.Round(j);
			if (XAxis().IsLogarithmic()) {
				double logGapX = Math.Log(GetX1() / GetX0()) / (GetData().GetLength(0) - 1);
				x = GetX0() * Math.Exp(i * logGapX);
			} else {
				double xGap = (GetX1() - GetX0()) / (GetData().GetLength(0) - 1);
				x = i * xGap + GetX0();
			}
			if (YAxis().IsLogarithmic()) {
				double logGapY = Math.Log(GetY1() / GetY0()) / (GetData().GetLength(1) - 1);
				y = GetY0() * Math.Exp(j * logGapY);
			} else {
				double yGap = (GetY1() - GetY0()) / (GetData().GetLength(1) - 1);
				y = j * yGap + GetY0();
			}
			dataPoint = new DoublePoint(x, y);
			point = ToScreenPoint(dataPoint);
		}
		// Integer indices return the stored cell value directly; fractional ones are interpolated.
		double value = Interpolate(GetData(), i, j);
		Element3 colorAxis = Palette() as Element3;
		string colorAxisTitle = colorAxis != null ? colorAxis.Title() : null;
		if (colorAxisTitle == null) {
			colorAxisTitle = StringTable.Lookup(1354050432);
		}
		result = new HitResult();
		result.SetSeries(this);
		result.SetDataPoint(dataPoint);
		result.SetPosition(point);
		result.SetItem(null);
		result.SetIndex(-1.0);
		// Template arguments, in order: series label, x axis title, formatted x, y axis title,
		// formatted y, color axis title and value.
		result.SetText(FormatHelpers.FormatTemplate(GetCulture(), GetTitle(), null, new object[] {
			GetLabel(),
			XAxis().Title() ?? StringTable.Lookup(1354098691),
			XAxis().FormatValue(dataPoint.GetX()),
			YAxis().Title() ?? StringTable.Lookup(1354099195),
			YAxis().FormatValue(dataPoint.GetY()),
			colorAxisTitle,
			value
		}));
		return result;
	}

	protected internal override void Reset2()
	{
		base.Reset2();
		HeatMapSeries recipient = this;
		// With a key set, the axis comes from the host by that key. If it is not an IRenderable,
		// the palette becomes null and Write will throw.
		IRenderable palette = recipient.GetColorAxisKey() != null ? recipient.GetHost().GetAxis(recipient.GetColorAxisKey()) as IRenderable : recipient.GetHost().GetDefaultColorAxis();
		recipient.Palette(palette);
	}

	/// <summary>Sets the axis limit caches from the x and y ranges, widened by half a cell on each side when the values mark cell centers.</summary>
	protected internal void PadBounds()
	{
		int xLength = GetData().GetLength(0),
			yLength = GetData().GetLength(1);
		// MaxX receives the smaller x limit and MinX the larger one. ContainsPoint relies on
		// exactly this order.
		MaxX(Math.Min(GetX0(), GetX1()));
		MinX(Math.Max(GetX0(), GetX1()));
		MaxY(Math.Min(GetY0(), GetY1()));
		MinY(Math.Max(GetY0(), GetY1()));
		if (ScaleType() == global::ScaleType.Center) {
			double gapB;
			if (XAxis().IsLogarithmic()) {
				gapB = Math.Log(MinX() / MaxX()) / (xLength - 1.0);
				MaxX(MaxX() * Math.Exp(gapB / -2.0));
				MinX(MinX() * Math.Exp(gapB / 2.0));
			} else {
				// Linear padding: with limits 0 and 10 and 6 columns, the gap is 2 and the limits
				// become -1 and 11.
				gapB = (MinX() - MaxX()) / (xLength - 1.0);
				MaxX(MaxX() - gapB / 2.0);
				MinX(MinX() + gapB / 2.0);
			}
			// 
			//  Ditto.
			// 
			double gapD;
			if (YAxis().IsLogarithmic()) {
				gapD = Math.Log(MinY() / MaxY()) / (yLength - 1.0);
				MaxY(MaxY() * Math.Exp(gapD / -2.0));
				MinY(MinY() * Math.Exp(gapD / 2.0));
			} else {
				gapD = (MinY() - MaxY()) / (yLength - 1.0);
				MaxY(MaxY() - gapD / 2.0);
				MinY(MinY() + gapD / 2.0);
			}
		}
	}

	protected internal override void Close()
	{
		base.Close();
		HeatMapSeries recipient = this;
		recipient.PadBounds();
		// Runs after PadBounds; the value range stored here is what ReadData later passes to the
		// color axis.
		recipient.MinValue(MatrixExtensions.Minimum(recipient.GetData(), true));
		recipient.MaxValue(MatrixExtensions.Maximum(recipient.GetData()));
	}

	protected internal override void ReadData()
	{
		base.ReadData();
		HeatMapSeries recipient = this;
		Element3 objective = recipient.Palette() as Element3;
		if (objective != null) {
			// Widens the color axis so that both data extremes fall inside its range.
			objective.Include(recipient.MinValue());
			objective.Include(recipient.MaxValue());
		}
	}

	/// <summary>Draws the value of each cell as a label at the cell's center.</summary>
	protected void DrawLabels(RenderContext store, Bounds rect)
	{
		int row,
			cell,
			areaX,
			areaY;
		double value;
		Bounds clip = CreateSegment();
		areaX = GetData().GetLength(0);
		areaY = GetData().GetLength(1);
		// The font scales with the row height. For example, a 200-pixel height, 4 rows and a
		// factor of 0.5 give 25.
		double fontSize = rect.Height() / areaY * GetLabelFontSize();
		double xLow = GetX0();
		double xHigh = GetX1();
		double yLow = GetY0();
		double yHigh = GetY1();
		Point2D lowCorner = NormalizeOrientation(ToScreenPoint(xLow, yLow));
		Point2D highCorner = NormalizeOrientation(ToScreenPoint(xHigh, yHigh));
		// Labels sit at the sample positions, so the spacing divides by the count minus one,
		// unlike the cell width in Write.
		double cellGapX = (highCorner.X() - lowCorner.X()) / (areaX - 1);
		double cellGapY = (highCorner.Y() - lowCorner.Y()) / (areaY - 1);
		for (row = 0 ; row < areaX ; ++row) {
			for (cell = 0 ; cell < areaY ; ++cell) {
				Point2D param = NormalizeOrientation(new Point2D(lowCorner.X() + row * cellGapX, lowCorner.Y() + cell * cellGapY));
				value = Interpolate(GetData(), row, cell);
				// Takes the third HSV component of the cell color and picks black text above 0.6
				// and white text otherwise, so labels contrast with the cell.
				ArgbColor symbol = ColorExtensions.ToHsv(ColorMapper.Map(Palette(), value))[2] > 0.6
					? NamedColors.Black
					: NamedColors.White;
				string text = FormatLabel(value, row, cell);
				DrawingExtensions.DrawLabel(store, clip, param, text, symbol, ResolveFormat(), fontSize, 500.0, 0.0, HorizontalAlign.Center, VerticalAlign.Middle, null);
			}
		}
	}

	/// <summary>Formats the label of the cell at x index <em>row</em> and y index <em>column</em>, holding <em>value</em>.</summary>
	protected string FormatLabel(double value, int row, int column)
	{
		string recipient = GetLabelFormat();
		string re = value.ToString(recipient, GetCulture());
		return re;
	}

	private static double Interpolate(double[,] matrix, double x, double y)
	{
		// Negative indices clamp to the first row or column. At the last column or row, right and
		// top fall back to left and bottom, and the index is capped there.
		x = Math.Max(x, 0.0);
		y = Math.Max(y, 0.0);
		// Example: with 3 columns and x = 2.5, left and right are both 2, x is capped to 2, and a
		// direct lookup follows.
		int left = (int)x;
		int right = left + 1 < matrix.GetLength(0)
			? left + 1
			: left;
		int bottom = (int)y;
		int top = bottom + 1 < matrix.GetLength(1)
			? bottom + 1
			: bottom;
		x = Math.Min(x, right);
		y = Math.Min(y, top);
		if (x == left && y == bottom) {
			return matrix[left, bottom];
		}
		if (x == left || y == bottom) {
			double offset;
			if (x != left && y == bottom) {
				// 
				//  Bilinear (between left and right)
				// 
				if (double.IsNaN(matrix[left, bottom]) || double.IsNaN(matrix[right, bottom])) {
					return double.NaN;
				}
				// Linear blend along x. Cells of 10 and 20 with x = 1.25 give 10 × 0.75 + 20 ×
				// 0.25 = 12.5. A NaN in either neighbour gives NaN.
				offset = x - left;
				if (left == right) {
					return matrix[left, bottom];
				}
				return matrix[left, bottom] * (1.0 - offset) + matrix[right, bottom] * offset;
			} else if (x == left && y != bottom) {
				// 
				//  Bilinear (between bottom and top)
				// 
				if (double.IsNaN(matrix[left, bottom]) || double.IsNaN(matrix[left, top])) {
					return double.NaN;
				}
				offset = y - bottom;
				if (bottom == top) {
					return matrix[left, bottom];
				}
				return matrix[left, bottom] * (1.0 - offset) + matrix[left, top] * offset;
			}
			return double.NaN;
		}
		// 
		//  Bilinear (left/right, bottom/top)
		// 
		if (double.IsNaN(matrix[left, bottom]) || double.IsNaN(matrix[right, bottom]) || double.IsNaN(matrix[left, top]) || double.IsNaN(matrix[right, top])) {
			return double.NaN;
		}
		// Full bilinear case: the code blends the bottom row pair and the top row pair by offsetX,
		// then blends those two results by offsetY. Any NaN corner gives NaN.
		double offsetX = x - left;
		double offsetY = y - bottom;
		double froy;
		double lower;
		if (left != right) {
			froy = matrix[left, bottom] * (1.0 - offsetX) + matrix[right, bottom] * offsetX;
			lower = matrix[left, top] * (1.0 - offsetX) + matrix[right, top] * offsetX;
		} else {
			froy = matrix[left, bottom];
			lower = matrix[left, top];
		}
		if (bottom != top) {
			return froy * (1.0 - offsetY) + lower * offsetY;
		}
		return froy;
	}

	private bool ContainsPoint(DoublePoint param)
	{
		// Recomputes the padded limits on each call, so the test uses current data and axes. All
		// four bounds are inclusive.
		PadBounds();
		if (param.GetX() >= MaxX()) {
			if (param.GetX() <= MinX() && param.GetY() >= MaxY()) {
				return param.GetY() <= MinY();
			}
		}
		return false;
	}

	private void UpdateImage()
	{
		int index,
			a,
			xSize,
			ySize;
		ArgbColor[,] pixels;
		bool swapped;
		int columnNumberX,
			columnNumberY;
		// A true flag means X0 lands right of X1 on screen. The data index is then mirrored so
		// pixel order follows screen direction; for example, with 4 columns, pixel 0 takes data
		// column 3.
		bool xReversed = XAxis().Transform(GetX0()) > XAxis().Transform(GetX1());
		bool yReversed = YAxis().Transform(GetY0()) > YAxis().Transform(GetY1());
		swapped = IsSwapped();
		xSize = GetData().GetLength(0);
		ySize = GetData().GetLength(1);
		// When the chart's axes are swapped, the pixel array is transposed so the image rows and
		// columns match the screen orientation.
		pixels = swapped ? new ArgbColor[ySize, xSize] : new ArgbColor[xSize, ySize];
		for (index = 0 ; index < xSize ; ++index) {
			columnNumberX = xReversed ? xSize - 1 - index : index;
			for (a = 0 ; a < ySize ; ++a) {
				columnNumberY = yReversed ? ySize - 1 - a : a;
				if (swapped) {
					pixels[a, index] = ColorMapper.Map(Palette(), GetData()[columnNumberX, columnNumberY]);
				} else {
					pixels[index, a] = ColorMapper.Map(Palette(), GetData()[columnNumberX, columnNumberY]);
				}
			}
		}
		// The image is encoded as PNG and kept until the hashes change or InvalidateCache clears
		// it.
		cachedImage = ImageFile.FromPixels(pixels, ImageFormat.Png, null);
	}
}
