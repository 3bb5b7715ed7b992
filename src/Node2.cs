using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

/// <summary>
/// A node of a JSON document tree: an object, array, property or value. A node knows its parent
/// container, its place among the parent's children and, when it was read from text, its line and
/// position.
/// </summary>
internal abstract class Node2 : IEnumerable<Node2>, IJsonLineInfo
{
    private ElementGroup parent;

    private int lineNumber;

    private int linePosition;

    public abstract JTokenType Type { get; }

    public ElementGroup Parent()
    {
        return parent;
    }

    internal void SetParent(ElementGroup value)
    {
        parent = value;
    }

    /// <summary>
    /// The next child of the same parent, or null for the last one and for a root.
    /// </summary>
    public Node2 NextSibling()
    {
        return parent?.ChildAfter(this);
    }

    public virtual bool HasChildren()
    {
        return false;
    }

    public virtual Node2 FirstChild()
    {
        return null;
    }

    public virtual Node2 LastChild()
    {
        return null;
    }

    /// <summary>
    /// Objects take a property name and arrays an index; other nodes have no children to index.
    /// </summary>
    public virtual Node2 this[object key]
    {
        get { throw new InvalidOperationException(MessageFormatter.FormatWith("Cannot access child value on {0}.", CultureInfo.InvariantCulture, GetType().Name)); }
    }

    public IEnumerator<Node2> GetEnumerator()
    {
        return Children().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    internal virtual IEnumerable<Node2> Children()
    {
        return CollectionHelper.EmptyArray<Node2>();
    }

    /// <summary>
    /// Where the node stands below its root, as property names joined by dots and array indexes
    /// in brackets, e.g. "items[0].name".
    /// </summary>
    public string GetPath()
    {
        List<string> parts = new List<string>();
        for (Node2 node = this; node.parent != null; node = node.parent)
        {
            if (node is NamedNode property)
            {
                parts.Add(property.GetName());
            }
            else if (node.parent is ArrayNode array)
            {
                parts.Add("[" + array.IndexOf(node).ToString(CultureInfo.InvariantCulture) + "]");
            }
        }
        StringBuilder path = new StringBuilder();
        for (int i = parts.Count - 1; i >= 0; i--)
        {
            if (path.Length > 0 && parts[i][0] != '[')
            {
                path.Append('.');
            }
            path.Append(parts[i]);
        }
        return path.ToString();
    }

    /// <summary>
    /// A copy of this node and everything below it, with no parent.
    /// </summary>
    public Node2 DeepClone()
    {
        return Clone();
    }

    internal abstract Node2 Clone();

    /// <summary>
    /// Reads one whole value from the reader, starting at its current token (or the first one when
    /// it has not started), comments skipped.
    /// </summary>
    public static Node2 ReadFrom(JsonReader reader)
    {
        if (!reader.MoveToContent())
        {
            throw CodedException.Wrap(reader, "Error reading a node: the input has ended.");
        }
        IJsonLineInfo lineInfo = reader as IJsonLineInfo;
        int startLine = LineOf(lineInfo), startPosition = PositionOf(lineInfo);
        Node2 node;
        switch (reader.TokenType)
        {
            case JsonToken.StartObject:
                ObjectNode objectNode = new ObjectNode();
                node = objectNode;
                while (ReadContent(reader, JsonToken.EndObject))
                {
                    string name = (string)reader.Value;
                    int line = LineOf(lineInfo), position = PositionOf(lineInfo);
                    if (!reader.Read())
                    {
                        throw CodedException.Wrap(reader, "Error reading a node: the input has ended.");
                    }
                    NamedNode property = new NamedNode(name, ReadFrom(reader));
                    property.SetLineInfo(line, position);
                    objectNode.Add(property);
                }
                break;
            case JsonToken.StartArray:
                ArrayNode arrayNode = new ArrayNode();
                node = arrayNode;
                while (ReadContent(reader, JsonToken.EndArray))
                {
                    arrayNode.Add(ReadFrom(reader));
                }
                break;
            case JsonToken.Integer:
                node = new PrimitiveValue(reader.Value, JTokenType.Integer);
                break;
            case JsonToken.Float:
                node = new PrimitiveValue(reader.Value, JTokenType.Float);
                break;
            case JsonToken.String:
                node = new PrimitiveValue(reader.Value, JTokenType.String);
                break;
            case JsonToken.Boolean:
                node = new PrimitiveValue(reader.Value, JTokenType.Boolean);
                break;
            case JsonToken.Null:
                node = new PrimitiveValue(null, JTokenType.Null);
                break;
            case JsonToken.Undefined:
                node = new PrimitiveValue(null, JTokenType.Undefined);
                break;
            case JsonToken.Date:
                node = new PrimitiveValue(reader.Value, JTokenType.Date);
                break;
            case JsonToken.Bytes:
                node = new PrimitiveValue(reader.Value, JTokenType.Bytes);
                break;
            default:
                throw CodedException.Wrap(reader, MessageFormatter.FormatWith("Error reading a node: unexpected token {0}.", CultureInfo.InvariantCulture, reader.TokenType));
        }
        node.SetLineInfo(startLine, startPosition);
        return node;
    }

    /// <summary>
    /// Moves to the next token that is not a comment; false at the container's end token.
    /// </summary>
    private static bool ReadContent(JsonReader reader, JsonToken end)
    {
        do
        {
            if (!reader.Read())
            {
                throw CodedException.Wrap(reader, "Error reading a node: the input has ended.");
            }
        }
        while (reader.TokenType == JsonToken.Comment);
        return reader.TokenType != end;
    }

    private static int LineOf(IJsonLineInfo lineInfo)
    {
        return lineInfo != null && lineInfo.HasLineInfo() ? lineInfo.LineNumber : 0;
    }

    private static int PositionOf(IJsonLineInfo lineInfo)
    {
        return lineInfo != null && lineInfo.HasLineInfo() ? lineInfo.LinePosition : 0;
    }

    internal void SetLineInfo(int line, int position)
    {
        lineNumber = line;
        linePosition = position;
    }

    bool IJsonLineInfo.HasLineInfo()
    {
        return lineNumber != 0;
    }

    int IJsonLineInfo.LineNumber => lineNumber;

    int IJsonLineInfo.LinePosition => linePosition;

    public static explicit operator string(Node2 node)
    {
        return node == null ? null : Convert.ToString(ValueOf(node), CultureInfo.InvariantCulture);
    }

    public static explicit operator bool(Node2 node)
    {
        return Convert.ToBoolean(ValueOf(node), CultureInfo.InvariantCulture);
    }

    public static explicit operator double(Node2 node)
    {
        return Convert.ToDouble(ValueOf(node), CultureInfo.InvariantCulture);
    }

    public static explicit operator int(Node2 node)
    {
        return Convert.ToInt32(ValueOf(node), CultureInfo.InvariantCulture);
    }

    private static object ValueOf(Node2 node)
    {
        PrimitiveValue value = node as PrimitiveValue;
        if (value == null)
        {
            throw new ArgumentException(MessageFormatter.FormatWith("Can not convert {0} to a value.", CultureInfo.InvariantCulture, node?.Type));
        }
        return value.GetValue();
    }
}
