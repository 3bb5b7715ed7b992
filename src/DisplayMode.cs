/// <summary>
/// How <see cref="PulseChart"/> draws the pulse: the outline alone (laboratory) or the outline with its data
/// points marked (processing).
/// </summary>
public enum DisplayMode
{
    Laboratory,
    Processing
}
