/// <summary>
/// Base for codec settings holding horizontal and vertical DPI, both defaulting to 96.
/// </summary>
internal abstract class CodecOptions
{
    protected CodecOptions()
    {
        HorizontalDpi = 96d;
        VerticalDpi = 96d;
    }

    public double HorizontalDpi { get; set; }

    public double VerticalDpi { get; set; }
}
