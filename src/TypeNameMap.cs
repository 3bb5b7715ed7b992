using System.Collections.Generic;
using Newtonsoft.Json.Schema;

internal static class TypeNameMap
{
    /// <summary>
    /// The type names a schema's type keyword takes.
    /// </summary>
    public static readonly IDictionary<string, JsonSchemaType> TypeMap = new Dictionary<string, JsonSchemaType>
    {
        { "string", JsonSchemaType.String },
        { "object", JsonSchemaType.Object },
        { "integer", JsonSchemaType.Integer },
        { "number", JsonSchemaType.Float },
        { "null", JsonSchemaType.Null },
        { "boolean", JsonSchemaType.Boolean },
        { "array", JsonSchemaType.Array },
        { "any", JsonSchemaType.Any }
    };
}
