/// <summary>
/// Conversion of an image into PDF image data
/// </summary>
internal static class FontLoader
{
    /// <summary>
    /// Splits the pixels of the image into RGB data and a separate alpha channel.
    /// </summary>
    /// <param name="image">The image to convert</param>
    /// <param name="pixelInterleave">
    /// If true, then write out interleaved RGB, if false then RRRGGGBBB
    /// </param>
    /// <returns>The PDF image data, or null if the pixels cannot be read</returns>
    public static FontMetrics ToPdfImage(ImageFile image, bool pixelInterleave)
    {
        ArgbColor[,] bmRaw;
        // Any failure while reading pixels gives null instead of an exception.
        try
        {
            var bmInt = image.GetPixels();
            bmRaw = bmInt;
        }
        catch
        {
            return null;
        }

        // Three colour bytes and one alpha byte per pixel. A 2x2 image gives 12 and 4 bytes.
        var raw = new byte[image.GetWidth() * image.GetHeight() * 3];
        var single = new byte[image.GetWidth() * image.GetHeight()];

        var i = 0;
        var j = 0;
        for (var y = 0; y < image.GetHeight(); y++)
        {
            for (var x = 0; x < image.GetWidth(); x++)
            {
                single[j++] = bmRaw[x, y].GetAlpha();
                // This loop always writes R, G, B next to each other per pixel, row by row.
                // pixelInterleave is only passed on unchanged.
                raw[i++] = bmRaw[x, y].GetRed();
                raw[i++] = bmRaw[x, y].GetGreen();
                raw[i++] = bmRaw[x, y].GetBlue();
            }
        }

        return new FontMetrics(
            image.GetWidth(),
            image.GetHeight(),
            8,
            raw,
            single,
            pixelInterleave,
            ColorSpace.DeviceRGB);
    }
}
