/*
 * Builds small GDI+ bitmaps from masks, solid colours and image layers. Colours come from plain
 * brushes or from the IPaintingService passed in. Shapes are cut out by CopyAlphaChannel, which
 * uses the first byte of each mask pixel as alpha; TintWithBorder does the same inline. Each
 * method returns a new bitmap, disposes the intermediate bitmaps it creates and leaves its input
 * bitmaps undisposed.
 */
using System.Drawing;
using System.Drawing.Imaging;

internal static class BitmapRenderer
{
    /// <summary>
    /// Returns a bitmap the size of the mask, with the fill colour wherever the mask is set, drawn
    /// over a background rectangle that can have a one-pixel border ring.
    /// </summary>
    public static unsafe Bitmap TintWithBorder(Bitmap mask, Color fill, Color background, Color? border)
    {
        int width = mask.Width;
        int height = mask.Height;
        Bitmap fillBitmap = new Bitmap(width, height);
        using (Graphics graphics = Graphics.FromImage(fillBitmap))
        {
            SolidBrush fillBrush = new SolidBrush(fill);
            graphics.FillRectangle(fillBrush, 0, 0, width, height);
        }

        // Copies fill's colour bytes and takes alpha from the mask's first byte, which is blue in
        // the BGRA memory order of 32bpp ARGB. A mask pixel with blue 255 gives opaque fill, and
        // one with blue 0 gives transparent fill.
        Bitmap tinted = new Bitmap(fillBitmap.Width, fillBitmap.Height, PixelFormat.Format32bppArgb);
        Rectangle rect = new Rectangle(0, 0, fillBitmap.Width, fillBitmap.Height);
        BitmapData maskData = mask.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        BitmapData fillData = fillBitmap.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        BitmapData tintedData = tinted.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        for (int y = 0; y < fillBitmap.Height; y++)
        {
            byte* maskRow = (byte*)maskData.Scan0 + y * maskData.Stride;
            byte* fillRow = (byte*)fillData.Scan0 + y * fillData.Stride;
            byte* tintedRow = (byte*)tintedData.Scan0 + y * tintedData.Stride;
            for (int x = 0; x < fillBitmap.Width; x++)
            {
                tintedRow[4 * x] = fillRow[4 * x];
                tintedRow[4 * x + 1] = fillRow[4 * x + 1];
                tintedRow[4 * x + 2] = fillRow[4 * x + 2];
                tintedRow[4 * x + 3] = maskRow[4 * x];
            }
        }
        mask.UnlockBits(maskData);
        fillBitmap.UnlockBits(fillData);
        tinted.UnlockBits(tintedData);
        fillBitmap.Dispose();

        // With no border given, the border colour equals the background, so the inset fill below
        // is skipped and the whole area is one colour.
        if (!border.HasValue)
        {
            border = background;
        }

        Bitmap result = new Bitmap(width, height);
        using (Graphics graphics = Graphics.FromImage(result))
        {
            SolidBrush backgroundBrush = new SolidBrush(background);
            SolidBrush borderBrush = new SolidBrush(border.Value);
            graphics.FillRectangle(borderBrush, 0, 0, width, height);
            // The background is inset by one pixel, leaving a one-pixel ring of border colour; for
            // a 10x10 mask that is an 8x8 rectangle at (1,1).
            if (background != border.Value)
            {
                graphics.FillRectangle(backgroundBrush, 1, 1, width - 2, height - 2);
            }
            graphics.DrawImageUnscaled(tinted, 0, 0);
        }
        tinted.Dispose();
        return result;
    }

