/*
 * Follows a dot-separated property path through an object graph by reflection, one segment per
 * property step. Each PropertyInfo is cached per segment along with the runtime type it was looked
 * up on, and the lookup is repeated only when that type changes. Resolve wraps TryResolve and
 * turns a missing property into an exception.
 */
using System;
using System.Reflection;

internal sealed class FormatConverter
{
    private readonly string[] parts;
    private readonly PropertyInfo[] properties;
    private readonly Type[] types;

    public FormatConverter(string path)
    {
        // "A.B" gives ["A","B"]. A null path gives no segments, so TryResolve returns the source
        // unchanged.
        this.parts = path != null ? path.Split(new char[] { '.' }) : new string[0];
        this.properties = new PropertyInfo[this.parts.Length];
        this.types = new Type[this.parts.Length];
    }

    public object Resolve(object source)
    {
        object result;
        // The message holds the joined path and the source's ToString text.
        if (!this.TryResolve(source, out result))
            throw new InvalidOperationException(StringTable.Lookup(1354099783) + string.Join(StringTable.Lookup(1354043603), this.parts) + StringTable.Lookup(1354099750) + (source != null ? source.ToString() : null));

        return result;
    }

    public bool TryResolve(object source, out object result)
    {
        object current = source;
        for (int index = 0; index < this.parts.Length; index++)
        {
            // A null partway along counts as success with a null result. For example, with path
            // "A.B" and A null, the call returns true and null.
            if (current == null)
            {
                result = null;
                return true;
            }

            Type type = current.GetType();
            PropertyInfo property = this.properties[index];
            // The cache is keyed by the runtime type seen at this position, so a different object
            // type here forces a new GetProperty lookup.
            if (property == null || this.types[index] != type)
            {
                property = this.properties[index] = type.GetProperty(this.parts[index]);
                this.types[index] = type;
            }

            // The segment names no public property on the current type, so resolution fails.
            if (property == null)
            {
                result = null;
                return false;
            }

            current = property.GetValue(current, null);
        }

        result = current;
        return true;
    }
}
