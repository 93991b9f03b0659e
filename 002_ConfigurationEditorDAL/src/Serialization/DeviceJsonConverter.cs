/*
 * Converts a DeviceAggregate to and from a JSON object of flat header fields, an Algorithm object,
 * a ParameterTree of Catalogues and a ConnectionSettings block. Reading builds a new aggregate
 * from the root, deserializes catalogues with the same options, copies header fields into
 * Parameters, then applies connection settings. Writing first lets non-empty Parameters values
 * override the aggregate's header fields, then writes members in a fixed order. The aggregate and
 * its Parameters thus hold copies of the same header data, reconciled in each direction.
 */
using ConfigurationEditor.Application.Domain;
using ConfigurationEditor.DeviceCommunication;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ConfigurationEditor.DAL.Serialization;

internal class DeviceJsonConverter(Type controllerType) : BaseComponentJsonConverter<DeviceAggregate>(controllerType)
{
    // Чтение JSON → DeviceAggregate
    public override DeviceAggregate Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        // The document is disposed at the end of Read, so every JsonElement taken from root must
        // be used before returning.
        using var doc = JsonDocument.ParseValue(ref reader);
        var root = doc.RootElement;

        var aggregate = new DeviceAggregate(_controllerType);
        // Each header field keeps the aggregate's constructed value when the key is missing or not
        // of the expected JSON kind.
        aggregate.Name = JsonHelpers.ReadString(root, "DeviceName") ?? aggregate.Name;
        aggregate.FirmwareVersion = JsonHelpers.ReadString(root, "FirmwareVersion") ?? aggregate.FirmwareVersion;
        aggregate.FactoryNumber = JsonHelpers.ReadString(root, "FactoryNum") ?? aggregate.FactoryNumber;
        aggregate.Id = JsonHelpers.ReadString(root, "ID") ?? aggregate.Id;
        aggregate.IpAddress = JsonHelpers.ReadString(root, "IpAddr") ?? aggregate.IpAddress;
        aggregate.HasPassword = JsonHelpers.ReadBool(root, "HasPasswd") ?? aggregate.HasPassword;

        // Алгоритм (может отсутствовать)
        var algOpt = JsonHelpers.ReadObject(root, "Algorithm");
        // Without an Algorithm object the aggregate keeps its constructed algorithm; with one, any
        // missing member becomes an empty string.
        if (algOpt is not null)
        {
            var algorithm = algOpt.Value;
            var name = JsonHelpers.ReadString(algorithm, "Name") ?? string.Empty;
            var group = JsonHelpers.ReadString(algorithm, "Group") ?? string.Empty;
            var number = JsonHelpers.ReadString(algorithm, "Number") ?? string.Empty;
            var version = JsonHelpers.ReadString(algorithm, "Version") ?? string.Empty;
            aggregate.Algorithm = new DeviceAlgorithm(name, group, number, version);
        }

        // Помечаем, что данные неполные, пока не прочитана структура параметров
        aggregate.IncompleteData = true;

        var paramTreeOpt = JsonHelpers.ReadObject(root, "ParameterTree");

        if (paramTreeOpt is not null)
        {
            // Читаем Catalogues напрямую из JSON
            if (paramTreeOpt.Value.TryGetProperty("Catalogues", out var catsElement) &&
                catsElement.ValueKind == JsonValueKind.Array &&
                catsElement.GetArrayLength() > 0)
            {
                // Catalogues are replaced only when the array is present and non-empty; otherwise
                // IncompleteData stays true and Parameters keeps its prior value.
                var cats = new List<ParameterCatalogue>();
                var skipped = false;
                foreach (var catElem in catsElement.EnumerateArray())
                {
                    // A catalogue that fails to deserialize is skipped, so one bad entry doesn't
                    // stop the load; the data then stays marked incomplete.
                    try
                    {
                        // Each element's raw text is deserialized with the same options, so
                        // converters registered there apply; a null result is dropped without
                        // marking the data incomplete.
                        var cat = JsonSerializer.Deserialize<ParameterCatalogue>(catElem.GetRawText(), options);
                        if (cat != null)
                            cats.Add(cat);
                    }
                    catch (Exception)
                    {
                        skipped = true;
                    }
                }

                aggregate.Parameters = new DeviceParameters { Catalogues = cats };
                // Example: three catalogues with one failing gives two in Parameters and
                // IncompleteData true.
                aggregate.IncompleteData = skipped;
            }
        }