    /// <summary>
    /// Fills the square with the border colour, then paints the inner colour over all but its outer
    /// one-pixel ring, e.g. size 16 leaves a 14x14 inner area.
    /// </summary>
    public static Bitmap CreateSwatch(Color inner, Color border, int size, IPaintingService strategy)
    {
        Bitmap bitmap = new Bitmap(size, size);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            SolidBrush innerBrush = strategy.GetBrush(inner);
            SolidBrush borderBrush = strategy.GetBrush(border);
            graphics.FillRectangle(borderBrush, 0, 0, size, size);
            graphics.FillRectangle(innerBrush, 1, 1, size - 2, size - 2);
        }
        return bitmap;
    }

    public static Bitmap CreateSolidSwatch(Color color, int size, IPaintingService strategy)
    {
        Bitmap bitmap = new Bitmap(size, size);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            SolidBrush brush = strategy.GetBrush(color);
            graphics.FillRectangle(brush, 0, 0, size, size);
        }
        return bitmap;
    }

    /// <summary>
    /// Stacks the background, the base layer, the optional middle layer and the optional border,
    /// then cuts that stack to the shape mask's alpha. The optional top layer is drawn on the cut
    /// result, so the shape does not clip it.
    /// </summary>
    public static Bitmap ComposeBitmaps(Bitmap topAlpha, Bitmap topImage, Bitmap baseAlpha, Bitmap baseImage, Bitmap shapeMask,
        Color background, IPaintingService strategy, Bitmap middleAlpha, Bitmap middleImage, Color? border)
    {
        int width = shapeMask.Width;
        int height = shapeMask.Height;

        Bitmap topLayer = null;
        if (topAlpha != null)
        {
            topLayer = CopyAlphaChannel(topImage, topAlpha);
        }

        Bitmap baseLayer = CopyAlphaChannel(baseImage, baseAlpha);
        Bitmap middleLayer = null;
        if (middleImage != null)
        {
            middleLayer = CopyAlphaChannel(middleImage, middleAlpha);
        }

        Bitmap composed = new Bitmap(width, height);
        using (Graphics graphics = Graphics.FromImage(composed))
        {
            SolidBrush backgroundBrush = strategy.GetBrush(background);
            graphics.FillRectangle(backgroundBrush, 0, 0, width, height);
            graphics.DrawImageUnscaled(baseLayer, 0, 0);
            baseLayer.Dispose();
            if (middleImage != null)
            {
                graphics.DrawImageUnscaled(middleLayer, 0, 0);
                middleLayer.Dispose();
            }
            if (border.HasValue)
            {
                Pen borderPen = strategy.GetPen(border.Value, 1);
                // Width-1 and height-1 are used because a one-pixel pen outline covers one pixel
                // more than the given size, which keeps the right and bottom edges inside the
                // bitmap.
                graphics.DrawRectangle(borderPen, 0, 0, width - 1, height - 1);
            }
        }

        Bitmap result = CopyAlphaChannel(composed, shapeMask);
        composed.Dispose();
        using (Graphics graphics = Graphics.FromImage(result))
        {
            if (topLayer != null)
            {
                graphics.DrawImageUnscaled(topLayer, 0, 0);
                topLayer.Dispose();
            }
        }
        return result;
    }

    /// <summary>
    /// Returns a new 32bpp ARGB bitmap with source's colour bytes and, as alpha, the first byte of
    /// each alpha pixel. The lock rectangle uses source's size, so alpha must be at least that
    /// large.
    /// </summary>
    public static unsafe Bitmap CopyAlphaChannel(Bitmap source, Bitmap alpha)
    {
        int width = source.Width;
        int height = source.Height;
        Rectangle rect = new Rectangle(0, 0, width, height);
        Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        BitmapData alphaData = alpha.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        BitmapData sourceData = source.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        BitmapData resultData = result.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
        for (int y = 0; y < height; y++)
        {
            byte* alphaRow = (byte*)alphaData.Scan0 + y * alphaData.Stride;
            byte* sourceRow = (byte*)sourceData.Scan0 + y * sourceData.Stride;
            byte* resultRow = (byte*)resultData.Scan0 + y * resultData.Stride;
            for (int x = 0; x < width; x++)
            {
                resultRow[4 * x] = sourceRow[4 * x];
                resultRow[4 * x + 1] = sourceRow[4 * x + 1];
                resultRow[4 * x + 2] = sourceRow[4 * x + 2];
                resultRow[4 * x + 3] = alphaRow[4 * x];
            }
        }
        alpha.UnlockBits(alphaData);
        source.UnlockBits(sourceData);
        result.UnlockBits(resultData);
        return result;
    }

    /// <summary>
    /// Draws image onto a copy of canvas and uses the horizontal centring offset for both axes; a
    /// 64-pixel canvas and a 32-pixel image put the image at (16,16).
    /// </summary>
    public static Bitmap CenterImage(Bitmap image, Bitmap canvas)
    {
        Bitmap result = new Bitmap(canvas);
        int offset = (canvas.Width - image.Width) / 2;
        using (Graphics graphics = Graphics.FromImage(result))
        {
            graphics.DrawImage(image, offset, offset);
        }
        return result;
    }

    /// <summary>
    /// Places five tiles in a plus shape on a copy of background, spaced according to bottom's
    /// width. With a 112-pixel background and 32-pixel tiles, middle is (112-32)/2 = 40 and edge is
    /// (40-32)/2 = 4, so top lands at (40,4), bottom at (40,76), left at (4,40) and right at
    /// (76,40).
    /// </summary>
    public static Bitmap ComposeCross(Bitmap background, Bitmap bottom, Bitmap center, Bitmap left, Bitmap right, Bitmap top)
    {
        Bitmap result = new Bitmap(background);
        int middle = (result.Width - bottom.Width) / 2;
        int edge = (middle - bottom.Width) / 2;
        using (Graphics graphics = Graphics.FromImage(result))
        {
            graphics.DrawImageUnscaled(top, middle, edge);
            graphics.DrawImageUnscaled(center, middle, middle);
            graphics.DrawImageUnscaled(bottom, middle, 2 * middle - edge);
            graphics.DrawImageUnscaled(left, edge, middle);
            graphics.DrawImageUnscaled(right, 2 * middle - edge, middle);
        }
        return result;
    }

    /// <summary>
    /// Fills a square as wide as the mask with the fill colour, draws a fixed outline whose
    /// coordinates reach 111, then clips the result to the mask's alpha.
    /// </summary>
    public static Bitmap DrawFrameOutline(Bitmap mask, Color fill, Color line, IPaintingService strategy)
    {
        using (Bitmap swatch = CreateSolidSwatch(fill, mask.Width, strategy))
        {
            using (Graphics graphics = Graphics.FromImage(swatch))
            {
                Pen thinPen = strategy.GetPen(line, 1);
                // Thin lines trace the four arms of a plus shape, each arm open toward the centre.
                graphics.DrawLines(thinPen, new Point[] { new Point(36, 25), new Point(36, 0), new Point(75, 0), new Point(75, 25) });
                graphics.DrawLines(thinPen, new Point[] { new Point(86, 36), new Point(111, 36), new Point(111, 75), new Point(86, 75) });
                graphics.DrawLines(thinPen, new Point[] { new Point(75, 86), new Point(75, 111), new Point(36, 111), new Point(36, 86) });
                graphics.DrawLines(thinPen, new Point[] { new Point(25, 75), new Point(0, 75), new Point(0, 36), new Point(25, 36) });

                Pen thickPen = strategy.GetPen(line, 2);
                // Thicker diagonal strokes join neighbouring arms at the inner corners, e.g. the
                // top arm's left end (36,25) to the left arm's top end (25,36).
                graphics.DrawLine(thickPen, new Point(36, 25), new Point(25, 36));
                graphics.DrawLine(thickPen, new Point(75, 25), new Point(86, 36));
                graphics.DrawLine(thickPen, new Point(86, 75), new Point(75, 86));
                graphics.DrawLine(thickPen, new Point(36, 86), new Point(25, 75));
            }
            return CopyAlphaChannel(swatch, mask);
        }
    }
}
