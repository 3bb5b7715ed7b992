using System;

/// <summary>
/// Contains two <see cref="Criterion"/>s.
/// </summary>
internal sealed class Pair : Criterion
{
    private Criterion _from;
    private Criterion _to;

    /// <summary>
    /// Initializes a new instance of the <see cref="Pair"/> class.
    /// </summary>
    /// <param name="fromOption">The first <see cref="Criterion"/>.</param>
    /// <param name="toOption">The second <see cref="Criterion"/>.</param>
    public Pair(Criterion fromOption, Criterion toOption)
    {
        // Both criteria are required, so First and Second never return null once construction
        // succeeds.
        if (fromOption == null)
            throw new ArgumentException(StringTable.Lookup(1354100780), StringTable.Lookup(1354103558));

        if (toOption == null)
            throw new ArgumentException(StringTable.Lookup(1354100780), StringTable.Lookup(1354103033));

        // The setters are private, so the pair cannot change after construction.
        this.First(fromOption);
        this.Second(toOption);
    }

    public Criterion First()
    {
        var pair = this;

        var option = pair._from;

        return option;
    }

    private void First(Criterion value)
    {
        this._from = value;
    }

    public Criterion Second()
    {
        var pair = this;

        var option = pair._to;

        return option;
    }

    private void Second(Criterion value)
    {
        this._to = value;
    }
}
