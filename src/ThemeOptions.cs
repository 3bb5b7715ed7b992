/// <summary>
/// The theme part of DisplaySettings: component settings of its own.
/// </summary>
public sealed class ThemeOptions : ComponentSettings
{
}
