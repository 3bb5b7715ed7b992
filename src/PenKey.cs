using System.Linq;

/// <summary>
/// What makes two pens the same for GraphicsRenderer's pen cache: colour, thickness, dash array
/// (compared by value) and line join.
/// </summary>
internal sealed class PenKey
{
    private readonly ArgbColor color;
    private readonly double thickness;
    private readonly double[] dashArray;
    private readonly Alignment3 join;

    public PenKey(ArgbColor color, double thickness, double[] dashArray, Alignment3 join)
    {
        this.color = color;
        this.thickness = thickness;
        this.dashArray = dashArray;
        this.join = join;
    }

    /// <summary>
    /// Null and non-null dash arrays never match; two null arrays do.
    /// </summary>
    public override bool Equals(object obj)
    {
        PenKey other = obj as PenKey;
        if (other == null)
        {
            return false;
        }
        // Dash arrays compare by content, so two separately built arrays {4, 2} make the same key.
        bool sameDashes = dashArray == null ? other.dashArray == null : other.dashArray != null && dashArray.SequenceEqual(other.dashArray);
        return color.Equals(other.color) && thickness.Equals(other.thickness) && join == other.join && sameDashes;
    }

    /// <summary>
    /// Dashes are hashed by content, matching Equals, so equal keys always give equal hashes.
    /// </summary>
    public override int GetHashCode()
    {
        int hash = color.GetHashCode();
        hash = (hash * 397) ^ thickness.GetHashCode();
        hash = (hash * 397) ^ join.GetHashCode();
        if (dashArray != null)
        {
            foreach (double dash in dashArray)
            {
                hash = (hash * 397) ^ dash.GetHashCode();
            }
        }
        return hash;
    }
}
