/*
 * Abstract base for System.Text.Json converters of aggregates; it keeps the controller type that
 * subclasses hand to new aggregates and offers small read and write helpers.
 */
using ConfigurationEditor.Application.Domain;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ConfigurationEditor.DAL.Serialization;

internal abstract class BaseComponentJsonConverter<T>(Type controllerType) : JsonConverter<T>
    where T : IAggregate
{
    protected readonly Type _controllerType = controllerType;

    /// <summary>
    /// Writes propertyName: { Value: value }, nesting the string one level deep.
    /// </summary>
    protected void WriteComplextObject(Utf8JsonWriter writer, string value, string propertyName, int propertyId)
    {
        writer.WritePropertyName(propertyName);
        writer.WriteStartObject();
        writer.WriteString("Value", value);
        writer.WriteEndObject();
    }

    protected string ReadSimpleObject(JsonElement root, string key)
    {
        // Yields string.Empty when key is absent.
        var readValue = string.Empty;
        if(root.TryGetProperty(key, out var value))
            readValue = value.GetString();

        return readValue;
    }
}
