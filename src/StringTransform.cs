/// <summary>
/// Base for string formatters whose abstract Format is applied or skipped according to three flags.
/// FormatExpanded and FormatCompact apply it only when IsExpanded or IsCompact is set.
/// FormatConditional applies it when the condition is false or IsSelected is set, and otherwise
/// returns the input unchanged. Equality and hashing use the concrete type plus all three flags, so
/// instances of the same subclass with equal flags compare equal and hash alike.
/// </summary>
internal abstract class StringTransform
{
    protected abstract string Format(string value);

    public bool IsCompact { get; set; }

    public bool IsExpanded { get; set; }

    public bool IsSelected { get; set; }

    public virtual string FormatConditional(string value, bool condition)
    {
        if (!condition || IsSelected)
        {
            return Format(value);
        }
        return value;
    }

    public virtual string FormatExpanded(string value)
    {
        if (IsExpanded)
        {
            return Format(value);
        }
        return value;
    }

    public virtual string FormatCompact(string value)
    {
        if (IsCompact)
        {
            return Format(value);
        }
        return value;
    }

    public override int GetHashCode()
    {
        int hash = GetType().GetHashCode() * 397;
        hash = (hash ^ IsCompact.GetHashCode()) * 397;
        hash = (hash ^ IsExpanded.GetHashCode()) * 397;
        return hash ^ IsSelected.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        return IsSameState(obj as StringTransform);
    }

    protected bool IsSameState(StringTransform other)
    {
        if (other == null)
        {
            return false;
        }
        if (GetType() == other.GetType() && IsCompact == other.IsCompact && IsExpanded == other.IsExpanded)
        {
            return IsSelected == other.IsSelected;
        }
        return false;
    }
}
