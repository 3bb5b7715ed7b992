/// <summary>
/// A string transform whose Format passes each value to MessageFormatter.Normalize; the
/// constructors only set the IsCompact, IsSelected and, in the three-argument form, IsExpanded
/// flags.
/// </summary>
internal sealed class NormalizingFilter : StringTransform
{
    public NormalizingFilter(bool compact, bool selected)
    {
        this.IsCompact = compact;
        this.IsSelected = selected;
    }

    public NormalizingFilter(
      bool compact,
      bool selected,
      bool expanded)
      : this(compact, selected)
    {
        this.IsExpanded = expanded;
    }

    protected override string Format(string value)
    {
        return MessageFormatter.Normalize(value);
    }
}
