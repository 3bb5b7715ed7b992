/// <summary>
/// The named colours the charts use. Transparent (all channels 0) marks an unset colour, and
/// NearTransparentBlack marks a colour to be picked automatically.
/// </summary>
internal static class NamedColors
{
    /// <summary>
    /// All channels 0, the marker for an unset colour; compare against this value, not against
    /// alpha alone.
    /// </summary>
    public static readonly ArgbColor Transparent = ArgbColor.FromArgb(0x00000000u);
    /// <summary>
    /// Alpha 0 and blue 1: it draws as invisible like Transparent but differs in value, so the
    /// automatic-colour marker is never taken for an unset one.
    /// </summary>
    public static readonly ArgbColor NearTransparentBlack = ArgbColor.FromArgb(0x00000001u);
    /// <summary>
    /// Alpha 0 with white channels; it draws as nothing yet is a different value from Transparent.
    /// </summary>
    public static readonly ArgbColor TransparentWhite = ArgbColor.FromArgb(0x00FFFFFFu);
    public static readonly ArgbColor Black = ArgbColor.FromArgb(0xFF000000u);
    public static readonly ArgbColor White = ArgbColor.FromArgb(0xFFFFFFFFu);
    public static readonly ArgbColor Gray = ArgbColor.FromArgb(0xFF808080u);
    public static readonly ArgbColor Red = ArgbColor.FromArgb(0xFFFF0000u);
    public static readonly ArgbColor DarkRed = ArgbColor.FromArgb(0xFF8B0000u);
    public static readonly ArgbColor Green = ArgbColor.FromArgb(0xFF008000u);
    public static readonly ArgbColor DarkGreen = ArgbColor.FromArgb(0xFF006400u);
    public static readonly ArgbColor Blue = ArgbColor.FromArgb(0xFF0000FFu);
    public static readonly ArgbColor DarkBlue = ArgbColor.FromArgb(0xFF00008Bu);
    public static readonly ArgbColor Cyan = ArgbColor.FromArgb(0xFF00FFFFu);
    public static readonly ArgbColor Magenta = ArgbColor.FromArgb(0xFFFF00FFu);
    public static readonly ArgbColor Yellow = ArgbColor.FromArgb(0xFFFFFF00u);
    public static readonly ArgbColor Orange = ArgbColor.FromArgb(0xFFFFA500u);
    public static readonly ArgbColor Goldenrod = ArgbColor.FromArgb(0xFFDAA520u);
    public static readonly ArgbColor Indigo = ArgbColor.FromArgb(0xFF4B0082u);
    public static readonly ArgbColor Violet = ArgbColor.FromArgb(0xFFEE82EEu);
}
