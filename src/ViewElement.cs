/// <summary>
/// Base of the annotations that draw a filled, outlined shape (a polygon, an ellipse) with an
/// optional text.
/// </summary>
internal abstract class ViewElement : SettingsBase
{
    private ArgbColor fill;
    private ArgbColor stroke;
    private double strokeThickness;

    protected ViewElement()
    {
        SetFill(ArgbColor.FromRgb(0xAD, 0xD8, 0xE6));
        SetStroke(NamedColors.Black);
        SetStrokeThickness(0d);
    }

    public ArgbColor GetFill() => fill;

    public void SetFill(ArgbColor value) => fill = value;

    public ArgbColor GetStroke() => stroke;

    public void SetStroke(ArgbColor value) => stroke = value;

    public double GetStrokeThickness() => strokeThickness;

    public void SetStrokeThickness(double value) => strokeThickness = value;
}
