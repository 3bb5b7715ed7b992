/*
 * Builds text that describes a Document2 as a sequence of formatted, indented lines, all written
 * during construction. Each object is reflected over and compared with a freshly constructed
 * default instance of its type, and only properties that differ produce lines. The document itself
 * comes first, then every item of its axes, series and geometries collections, each linked back to
 * the root by name. Object names come from GetUniqueName and are recorded in usedNames so that
 * later objects get distinct numeric suffixes. GetOutput returns the accumulated text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

internal sealed partial class StringFormatter
{
    private readonly StringBuilder output;
    /// <summary>
    /// Holds every object name WriteObject has handed out; only the keys matter.
    /// </summary>
    private readonly Dictionary<string, bool> usedNames;
    /// <summary>
    /// Cached run of spaces matching indent, rebuilt whenever SetIndent runs.
    /// </summary>
    private string indentText;
    private int indent;
    [Serializable]
    private sealed partial class Predicates
    {
        /// <summary>
        /// Delegates created lazily with ??= on first use and shared by all formatter instances.
        /// </summary>
        public static Func<ConstructorInfo, bool> ConstructorFilter;
        public static Func<PropertyInfo, bool> PropertyFilter;
        public static readonly Predicates Instance = new();

        /// <summary>A public constructor without parameters.</summary>
        public bool IsPublicParameterless(ConstructorInfo constructor)
        {
            return constructor.IsPublic && constructor.GetParameters().Length == 0;
        }

        /// <summary>A public instance property that is not an indexer.</summary>
        public bool IsReadableInstanceProperty(PropertyInfo property)
        {
            MethodInfo getter = property.GetMethod;
            // Indexers are excluded because their values are later read with a null index list.
            return getter != null && getter.IsPublic && !getter.IsStatic && property.GetIndexParameters().Length == 0;
        }
    }

    public StringFormatter(Document2 document)
    {
        usedNames = new Dictionary<string, bool>();
        output = new StringBuilder();
        // Header lines sit at 8 spaces; the body that follows is indented 4 more.
        this.SetIndent(8);
        var documentName = document.GetTitle() ?? StringTable.Lookup(1354101034);
        AppendLine(StringTable.Lookup(1354101017), ValueFormatter.Quote(documentName));
        // SanitizeName keeps only the characters that match a pattern from the string table, one
        // character at a time.
        var identifier = this.SanitizeName(documentName);
        AppendLine(StringTable.Lookup(1354100998), identifier);
        AppendLine(StringTable.Lookup(1354104546));
        this.SetIndent(this.GetIndent() + 4);
        // The root is written first so that its name can serve as the owner of every collection
        // item.
        var rootName = this.WriteObject(document);
        this.WriteCollection(rootName, StringTable.Lookup(1354104538), document.GetAxes());
        this.WriteCollection(rootName, StringTable.Lookup(1354104525), document.GetSeries());
        this.WriteCollection(rootName, StringTable.Lookup(1354104514), document.GetGeometries());
        AppendLine(StringTable.Lookup(1354104492), rootName);
        // The indent is restored before the closing line so it lines up with the header.
        this.SetIndent(this.GetIndent() - 4);
        AppendLine(StringTable.Lookup(1354101360));
    }

    private int GetIndent() => this.indent;

    private void SetIndent(int value)
    {
        this.indent = value;
        this.indentText = new string(' ', value);
    }

    public static string FormatWith(string format, params object[] args)
    {
        var formatted = new object[args.Length];
        for (var index = 0; index < args.Length; index++)
        {
            // Each argument is turned into text by ValueFormatter first; string.Format then uses
            // the current culture, unlike AppendLine.
            formatted[index] = ValueFormatter.ToText(args[index]);
        }

        return string.Format(format, formatted);
    }

    public static string FormatCall(Type type, string format, params object[] args) => string.Format(StringTable.Lookup(1354104478), type.Name, StringFormatter.FormatWith(format, args));

    public string GetOutput() => this.output.ToString();

    private string WriteObject(object instance)
    {
        var type = instance.GetType();
        // A type without a public parameterless constructor is not expanded: a placeholder naming
        // the type is returned, no lines are written and no name is reserved.
        if (!type.GetTypeInfo().DeclaredConstructors.Any(Predicates.ConstructorFilter ??= Predicates.Instance.IsPublicParameterless))
            return string.Format(StringTable.Lookup(1354104457), type.Name);
        // This default instance is the baseline that WriteProperties compares against.
        var defaults = Activator.CreateInstance(type);
        var name = this.GetUniqueName(type);
        // Reserving the name here is what makes the next GetUniqueName call pick a higher suffix.
        usedNames.Add(name, true);
        AppendLine(StringTable.Lookup(1354104406), name, type.Name);
        this.WriteProperties(instance, name, defaults);
        return name;
    }

    private void WriteCollection(string ownerName, string propertyName, IEnumerable items)
    {
        foreach (var item in items)
        {
            var itemName = this.WriteObject(item);
            // The link line follows the item's own lines, so the item is declared before it is
            // referenced.
            AppendLine(StringTable.Lookup(1354104377), ownerName, propertyName, itemName);
        }
    }

    private void WriteList(string name, IList list)
    {
        foreach (var item in list)
        {
            var text = ValueFormatter.ToText(item);
            if (text == null)
                continue;
            AppendLine(StringTable.Lookup(1354104353), name, text);
        }
    }

    private void WriteArray(string name, Array array)
    {
        int index;
        int row;
        int column;
        var elementType = array.GetType().GetElementType();
        if (array.Rank == 1)
        {
            // One declaration line carrying the element type and length, then one line per element
            // whose text is not null.
            AppendLine(StringTable.Lookup(1354104333), name, elementType.Name, array.Length);
            for (index = 0; index < array.Length; index++)
            {
                var text = ValueFormatter.ToText(array.GetValue(index));
                if (text != null)
                    AppendLine(StringTable.Lookup(1354104823), name, index, text);
            }
        }

        if (array.Rank == 2)
        {
            AppendLine(StringTable.Lookup(1354104797), name, elementType.Name, array.GetLength(0), array.GetLength(1));
            // Two-dimensional arrays are walked row by row, and each line carries both indices.
            for (row = 0; row < array.GetLength(0); row++)
            for (column = 0; column < array.GetLength(1); column++)
            {
                var text = ValueFormatter.ToText(array.GetValue(row, column));
                if (text != null)
                    AppendLine(StringTable.Lookup(1354104764), name, row, column, text);
            }
        }

        if (array.Rank > 2)
            throw new NotImplementedException();
    }

    private void AppendLine(string format, params object[] args)
    {
        if (args.Length == 0)
        {
            // With no arguments the format is written verbatim, so braces in it are not treated as
            // placeholders.
            output.AppendLine(indentText + format);
        }
        else
        {
            // Invariant culture keeps numbers and dates the same whatever the machine's locale.
            output.AppendLine(indentText + string.Format(CultureInfo.InvariantCulture, format, args));
        }
    }

    private bool ListsEqual(IList first, IList second)
    {
        // A null on either side counts as "not equal", so non-list values always go on to the type
        // switch.
        if (first == null || second == null)
            return false;
        if (first.Count != second.Count)
            return false;
        for (var index = 0; index < first.Count; index++)
        {
            // Static Equals compares element by element, and two null elements count as equal.
            if (Equals(first[index], second[index]))
                continue;
            return false;
        }

        return true;
    }

    private T GetAttribute<T>(PropertyInfo property) where T : Attribute
    {
        var info = property;
        var attribute = info.GetCustomAttributes(typeof(EnabledAttribute), true).OfType<T>().FirstOrDefault();
        return attribute;
    }

    private string GetUniqueName(Type type)
    {
        var name = type.Name;
        var first = name[0];
        // Lowercases the first letter and picks the first free suffix starting at 1: the first
        // Series becomes "series1" and the next "series2".
        name = char.ToLower(first) + name.Substring(1);
        var suffix = 1;
        // Nothing is reserved here; WriteObject adds the name it gets back.
        while (usedNames.ContainsKey(name + suffix))
            suffix++;
        return name + suffix;
    }

    private string SanitizeName(string name)
    {
        if (name == null)
            return null;
        var pattern = new System.Text.RegularExpressions.Regex(StringTable.Lookup(1354104743));
        var builder = new StringBuilder();
        var text = name;
        int index;
        string character;
        for (index = 0; index < text.Length; index++)
        {
            character = text[index].ToString();
            if (pattern.Match(character).Success)
                builder.Append(character);
        }

        return builder.ToString();
    }

    private void WriteProperties(object instance, string name, object defaults)
    {
        var type = instance.GetType();
        var lists = new Dictionary<string, IList>();
        var arrays = new Dictionary<string, Array>();
        // Returns non-public and static properties as well; the filter below narrows them to
        // readable public instance ones.
        var properties = type.GetRuntimeProperties();
        var filter = Predicates.PropertyFilter ??= Predicates.Instance.IsReadableInstanceProperty;
        foreach (var property in properties.Where(filter))
        {
            var enabled = this.GetAttribute<EnabledAttribute>(property);
            // A property is skipped only when it carries the attribute and that attribute reports
            // it as disabled.
            if (enabled != null && !enabled.IsEnabled)
                continue;
            var path = name + StringTable.Lookup(1354043603) + property.Name;
            var value = property.GetValue(instance, null);
            var defaultValue = property.GetValue(defaults, null);
            // Lists equal to the default's are dropped before their type is even looked at.
            if (this.ListsEqual(value as IList, defaultValue as IList))
                continue;
            switch (value)
            {
                // Arrays must be matched before IList because every array also implements IList.
                case Array array:
                    arrays.Add(path, array);
                    continue;
                case IList list:
                    lists.Add(path, list);
                    continue;
                default:
                    var setter = property.SetMethod;
                    // Scalars need a public setter to be written; lists and arrays above are
                    // queued without that check.
                    if (setter == null || !setter.IsPublic)
                        continue;
                    if (value != null && value.Equals(defaultValue))
                        continue;
                    // Reached with a null value only when the default is not null; two nulls
                    // produce no line.
                    if (value != defaultValue)
                        this.WriteValue(path, value);
                    continue;
            }
        }

        // Collections are written after all scalar lines, lists before arrays.
        foreach (var entry in lists)
        {
            var listName = entry.Key;
            var list = entry.Value;
            this.WriteList(listName, list);
        }

        foreach (var entry in arrays)
        {
            var arrayName = entry.Key;
            var array = entry.Value;
            this.WriteArray(arrayName, array);
        }
    }

    private void WriteValue(string name, object value)
    {
        // A value whose text is null produces no line.
        var text = ValueFormatter.ToText(value);
        if (text != null)
            AppendLine(StringTable.Lookup(1354104708), name, text);
    }
}
