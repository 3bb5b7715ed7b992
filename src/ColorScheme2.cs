/// <summary>
/// Holds a foreground and a background color; each is read through a parameterless method and
/// replaced through a same-named overload that takes the new value.
/// </summary>
public sealed class ColorScheme2 {
    private System.Drawing.Color foreground;
    private System.Drawing.Color background;
    public System.Drawing.Color Foreground() {
        return this.foreground;
    }
    public void Foreground(System.Drawing.Color value) {
        this.foreground = value;
    }
    public System.Drawing.Color Background() {
        return this.background;
    }
    public void Background(System.Drawing.Color value) {
        this.background = value;
    }
}
