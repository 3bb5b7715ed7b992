/*
 * Draws ellipses, polylines, polygons, rectangles, text and bitmaps onto a GDI+ Graphics given to
 * the constructor or set later, which must be present before any drawing call. Brushes and pens
 * are cached by colour and stroke settings, and decoded images by their ImageFile, so callers
 * never dispose them; Dispose releases everything cached. GetTexture marks each image it returns
 * as used, and Prepare disposes every cached image not fetched since the previous Prepare, so one
 * Prepare per pass keeps only what that pass needed. Several methods change the Graphics'
 * smoothing, interpolation or clip and leave it changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Linq;

internal sealed class GraphicsRenderer : ShapeRendererBase, IDisposable
{
	/// <summary>
	/// A null Graphics is allowed here; SetGraphics must then supply one before drawing.
	/// </summary>
	public GraphicsRenderer(Graphics graphics = null)
	{
		_graphics = graphics;
		if (_graphics != null)
		{
			_graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
		}

		_textFormat=StringFormat.GenericTypographic;
	}

	public void SetGraphics(Graphics graphics)
	{
		_graphics = graphics;
		_graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
	}

	public override void DrawShape(Bounds coords, ArgbColor fill, ArgbColor stroke, Double strokeThickness)
	{
		var hasOutline = stroke.IsVisible() && strokeThickness > 0;

		// Smoothing is raised before the fill only when no outline follows; with an outline the
		// fill uses the current mode and the outline sets HighQuality. Bottom() is passed as the y
		// origin.
		if (fill.IsVisible())
		{
			if (!hasOutline)
				_graphics.SmoothingMode = SmoothingMode.HighQuality;

			_graphics.FillEllipse(GetBrush(fill), (Single)coords.Left(), (Single)coords.Bottom(), (Single)coords.Width(), (Single)coords.Height());
		}

		if (!hasOutline)
			return;

		Pen pen = GetPen(stroke, strokeThickness);

		_graphics.SmoothingMode = SmoothingMode.HighQuality;
		_graphics.DrawEllipse(pen, (Single)coords.Left(), (Single)coords.Bottom(), (Single)coords.Width(), (Single)coords.Height());
	}

	public override void DrawPoints(IList<Point2D> points, ArgbColor stroke, Double strokeThickness, Double[] strokeDashArray, Alignment3 join, Boolean aliased)
	{
		// A transparent stroke, zero or negative thickness, or fewer than two points draws
		// nothing.
		var noStroke = stroke.IsTransparent() || strokeThickness <= 0;
		if (noStroke || points.Count < 2)
			return;

		_graphics.SmoothingMode = aliased ? SmoothingMode.None : SmoothingMode.HighQuality;

		Pen pen = GetPen(stroke, strokeThickness, strokeDashArray, join);

		_graphics.DrawLines(pen, ConvertPoints(points));
	}

	public override void DrawPointGroups(IList<Point2D> points, ArgbColor fill, ArgbColor stroke, Double strokeThickness, Double[] strokeDashArray, Alignment3 join, Boolean aliased)
	{
		// Only the point count is checked first, so a polygon is still filled when its stroke is
		// transparent or has no thickness.
		if (points.Count < 2)
			return;

		_graphics.SmoothingMode = aliased ? SmoothingMode.None : SmoothingMode.HighQuality;


		System.Drawing.PointF[] pts = ConvertPoints(points);

		if (fill.IsVisible())
			_graphics.FillPolygon(GetBrush(fill), pts);

		var noStroke = stroke.IsTransparent() || strokeThickness <= 0;
		if (noStroke)
			return;

		Pen pen = GetPen(stroke, strokeThickness, strokeDashArray, join);

		_graphics.DrawPolygon(pen, pts);
	}

	public override void DrawRectangle(Bounds coords, ArgbColor fill, ArgbColor stroke, Double strokeThickness)
	{
		if (fill.IsVisible())
			_graphics.FillRectangle(GetBrush(fill), (Single)coords.Left(), (Single)coords.Bottom(), (Single)coords.Width(), (Single) coords.Height());

		var noStroke = stroke.IsTransparent() || strokeThickness <= 0;
		if (noStroke)
			return;

		Pen pen = GetPen(stroke, strokeThickness);

		_graphics.DrawRectangle(pen, (Single)coords.Left(), (Single)coords.Bottom(), (Single)coords.Width(), (Single) coords.Height());
	}

	public override void DrawLabel(Point2D baseline, String text, ArgbColor fill, String fontFamily, Double fontSize, Double fontWeight, Double rotation, HorizontalAlign horizontalAlignment, VerticalAlign verticalAlignment, LabelStyle? maxTextSize)
	{
		if (text == null)
			return;
		
		// Weights below 700 draw regular and 700 or more bold; GetFont also scales the size to
		// 80%, e.g. 10 becomes an 8-point font.
		var fontStyle = fontWeight < 700 ? FontStyle.Regular : FontStyle.Bold;

		Font font = GetFont(fontFamily, fontSize, fontStyle);
		try
		{
			_textFormat.Alignment = StringAlignment.Near;
			_textFormat.LineAlignment = StringAlignment.Near;

			// The measured size is rounded up to whole units, e.g. 12.3 × 7.1 becomes 13 × 8, then
			// each side is clamped to maxTextSize when given.
			SizeF size = Ceiling(_graphics.MeasureString(text, font, Int32.MaxValue, _textFormat));
			if (maxTextSize.HasValue)
			{
				LabelStyle maxSize = maxTextSize.Value;
				if (size.Width > maxSize.Width())
				{
					var width = maxSize.Width();
					size.Width = (Single)width;
				}

				if (size.Height > maxSize.Height())
				{
					var height = maxSize.Height();
					size.Height = (Single)height;
				}
			}

			// Alignment offsets the layout rectangle: for width 40, Center gives tx = -20 and
			// Right gives -40; ty works the same way from the height.
			var tx = 0F;
			if (horizontalAlignment == HorizontalAlign.Center)
				tx = -size.Width / 2;
			if (horizontalAlignment == HorizontalAlign.Right)
				tx = -size.Width;

			var ty = 0F;
			_textFormat.LineAlignment = StringAlignment.Near;
			if (verticalAlignment == VerticalAlign.Middle)
				ty = -size.Height / 2;
			if (verticalAlignment == VerticalAlign.Bottom)
				ty = -size.Height;

			// The saved state keeps the translation and rotation from reaching later drawing.
			// Rotation is applied at the baseline before the alignment offset, so text turns about
			// its anchor point.
			GraphicsState state = _graphics.Save();

			_graphics.TranslateTransform((Single)baseline.X(), (Single)baseline.Y());

			var rect = new RectangleF(0, 0, size.Width, size.Height);
			if (Math.Abs(rotation) > Double.Epsilon)
			{
				_graphics.RotateTransform((Single)rotation);
				// Rotated text gets a taller rectangle by fontSize / 18, e.g. one unit for size
				// 18.
				rect.Height += (Single)(fontSize / 18.0);
			}

			_graphics.TranslateTransform(tx, ty);
			_graphics.DrawString(text, font, GetBrush(fill), rect, _textFormat);

			_graphics.Restore(state);
		}
		finally
		{
			// The font is created per call and always disposed; the brush comes from the cache and
			// is not.
			if (font != null)
				font.Dispose();
		}
	}

	public override LabelStyle MeasureText(String text, String fontFamily, Double fontSize, Double fontWeight)
	{
		// Unlike DrawLabel, the measured size is neither rounded up nor clamped.
		if (text == null)
			return LabelStyle.Empty;

		var fontStyle = fontWeight < 700 ? FontStyle.Regular : FontStyle.Bold;
		using (Font font = GetFont(fontFamily, fontSize, fontStyle))
		{
			_textFormat.Alignment = StringAlignment.Near;
			_textFormat.LineAlignment = StringAlignment.Near;

			SizeF size = _graphics.MeasureString(text, font, Int32.MaxValue, _textFormat);

			return new LabelStyle(size.Width, size.Height);
		}
	}

	public override void Prepare()
	{
		// Unused ids are copied to a list first because removing dictionary entries while
		// enumerating its keys would throw. Clearing the used set then starts a new pass, so an
		// image survives the next Prepare only if GetTexture fetches it before then.
		var ids = this._textures.Keys.Where(IsUnused).ToList();
		foreach (ImageFile id in ids)
		{
			GetTexture(id).Dispose();
			_textures.Remove(id);
		}

		_usedTextures.Clear();
	}

	public override void ApplyStyle(ImageFile source, Double srcX, Double srcY, Double srcWidth, Double srcHeight, Double destX, Double destY, Double destWidth, Double destHeight, Double opacity, Boolean interpolate)
	{
		ImageAttributes opacityAttributes = null;
		// A null source draws nothing.
		Image image = GetTexture(source);
		if (image != null)
		{
			// create matrix that will apply opacity to image
			if (opacity < 1)
			{
				// Only the alpha entry is scaled, e.g. opacity 0.5 halves each pixel's alpha; at
				// opacity 1 or more no attributes are passed and the image draws unchanged.
				var colorMatrix = new ColorMatrix
				{
					Matrix00 = 1,
					Matrix11 = 1,
					Matrix22 = 1,
					Matrix33 = (Single)opacity,
					Matrix44 = 1
				};

				opacityAttributes = new ImageAttributes();
				opacityAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			}
			
			_graphics.InterpolationMode = interpolate 
				? InterpolationMode.HighQualityBicubic 
				: InterpolationMode.NearestNeighbor;

			// The destination is widened outward to whole pixels: destX 10.4 and width 5.2 give x
			// 10 and width ceil(15.6) - 10 = 6.
			var gdiX = (Int32)Math.Floor(destX);
			var gdiY = (Int32)Math.Floor(destY);
			var w = (Int32)Math.Ceiling(destX + destWidth) - gdiX;
			var h = (Int32)Math.Ceiling(destY + destHeight) - gdiY;
			var destination = new Rectangle(gdiX, gdiY, w, h);

			_graphics.DrawImage(image, destination, (Single)srcX - 0.5f, (Single)srcY - 0.5f, (Single)srcWidth, (Single)srcHeight, GraphicsUnit.Pixel, opacityAttributes);
		}
	}

	/// <summary>
	/// Sets a clip that replaces any earlier clip, and always reports true. ResetClip clears
	/// it.
	/// </summary>
	public override Boolean CanDraw(Bounds region)
	{
		_graphics.SetClip(GraphicsHelper.ToGdiRectangleF(region, false));
		return true;
	}

	public override void ResetClip()
	{
		_graphics.ResetClip();
	}

	public void Dispose()
	{
		foreach (var image in _textures.Values)
			image.Dispose();

		_textures.Clear();
		_textFormat.Dispose();

		foreach (Brush brush in _brushes.Values)
			brush.Dispose();

		_brushes.Clear();
		foreach (Pen pen in _pens.Values)
			pen.Dispose();

		_pens.Clear();
	}
	private static Font GetFont(String fontFamily, Double fontSize, FontStyle fontStyle)
	{
		return new Font(fontFamily, (Single)fontSize * 0.8f, fontStyle);
	}

	private static SizeF Ceiling(SizeF size)
	{
		var gdiSize = Size.Ceiling(size);
		return new SizeF(gdiSize.Width, gdiSize.Height);
	}

	/// <summary>
	/// A null id returns null without being recorded; any other id is marked used even when already
	/// cached, which is what keeps it through the next Prepare.
	/// </summary>
	private Image GetTexture(ImageFile id)
	{
		if (id == null)
			return null;

		if (_usedTextures.Contains(id) == false)
			_usedTextures.Add(id);

		Image image;
		if (_textures.TryGetValue(id, out image) == true)
			return image;

		// The image is decoded from a memory stream that stays open, as GDI+ reads from it for the
		// lifetime of the image.
		var ms = new MemoryStream(id.GetSourceBytes());
		image = Image.FromStream(ms);

		_textures.Add(id, image);
		return image;
	}

	private Brush GetBrush(ArgbColor brush)
	{
		Brush gdiBrush;
		if (_brushes.TryGetValue(brush, out gdiBrush))
			return gdiBrush;

		// Each distinct colour creates one brush on first use, kept until Dispose.
		return _brushes[brush] = GraphicsHelper.ToGdiBrush(brush);
	}

	private Pen GetPen(ArgbColor stroke, Double strokeThickness, Double[] strokeDashArray = null, Alignment3 join = default(Alignment3))
	{
		// Pens are keyed by colour, thickness, dash array and join together, so changing any one
		// creates and caches another pen.
		var penKey = new PenKey(stroke, strokeThickness, strokeDashArray, join);
		Pen pen;
		if (_pens.TryGetValue(penKey, out pen))
			return pen;

		return _pens[penKey] = CreatePen(stroke, strokeThickness, strokeDashArray, join);
	}

	private Pen CreatePen(ArgbColor stroke, Double strokeThickness, Double[] strokeDashArray, Alignment3 join)
	{
		var pen = new Pen(GraphicsHelper.ToGdiColor(stroke), (Single)strokeThickness);
		if (strokeDashArray != null)
			pen.DashPattern = ConvertFloatArray(strokeDashArray);

		// Joins other than Round and Bevel keep the pen's default miter join.
		switch (join)
		{
			case Alignment3.Round:
				pen.LineJoin = LineJoin.Round;
				break;
			case Alignment3.Bevel:
				pen.LineJoin = LineJoin.Bevel;
				break;
		}

		return pen;
	}

	private Boolean IsUnused(ImageFile id)
	{
		return _usedTextures.Contains(id) == false;
	}

	private Single[] ConvertFloatArray(Double[] doubles)
	{
		if (doubles == null)
			return null;

		var floats = new Single[doubles.Length];
		for (var i = 0; i < doubles.Length; ++i)
			floats[i] = (Single)doubles[i];

		return floats;
	}

	private System.Drawing.PointF[] ConvertPoints(IList<Point2D> points)
	{
		if (points == null)
			return null;

		var gdiPoints = new System.Drawing.PointF[points.Count()];
		var i = 0;
		foreach (Point2D point in points)
		{
			gdiPoints[i++] = new System.Drawing.PointF((Single)point.X(), (Single)point.Y());
		}

		return gdiPoints;
	}
	/// <summary>
	/// The graphics.
	/// </summary>
	private Graphics _graphics;

	/// <summary>
	/// The texts.
	/// </summary>
	private readonly StringFormat _textFormat;

	/// <summary>
	/// The textures.
	/// </summary>
	private readonly Dictionary<ImageFile, Image> _textures = new Dictionary<ImageFile, Image>();

	/// <summary>
	/// The used textures.
	/// </summary>
	private readonly HashSet<ImageFile> _usedTextures = new HashSet<ImageFile>();

	/// <summary>
	/// The brushes.
	/// </summary>
	private readonly Dictionary<ArgbColor, Brush> _brushes = new Dictionary<ArgbColor, Brush>();

	/// <summary>
	/// The pens.
	/// </summary>
	private readonly Dictionary<PenKey, Pen> _pens = new Dictionary<PenKey, Pen>();
}