        // Runs after Parameters may have been replaced above, so the new Parameters object
        // receives the header values just read.
        SyncAggregateToParameters(aggregate);

        // Connection settings are applied last, so for TCP an IpAddr inside ConnectionSettings
        // overrides the root IpAddr read above.
        ConnectionSettingsJsonHelper.ReadInto(aggregate, root);

        return aggregate;
    }

    public override void Write(Utf8JsonWriter writer, DeviceAggregate value, JsonSerializerOptions options)
    {
        // Синхронизируем агрегат с параметрами перед записью
        SyncParametersToAggregate(value);

        writer.WriteStartObject();

        writer.WriteString("DeviceName", value.Name);
        writer.WriteString("FirmwareVersion", value.FirmwareVersion);
        writer.WriteString("FactoryNum", value.FactoryNumber);
        writer.WriteString("ID", value.Id);
        writer.WriteString("IpAddr", value.IpAddress);

        writer.WriteBoolean("HasPasswd", value.HasPassword);

        writer.WritePropertyName("Algorithm");
        writer.WriteStartObject();
        writer.WriteString("Name", value.Algorithm.Name);
        writer.WriteString("Group", value.Algorithm.Group);
        writer.WriteString("Number", value.Algorithm.Number);
        writer.WriteString("Version", value.Algorithm.Version);
        writer.WriteEndObject();

        writer.WritePropertyName("ParameterTree");
        writer.WriteStartObject();

        writer.WriteStartArray("Catalogues");
        foreach (var catalog in value.Parameters.Catalogues)
            JsonSerializer.Serialize(writer, catalog, options);
        writer.WriteEndArray();

        writer.WriteEndObject();

        ConnectionSettingsJsonHelper.Write(writer, value);
        writer.WriteEndObject();

    }
    /// <summary>
    /// Copies header fields from the aggregate into its Parameters, overwriting them even with null
    /// or empty values.
    /// </summary>
    private void SyncAggregateToParameters(DeviceAggregate aggregate)
    {
        aggregate.Parameters.DeviceName = aggregate.Name;
        aggregate.Parameters.FirmwareVersion = aggregate.FirmwareVersion;
        aggregate.Parameters.SerialNumber = aggregate.FactoryNumber;
        aggregate.Parameters.DeviceId = aggregate.Id;
        aggregate.Parameters.HasPassword = aggregate.HasPassword;
        aggregate.Parameters.Algorithm = aggregate.Algorithm;
    }
    /// <summary>
    /// Inverse of the sync above, used before writing: empty or null Parameters strings never
    /// overwrite aggregate fields, while HasPassword is always copied and Algorithm is updated in
    /// place from Parameters.
    /// </summary>
    private void SyncParametersToAggregate(DeviceAggregate aggregate)
    {
        if (!string.IsNullOrEmpty(aggregate.Parameters.DeviceName))
            aggregate.Name = aggregate.Parameters.DeviceName;
        if (!string.IsNullOrEmpty(aggregate.Parameters.FirmwareVersion))
            aggregate.FirmwareVersion = aggregate.Parameters.FirmwareVersion;
        if (!string.IsNullOrEmpty(aggregate.Parameters.SerialNumber))
            aggregate.FactoryNumber = aggregate.Parameters.SerialNumber;
        if (!string.IsNullOrEmpty(aggregate.Parameters.DeviceId))
            aggregate.Id = aggregate.Parameters.DeviceId;
        aggregate.HasPassword = aggregate.Parameters.HasPassword;
        aggregate.Algorithm.Update(aggregate.Parameters.Algorithm);
    }
}
