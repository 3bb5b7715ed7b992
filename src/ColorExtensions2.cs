/// <summary>
/// Sets a PDF document's stroke or fill colour, with its opacity, from a chart colour.
/// </summary>
internal static class ColorExtensions2
{
    public static void ApplyFillColor(PdfDocument document, ArgbColor color)
    {
        document.SetFillColorRgb(color.GetRed() / 255d, color.GetGreen() / 255d, color.GetBlue() / 255d);
        document.SetTextRise(color.GetAlpha() / 255d);
    }

    public static void ApplyStrokeColor(PdfDocument document, ArgbColor color)
    {
        document.SetStrokeColorRgb(color.GetRed() / 255d, color.GetGreen() / 255d, color.GetBlue() / 255d);
        document.SetTextLeading(color.GetAlpha() / 255d);
    }
}
