/*
 * Stores seven independent Color values behind get/set method pairs, with no validation, change
 * notification or link between them. Each setter overwrites its field and each getter returns it
 * exactly as stored.
 */
using System.Drawing;

public sealed class AnimationDriver {
    /// <summary>
    /// Every field starts as default(Color), which equals Color.Empty, until its setter runs; the
    /// getters apply no fallback.
    /// </summary>
    private Color background;

    private Color foreground;

    private Color border;

    private Color hover;

    private Color pressed;

    private Color disabled;

    private Color focus;

    public Color GetBackground() {
        return this.background;
    }

    public void SetBackground(Color value) {
        this.background = value;
    }

    public Color GetForeground() {
        return this.foreground;
    }

    public void SetForeground(Color value) {
        this.foreground = value;
    }

    public Color GetBorder() {
        return this.border;
    }

    public void SetBorder(Color value) {
        this.border = value;
    }

    public Color GetHover() {
        return this.hover;
    }

    public void SetHover(Color value) {
        this.hover = value;
    }

    public Color GetPressed() {
        return this.pressed;
    }

    public void SetPressed(Color value) {
        this.pressed = value;
    }

    public Color GetDisabled() {
        return this.disabled;
    }

    public void SetDisabled(Color value) {
        this.disabled = value;
    }

    public Color GetFocus() {
        return this.focus;
    }

    public void SetFocus(Color value) {
        this.focus = value;
    }
}
