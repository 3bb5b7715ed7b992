/*
 * Builds exceptions tied to a key: Create formats the message with that key through
 * MessageFormatter2 and stores the key, while FromContext uses a JsonWriter's Path as the key.
 */
using System;

#nullable enable

[ Serializable, ]
internal sealed class ResourceException
    :
    ProxyException
{
    readonly string? resourceKey;

    public ResourceException ( string message, string key, Exception? inner )
        :
        base ( message, inner )
    {
        resourceKey = key;
    }

    public string? GetResourceKey ( )
    {
        var self = this;
        return self.resourceKey;
    }

    internal static ResourceException FromContext ( JsonWriter writer, string message, Exception? inner )
    {
        var source = writer;
        // The writer's current Path becomes the resource key.
        return Create ( source.Path, message, inner );
    }

    internal static ResourceException Create ( string key, string message, Exception? inner )
    {
        // The formatted text, not the raw message, is what reaches the base constructor.
        message = MessageFormatter2.FormatMessage ( null, key, message );

        return new ( message, key, inner );
    }
} // class ResourceException

#nullable disable
