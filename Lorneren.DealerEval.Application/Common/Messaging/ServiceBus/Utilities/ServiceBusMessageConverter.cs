/*
 * Polymorphic System.Text.Json converter for queue messages. Read buffers the JSON object, reads
 * its "MessageType" string and deserialises the whole object as the concrete class with that
 * simple name. Write serialises through the value's runtime type, so subclass properties,
 * MessageType included, are written out, and Read can pick the same type again.
 */
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using Lorneren.DealerEval.Application.Common.Messaging.ServiceBus.Interfaces;

namespace Lorneren.DealerEval.Application.Common.Messaging.ServiceBus.Utilities;

public class ServiceBusMessageConverter<T> : JsonConverter<T>
    where T : IServiceBusMessage
{
    private readonly IEnumerable<Type> _types;

    public ServiceBusMessageConverter()
    {
        var baseType = typeof(T);
        // This query is deferred, so every Read scans all loaded assemblies again, including
        // assemblies loaded after construction.
        _types = AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(s => s.GetTypes())
            .Where(p => baseType.IsAssignableFrom(p) && p is { IsClass: true, IsAbstract: false });
    }

    public override T Read(ref Utf8JsonReader reader, Type typeToConvert,
        JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject)
        {
            throw new JsonException();
        }

        using (var jsonDocument = JsonDocument.ParseValue(ref reader))
        {
            // The property name must be exactly "MessageType", since TryGetProperty is
            // case-sensitive; a missing property, a non-object token or an unknown type name all
            // throw JsonException.
            if (!jsonDocument.RootElement.TryGetProperty(nameof(ServiceBusMessage.MessageType), out var typeProperty))
            {
                throw new JsonException();
            }

            // Matching uses the simple class name, so if two loaded types share a name, the first
            // one found wins.
            var type = _types.FirstOrDefault(x => x.Name == typeProperty.GetString());
            if (type == null)
            {
                throw new JsonException();
            }

            return (T)JsonSerializer.Deserialize(jsonDocument.RootElement.GetRawText(), type, options)!;
        }
    }

    public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
    {
        JsonSerializer.Serialize(writer, (object)value, options);
    }
}
