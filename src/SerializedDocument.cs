/*
 * Holds a JSON value as raw text. The text is captured by writing the reader's current token, with
 * all its children for an object or array, into a string through a Newtonsoft JsonTextWriter in
 * invariant culture. The sync and async versions differ only in the write call, and Clone copies
 * through the copy constructor.
 */
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

internal sealed partial class SerializedDocument : RawValueNode
{
    public SerializedDocument(string rawJson) : base(rawJson)
    {
    }

    public SerializedDocument(SerializedDocument other) : base(other)
    {
    }

    public static async Task<SerializedDocument> SerializeAsync(JsonReader runner, CancellationToken cancellationToken)
    {
        using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
        using (Newtonsoft.Json.JsonTextWriter writer = new Newtonsoft.Json.JsonTextWriter(stringWriter))
        {
            // ConfigureAwait(false) keeps the continuation off the caller's context. The string is
            // taken inside the using blocks, before the writers are disposed.
            await writer.WriteTokenAsync(runner, cancellationToken).ConfigureAwait(false);
            return new SerializedDocument(stringWriter.ToString());
        }
    }

    public static SerializedDocument Serialize(JsonReader runner)
    {
        using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
        using (Newtonsoft.Json.JsonTextWriter writer = new Newtonsoft.Json.JsonTextWriter(stringWriter))
        {
            writer.WriteToken(runner);
            return new SerializedDocument(stringWriter.ToString());
        }
    }

    internal override Node2 Clone()
    {
        return new SerializedDocument(this);
    }
}
