/// <summary>
/// Placeholder for SourceConfig (a line pen: colour, thickness, dash pattern, line join). The real
/// class stands in src/a3-neylb-sipbpy_k4aa35s0-go_k43ha_sv_Qna_2_vOg-05-29.cs beside classes of the
/// docking, hashing and CSV copies, and that file cannot compile until they do; DrawingExtensions
/// needs the type meanwhile. Only what DrawingExtensions calls is here; the step that brings the
/// real file in deletes this one.
/// </summary>
internal sealed class SourceConfig
{
    private readonly ArgbColor source;
    private readonly double scale;
    private readonly double[] samples;
    private readonly Alignment3 options;

    public SourceConfig(ArgbColor color, double scale = 1.0, Alignment mode = Alignment.Solid, Alignment3 options = Alignment3.Miter)
    {
        source = color;
        this.scale = scale;
        samples = DashPatterns.GetDashArray(mode);
        this.options = options;
    }

    public ArgbColor Source()
    {
        return source;
    }

    public double Scale()
    {
        return scale;
    }

    public double[] ResolveSamples()
    {
        return samples;
    }

    public Alignment3 Options()
    {
        return options;
    }
}
