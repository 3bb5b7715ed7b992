/*
 * Turns a JSON schema read from a reader into a graph of PathSegment objects and then links their
 * references. BuildSchema handles one object token: one carrying the reference key becomes an
 * unregistered placeholder holding the reference text. Any other object gets a location string and
 * is pushed, so ProcessSchemaProperties and its helpers fill CurrentSchema; it is popped once its
 * nested schemas are built. Each built schema is registered in the ItemRegistry and in
 * _documentSchemas under its location, so one token maps to one object. ResolveReferences then
 * walks the finished tree and swaps each placeholder for a schema found by name in the registry or
 * by following the reference path through the root token.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Schema;

internal sealed class SchemaBuilder
{
    /// <summary>
    /// Holds the schemas still being filled, innermost last; _currentSchema mirrors its last
    /// element.
    /// </summary>
    private readonly IList<PathSegment> _stack;
    private readonly ItemRegistry _resolver;
    /// <summary>
    /// Keyed by the location string set through SetLocation, so a token reached both directly and through a
    /// reference path gives the same schema object.
    /// </summary>
    private readonly IDictionary<string, PathSegment> _documentSchemas;
    private PathSegment _currentSchema;
    /// <summary>
    /// Set by Build. ResolveReferences walks location references starting from this root.
    /// </summary>
    private ObjectNode _rootSchema;

    public SchemaBuilder(ItemRegistry resolver)
    {
        _stack = new List<PathSegment>();
        _documentSchemas = new Dictionary<string, PathSegment>();
        _resolver = resolver;
    }

    /// <summary>
    /// Push also registers the schema with the registry and under its location. Dictionary.Add
    /// throws on a repeated location, which BuildSchema avoids by checking _documentSchemas first.
    /// </summary>
    private void Push(PathSegment value)
    {
        _currentSchema = value;
        _stack.Add(value);
        _resolver.GetItems().Add(value);
        _documentSchemas.Add(value.GetLocation(), value);
    }

    private PathSegment Pop()
    {
        // Returns the schema that was current and makes the next outer one current again. Once the
        // stack is empty, as after the root or after a schema built during resolution, the current
        // schema is null.
        PathSegment poppedSchema = _currentSchema;
        _stack.RemoveAt(_stack.Count - 1);
        _currentSchema = _stack.LastOrDefault();
        return poppedSchema;
    }

    private PathSegment CurrentSchema
    {
        get { return _currentSchema; }
    }

    internal PathSegment Build(JsonReader reader)
    {
        Node2 schemaToken = Node2.ReadFrom(reader);
        _rootSchema = schemaToken as ObjectNode;

        // References are resolved only after the whole tree is built and registered, so a
        // reference can name a schema that appears later in the document.
        PathSegment schema = BuildSchema(schemaToken);
        ResolveReferences(schema);
        return schema;
    }

    private string UnescapeReference(string reference)
    {
        // Percent-decoding runs first, and the two replacements then apply to the decoded text.
        return Uri.UnescapeDataString(reference)
            .Replace(StringTable.Lookup(1354086174), StringTable.Lookup(1354069760))
            .Replace(StringTable.Lookup(1354086167), StringTable.Lookup(1354086152));
    }

    private PathSegment ResolveReferences(PathSegment schema)
    {
        if (schema.GetDeferredReference() != null)
        {
            string reference = schema.GetDeferredReference();
            // Only references starting with the location prefix, the same prefix BuildSchema puts
            // on every location, are unescaped and may be followed as paths. Any other reference
            // must match a registry name as written.
            bool locationReference = reference.StartsWith(StringTable.Lookup(1354086144), StringComparison.Ordinal);
            if (locationReference)
            {
                reference = UnescapeReference(reference);
            }

            PathSegment resolvedSchema = _resolver.FindByName(reference);
            if (resolvedSchema == null)
            {
                if (locationReference)
                {
                    // The raw reference is split before each part is unescaped, so a
                    // percent-encoded slash stays inside its segment. For example, "#/a/0" gives
                    // the parts "a" and "0": the root's property a is taken, and then, if that is
                    // an array, its element 0.
                    string[] escapedParts = schema.GetDeferredReference().TrimStart('#').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    Node2 currentToken = _rootSchema;
                    foreach (string escapedPart in escapedParts)
                    {
                        string part = UnescapeReference(escapedPart);

                        if (currentToken.Type == JTokenType.Object)
                        {
                            currentToken = currentToken[part];
                        }
                        else if (currentToken.Type == JTokenType.Array || currentToken.Type == JTokenType.Constructor)
                        {
                            int index;
                            // An index that does not parse, is negative or is past the end ends
                            // the walk with no token, which leads to the exception below.
                            if (int.TryParse(part, out index) && index >= 0 && index < currentToken.Count())
                            {
                                currentToken = currentToken[index];
                            }
                            else
                            {
                                currentToken = null;
                            }
                        }

                        if (currentToken == null)
                        {
                            break;
                        }
                    }

                    if (currentToken != null)
                    {
                        // Building the found token returns the schema already built at that
                        // location if one exists; otherwise it creates and registers a new one.
                        resolvedSchema = BuildSchema(currentToken);
                    }
                }

                if (resolvedSchema == null)
                {
                    // Reached when neither the registry name nor the path walk finds a target.
                    throw new ProxyException(MessageFormatter.FormatWith(StringTable.Lookup(1354085624), CultureInfo.InvariantCulture, schema.GetDeferredReference()));
                }
            }

            schema = resolvedSchema;
        }

        // When IsResolved() is true the schema is returned as it is, and its children are not resolved
        // again.
        if (schema.IsResolved())
        {
            return schema;
        }

        // Marking the schema before visiting its children ends the recursion when the same schema
        // is reached again, for instance through a reference back to an ancestor. The second visit
        // returns the object unchanged.
        schema.SetResolved(true);

        if (schema.GetExtended() != null)
        {
            for (int i = 0; i < schema.GetExtended().Count; i++)
            {
                // Each child slot is overwritten with its resolved form, so placeholders are
                // replaced in place throughout the tree.
                schema.GetExtended()[i] = ResolveReferences(schema.GetExtended()[i]);
            }
        }

        if (schema.GetItems() != null)
        {
            for (int i = 0; i < schema.GetItems().Count; i++)
            {
                schema.GetItems()[i] = ResolveReferences(schema.GetItems()[i]);
            }
        }

        if (schema.GetAdditionalItems() != null)
        {
            schema.SetAdditionalItems(ResolveReferences(schema.GetAdditionalItems()));
        }

        if (schema.GetProperties() != null)
        {
            // Entries are copied with ToList, so the loop runs over the copy while the results are
            // written back into the dictionary.
            foreach (KeyValuePair<string, PathSegment> property in schema.GetProperties().ToList())
            {
                schema.GetProperties()[property.Key] = ResolveReferences(property.Value);
            }
        }

        if (schema.GetPatternProperties() != null)
        {
            foreach (KeyValuePair<string, PathSegment> patternProperty in schema.GetPatternProperties().ToList())
            {
                schema.GetPatternProperties()[patternProperty.Key] = ResolveReferences(patternProperty.Value);
            }
        }

        if (schema.GetAdditionalProperties() != null)
        {
            schema.SetAdditionalProperties(ResolveReferences(schema.GetAdditionalProperties()));
        }

        return schema;
    }

    private PathSegment BuildSchema(Node2 token)
    {
        ObjectNode schemaObject = token as ObjectNode;
        if (schemaObject == null)
        {
            // Any non-object throws here, including a non-object value found under properties,
            // items or extends.
            throw ProxyException.Create(token, token.GetPath(), MessageFormatter.FormatWith(StringTable.Lookup(1354085576), CultureInfo.InvariantCulture, token.Type));
        }

        Node2 referenceToken;
        // A placeholder is returned without reading the object's other keys. It is neither pushed
        // nor registered and gets no location.
        if (schemaObject.TryGetValue(StringTable.Lookup(1354069929), out referenceToken))
        {
            PathSegment deferredSchema = new PathSegment();
            deferredSchema.SetDeferredReference((string)referenceToken);
            return deferredSchema;
        }

        // The location comes from the token's path: dots and opening brackets become slashes, so a
        // path a.b becomes a/b. A non-empty path then gets a separator in front, and every
        // location, even the root's empty path, starts with the prefix that ResolveReferences
        // checks for.
        string location = token.GetPath().Replace('.', '/').Replace('[', '/').Replace(StringTable.Lookup(1354085516), string.Empty);
        if (!MessageFormatter.IsNullOrEmpty(location))
        {
            location = string.Concat(StringTable.Lookup(1354069760), location);
        }
        location = string.Concat(StringTable.Lookup(1354086144), location);

        PathSegment existingSchema;
        // A token built once, whether first reached directly or through a location reference,
        // gives back the existing schema instead of a duplicate.
        if (_documentSchemas.TryGetValue(location, out existingSchema))
        {
            return existingSchema;
        }

        PathSegment schema = new PathSegment();
        schema.SetLocation(location);
        // Pushing before the keys are read makes this schema the target of every CurrentSchema
        // call. Nested BuildSchema calls push and pop their own schema, leaving this one current
        // again.
        Push(schema);

        ProcessSchemaProperties(schemaObject);

        return Pop();
    }

    private void ProcessSchemaProperties(ObjectNode schemaObject)
    {
        // Each key is compared against the string table values in turn, and a key matching none is
        // ignored. Typed values are read with explicit conversions of the value node.
        foreach (KeyValuePair<string, Node2> property in schemaObject)
        {
            string key = property.Key;
            Node2 value = property.Value;

            if (key == StringTable.Lookup(1354072390))
                CurrentSchema.SetType(ProcessType(value));
            else if (key == StringTable.Lookup(1354085697))
                CurrentSchema.SetDisallowedType(ProcessType(value));
            else if (key == StringTable.Lookup(1354085508))
                CurrentSchema.SetId((string)value);
            else if (key == StringTable.Lookup(1354085501))
                CurrentSchema.SetText1((string)value);
            else if (key == StringTable.Lookup(1354085489))
                CurrentSchema.SetText2((string)value);
            else if (key == StringTable.Lookup(1354068706))
                CurrentSchema.SetText3((string)value);
            else if (key == StringTable.Lookup(1354085864))
                CurrentSchema.SetText4((string)value);
            else if (key == StringTable.Lookup(1354085642))
                CurrentSchema.SetText5((string)value);
            else if (key == StringTable.Lookup(1354085475))
                CurrentSchema.SetProperties(ProcessProperties(value));
            else if (key == StringTable.Lookup(1354085393))
                CurrentSchema.SetPatternProperties(ProcessProperties(value));
            else if (key == StringTable.Lookup(1354085452))
                ProcessItems(value);
            else if (key == StringTable.Lookup(1354085440))
                ProcessAdditionalProperties(value);
            else if (key == StringTable.Lookup(1354085419))
                ProcessAdditionalItems(value);
            else if (key == StringTable.Lookup(1354085119))
                ProcessEnum(value);
            else if (key == StringTable.Lookup(1354085106))
                ProcessExtends(value);
            else if (key == StringTable.Lookup(1354085881))
                CurrentSchema.SetFlag0(new bool?((bool)value));
            else if (key == StringTable.Lookup(1354085659))
                CurrentSchema.SetFlag1(new bool?((bool)value));
            else if (key == StringTable.Lookup(1354085670))
                CurrentSchema.SetFlag2(new bool?((bool)value));
            else if (key == StringTable.Lookup(1354085827))
                CurrentSchema.SetFlag3(new bool?((bool)value));
            else if (key == StringTable.Lookup(1354085802))
                CurrentSchema.SetFlag4(new bool?((bool)value));
            else if (key == StringTable.Lookup(1354085088))
                CurrentSchema.SetUniqueItems((bool)value);
            else if (key == StringTable.Lookup(1354085719))
                CurrentSchema.SetNumber0(new double?((double)value));
            else if (key == StringTable.Lookup(1354085855))
                CurrentSchema.SetNumber1(new double?((double)value));
            else if (key == StringTable.Lookup(1354085837))
                CurrentSchema.SetNumber2(new double?((double)value));
            else if (key == StringTable.Lookup(1354085761))
                CurrentSchema.SetCount0(new int?((int)value));
            else if (key == StringTable.Lookup(1354085777))
                CurrentSchema.SetCount1(new int?((int)value));
            else if (key == StringTable.Lookup(1354085728))
                CurrentSchema.SetCount2(new int?((int)value));
            else if (key == StringTable.Lookup(1354085745))
                CurrentSchema.SetCount3(new int?((int)value));
            else if (key == StringTable.Lookup(1354085680))
                CurrentSchema.SetDefaultValue(value.DeepClone());
        }
    }

    private void ProcessExtends(Node2 token)
    {
        // A single value, or each element of an array, is built as a schema. An empty array leaves
        // the extended list unset, because SetExtended runs only when at least one schema was
        // built.
        IList<PathSegment> schemas = new List<PathSegment>();

        if (token.Type == JTokenType.Array)
        {
            foreach (Node2 schemaObject in token)
            {
                schemas.Add(BuildSchema(schemaObject));
            }
        }
        else
        {
            PathSegment schema = BuildSchema(token);
            if (schema != null)
            {
                schemas.Add(schema);
            }
        }

        if (schemas.Count > 0)
        {
            CurrentSchema.SetExtended(schemas);
        }
    }

    private void ProcessEnum(Node2 token)
    {
        if (token.Type != JTokenType.Array)
        {
            throw ProxyException.Create(token, token.GetPath(), MessageFormatter.FormatWith(StringTable.Lookup(1354085074), CultureInfo.InvariantCulture, token.Type));
        }

        // A new list replaces any earlier enum values before the elements are copied in.
        CurrentSchema.SetEnumValues(new List<Node2>());

        foreach (Node2 enumValue in token)
        {
            // Values are deep-cloned, so the schema does not hold nodes of the parsed document.
            CurrentSchema.GetEnumValues().Add(enumValue.DeepClone());
        }
    }

    private void ProcessAdditionalProperties(Node2 token)
    {
        // A boolean only sets the allow flag. Any other value must be a schema object, since
        // BuildSchema throws for non-objects.
        if (token.Type == JTokenType.Boolean)
        {
            CurrentSchema.SetAllowAdditionalProperties((bool)token);
        }
        else
        {
            CurrentSchema.SetAdditionalProperties(BuildSchema(token));
        }
    }

    private void ProcessAdditionalItems(Node2 token)
    {
        if (token.Type == JTokenType.Boolean)
        {
            CurrentSchema.SetAllowAdditionalItems((bool)token);
        }
        else
        {
            // As with additional properties, a non-boolean value is built as a nested schema.
            CurrentSchema.SetAdditionalItems(BuildSchema(token));
        }
    }

    private IDictionary<string, PathSegment> ProcessProperties(Node2 token)
    {
        IDictionary<string, PathSegment> properties = new Dictionary<string, PathSegment>();

        // A non-object value throws. Each property name may appear once, and a repeated name
        // throws instead of replacing the earlier schema.
        if (token.Type != JTokenType.Object)
        {
            throw ProxyException.Create(token, token.GetPath(), MessageFormatter.FormatWith(StringTable.Lookup(1354085009), CultureInfo.InvariantCulture, token.Type));
        }

        foreach (NamedNode propertyToken in token)
        {
            if (properties.ContainsKey(propertyToken.GetName()))
            {
                throw new ProxyException(MessageFormatter.FormatWith(StringTable.Lookup(1354084943), CultureInfo.InvariantCulture, propertyToken.GetName()));
            }

            properties.Add(propertyToken.GetName(), BuildSchema(propertyToken.GetValue()));
        }

        return properties;
    }

    private void ProcessItems(Node2 token)
    {
        // The items list is set before the type check, so a value of the wrong type throws after
        // leaving an empty list on the schema.
        CurrentSchema.SetItems(new List<PathSegment>());

        switch (token.Type)
        {
            // An object gives a single schema with the positional flag off; an array gives one
            // schema per element with the flag on.
            case JTokenType.Object:
                CurrentSchema.GetItems().Add(BuildSchema(token));
                CurrentSchema.SetPositionalItems(false);
                break;
            case JTokenType.Array:
                CurrentSchema.SetPositionalItems(true);
                foreach (Node2 schemaToken in token)
                {
                    CurrentSchema.GetItems().Add(BuildSchema(schemaToken));
                }
                break;
            default:
                throw ProxyException.Create(token, token.GetPath(), MessageFormatter.FormatWith(StringTable.Lookup(1354084886), CultureInfo.InvariantCulture, token.Type));
        }
    }

    private JsonSchemaType? ProcessType(Node2 token)
    {
        switch (token.Type)
        {
            case JTokenType.Array:
                // Types in an array are OR-ed as flags starting from None, so two names give the
                // union of their two flags and an empty array gives None.
                JsonSchemaType? allowedTypes = JsonSchemaType.None;

                foreach (Node2 typeToken in token)
                {
                    if (typeToken.Type != JTokenType.String)
                    {
                        throw ProxyException.Create(typeToken, typeToken.GetPath(), MessageFormatter.FormatWith(StringTable.Lookup(1354085347), CultureInfo.InvariantCulture, token.Type));
                    }

                    allowedTypes = allowedTypes | ParseSchemaType((string)typeToken);
                }

                return allowedTypes;
            case JTokenType.String:
                return ParseSchemaType((string)token);
            default:
                throw ProxyException.Create(token, token.GetPath(), MessageFormatter.FormatWith(StringTable.Lookup(1354085290), CultureInfo.InvariantCulture, token.Type));
        }
    }

    internal static JsonSchemaType ParseSchemaType(string type)
    {
        JsonSchemaType schemaType;
        // A name missing from TypeNameMap.TypeMap throws rather than falling back to a default.
        if (!TypeNameMap.TypeMap.TryGetValue(type, out schemaType))
        {
            throw new ProxyException(MessageFormatter.FormatWith(StringTable.Lookup(1354085226), CultureInfo.InvariantCulture, type));
        }

        return schemaType;
    }

    internal static string ToSchemaName(JsonSchemaType type)
    {
        // The holder captures the type for the predicate. A combined flag value with no map entry
        // of its own makes Single throw, as does a value listed under two names.
        SchemaTypeHolder holder = new SchemaTypeHolder();
        holder.SchemaType = type;
        // Single throws unless exactly one map entry satisfies MatchesSchemaType.
        return TypeNameMap.TypeMap.Single(holder.MatchesSchemaType).Key;
    }

    private sealed partial class SchemaTypeHolder
    {
        public JsonSchemaType SchemaType;

        internal bool MatchesSchemaType(KeyValuePair<string, JsonSchemaType> entry)
        {
            return entry.Value == SchemaType;
        }
    }
}
