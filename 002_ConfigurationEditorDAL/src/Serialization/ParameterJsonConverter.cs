/*
 * Converts Parameter objects to and from JSON objects whose "$type" string selects one of twelve
 * concrete parameter classes. Write emits the discriminator, the shared fields, a nested
 * modbusInfo object, type-specific values and isModified. Read builds the instance from the
 * discriminator and fills fields by hand through lenient getters that return null or a default on
 * missing or mistyped values. Enum options and converter info go back through JsonSerializer with
 * the caller's options, so both directions depend on the same registered converters and naming
 * policy. Read turns any failure into an empty StringParameter instead of throwing.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using ConfigurationEditor.DeviceCommunication;

namespace ConfigurationEditor.DAL.Serialization;

/// <summary>
/// Custom JsonConverter to handle polymorphic serialization of Parameter and its derived classes.
/// Handles $type discriminator to reconstruct correct runtime type.
/// </summary>
internal class ParameterJsonConverter : JsonConverter<Parameter>
{
    /// <summary>
    /// Every exception is caught at the end, so an unknown or missing $type, a malformed field or a
    /// cast failure all yield a blank StringParameter, and the JsonException raised here never
    /// leaves the method.
    /// </summary>
    public override Parameter Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        Parameter? result = null;

        try
        {
            // Parse the current JSON value into a document.
            using var doc = JsonDocument.ParseValue(ref reader);
            // Working on a parsed document lets properties be looked up by name in any order, so
            // the discriminator need not come first.
            var root = doc.RootElement;

            if (!root.TryGetProperty("$type", out var typeProp))
                throw new JsonException("Missing $type discriminator");

            // A JSON null gives null and hits the default arm, while a number or object makes
            // GetString throw; both end in the catch below.
            var typeName = typeProp.GetString();

            // Determine concrete type and create instance
            result = typeName switch
            {
                "unsigned" => new UnsignedParameter(),
                "signed" => new SignedParameter(),
                "float" => new FloatParameter(),
                "floatFixPoint" => new FloatFixPointParameter(),
                "dateTime" => new DateTimeParameter(),
                "date" => new DateParameter(),
                "time" => new TimeParameter(),
                "string" => new StringParameter(),
                "stream" => new StreamParameter(),
                "ipAddress" => new IpAddressParameter(),
                "bool" => new BoolParameter(),
                "enum" => new EnumParameter(),
                _ => throw new JsonException($"Unknown parameter type: {typeName}")
            };

            // Deserialize base Parameter properties manually
            result.Uid = GetString(root, "uid") ?? string.Empty;
            result.Name = GetString(root, "name") ?? string.Empty;
            // accessRights is read as the int that Write emits; a missing or null value gives
            // default(AccessRights).
            result.AccessRights = GetEnum<AccessRights>(root, "accessRights");
            result.Suffix = GetString(root, "suffix") ?? string.Empty;
            result.DesiredView = GetString(root, "desiredView") ?? string.Empty;
            // orderNumber falls back to 0 when absent, null or out of Int32 range, matching Write,
            // which writes 0 for a null OrderNumber.
            result.OrderNumber = GetInt(root, "orderNumber") ?? 0;

            // ModbusInfo is only set when present
            if (root.TryGetProperty("modbusInfo", out var modbusEl))
            {
                // When modbusInfo is absent, ModbusInfo keeps the value the new instance started
                // with.
                result.ModbusInfo = new ModbusDescriptor
                {
                    Address = GetString(modbusEl, "address") ?? string.Empty,
                    SizeBytes = GetInt(modbusEl, "sizeBytes") ?? 0
                };
            }

            // Deserialize type-specific properties
            DeserializeSpecific(result, root, options);
        }
        catch (Exception)
        {
            // If anything fails, return a default safe instance rather than crashing the app.
            return new StringParameter();
        }

        return result;
    }

    private void DeserializeSpecific(Parameter parameter, JsonElement root, JsonSerializerOptions options)
    {
        switch (parameter)
        {
            // Values, min and max are kept as strings; a numeric JSON value reads as null because
            // GetString accepts only string kinds.
            case RangedParameter ranged:
                // RangedParameter base assignments
                ranged.DeviceValue = GetString(root, "deviceValue");
                ranged.PreparedValue = GetString(root, "preparedValue");
                ranged.DefaultValue = GetString(root, "defaultValue");
                ranged.MinValue = GetString(root, "minValue");
                ranged.MaxValue = GetString(root, "maxValue");

                // Subclass specifics
                if (parameter is FloatFixPointParameter floatFixPoint)
                {
                    floatFixPoint.FixPointPosition = GetInt(root, "fixPointPosition") ?? 0;
                }
                break;

            // Prepared and default values fall back to empty strings, while DeviceValue and
            // EncodingCode stay null when missing, as Write omits encodingCode when it has no
            // value.
            case StringBasedParameter stringBased:
                stringBased.DeviceValue = GetString(root, "deviceValue");
                stringBased.PreparedValue = GetString(root, "preparedValue") ?? string.Empty;
                stringBased.DefaultValue = GetString(root, "defaultValue") ?? string.Empty;
                stringBased.EncodingCode = GetInt(root, "encodingCode");
                break;

            // Each value is null when missing or not a JSON boolean, so a "true" string reads as
            // null.
            case BoolParameter boolP:
                boolP.DeviceValue = GetBool(root, "deviceValue");
                boolP.PreparedValue = GetBool(root, "preparedValue");
                boolP.DefaultValue = GetBool(root, "defaultValue");
                break;

            case EnumParameter enumP:
                enumP.EncodingCode = GetInt(root, "encodingCode");

                // Options must be filled before the three selections below, which look options up
                // by their Value.
                if (root.TryGetProperty("options", out var optionsEl))
                {
                    // Options are read with the caller's options, as Write writes them
                    enumP.Options = JsonSerializer.Deserialize<List<EnumOption>>(optionsEl.GetRawText(), options) ?? [];
                }

                // With options whose values are 1 and 2 and deviceValue 2, SelectedDeviceOption
                // becomes the option with Value 2; a value with no matching option, such as 7,
                // gives null, as does a missing value.
                var deviceOptVal = GetInt(root, "deviceValue");
                var preparedOptVal = GetInt(root, "preparedValue");
                var defaultOptVal = GetInt(root, "defaultValue");

                enumP.SelectedDeviceOption = deviceOptVal.HasValue ? enumP.Options.FirstOrDefault(o => o.Value == deviceOptVal.Value) : null;
                enumP.PreparedValue = preparedOptVal.HasValue
                    ? enumP.Options.FirstOrDefault(o => o.Value == preparedOptVal.Value)
                    : null;
                enumP.DefaultOption = defaultOptVal.HasValue ? enumP.Options.FirstOrDefault(o => o.Value == defaultOptVal.Value) : null;

                // Deserialize EnumConverterInfo safely using parent options
                if (root.TryGetProperty("converterInfo", out var converterEl))
                {
                    // Uses the caller's options so registered converters and camel-case naming
                    // apply, as for the options list above.
                    enumP.ConverterInfo = JsonSerializer.Deserialize<EnumConverterInfo>(converterEl.GetRawText(), options);
                }
                break;
        }
    }

    /// <summary>
    /// Read looks properties up by name, so the order written here does not matter to it;
    /// isModified is written but Read does not look it up.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, Parameter value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();

        string typeStr = value switch
        {
            UnsignedParameter => "unsigned",
            SignedParameter => "signed",
            FloatParameter => "float",
            FloatFixPointParameter => "floatFixPoint",
            DateTimeParameter => "dateTime",
            DateParameter => "date",
            TimeParameter => "time",
            StringParameter => "string",
            StreamParameter => "stream",
            IpAddressParameter => "ipAddress",
            BoolParameter => "bool",
            EnumParameter => "enum",
            _ => throw new JsonException($"Unknown type: {value.GetType()}")
        };

        writer.WriteString("$type", typeStr);

        writer.WriteString("uid", value.Uid);
        writer.WriteString("name", value.Name);
        // AccessRights goes out as its numeric value, which GetEnum casts back.
        writer.WriteNumber("accessRights", (int)value.AccessRights);
        writer.WriteString("suffix", value.Suffix);
        writer.WriteString("desiredView", value.DesiredView);
        writer.WriteNumber("orderNumber", value.OrderNumber ?? 0);

        // Nested modbusInfo
        writer.WritePropertyName("modbusInfo");
        // modbusInfo is always written and ModbusInfo is dereferenced without a null check, so
        // every parameter passed in needs one set.
        writer.WriteStartObject();
        writer.WriteString("address", value.ModbusInfo.Address);
        writer.WriteNumber("sizeBytes", value.ModbusInfo.SizeBytes);
        writer.WriteEndObject();

        SerializeSpecific(writer, value, options);

        writer.WriteBoolean("isModified", value.IsModified);

        writer.WriteEndObject();
    }

    private void SerializeSpecific(Utf8JsonWriter writer, Parameter parameter, JsonSerializerOptions options)
    {
        switch (parameter)
        {
            // The three values go out through ToString, so whatever they hold is stored as JSON
            // text, which the string-only reader accepts back.
            case RangedParameter ranged:
                WriteStringOrNull(writer, "deviceValue", ranged.DeviceValue?.ToString());
                WriteStringOrNull(writer, "preparedValue", ranged.PreparedValue?.ToString());
                WriteStringOrNull(writer, "defaultValue", ranged.DefaultValue?.ToString());
                WriteStringOrNull(writer, "minValue", ranged.MinValue);
                WriteStringOrNull(writer, "maxValue", ranged.MaxValue);

                // fixPointPosition is written only for FloatFixPointParameter, matching the read
                // side.
                if (parameter is FloatFixPointParameter floatFixPoint)
                    writer.WriteNumber("fixPointPosition", floatFixPoint.FixPointPosition);
                break;

            case StringBasedParameter stringBased:
                WriteStringOrNull(writer, "deviceValue", stringBased.DeviceValue?.ToString());
                // Unlike deviceValue, these go through WriteString, which writes a JSON null for a
                // null string; Read turns that back into an empty string.
                writer.WriteString("preparedValue", stringBased.PreparedValue?.ToString());
                writer.WriteString("defaultValue", stringBased.DefaultValue?.ToString());
                if (stringBased.EncodingCode.HasValue)
                    writer.WriteNumber("encodingCode", stringBased.EncodingCode.Value);
                break;

            case BoolParameter boolP:
                // deviceValue and defaultValue are omitted when the stored value does not parse as
                // a boolean, which bool.TryParse allows for "True" or "false" in any case;
                // preparedValue is then still written, as null. On read, missing and null both
                // become null.
                if (bool.TryParse(boolP.DeviceValue?.ToString(), out var dv)) WriteBoolOrNull(writer, "deviceValue", dv);
                if (bool.TryParse(boolP.PreparedValue?.ToString(), out var pv))
                    WriteBoolOrNull(writer, "preparedValue", pv);
                else
                    WriteBoolOrNull(writer, "preparedValue", null);
                if (bool.TryParse(boolP.DefaultValue?.ToString(), out var defv)) WriteBoolOrNull(writer, "defaultValue", defv);
                break;

            case EnumParameter enumP:
                if (enumP.EncodingCode.HasValue)
                    writer.WriteNumber("encodingCode", enumP.EncodingCode.Value);

                writer.WritePropertyName("options");
                // Written and read with the caller's options, so the names match both ways.
                JsonSerializer.Serialize(writer, enumP.Options, options);

                // Selections are stored as the option Value, not the whole option; Read resolves
                // them against the options list, so a value whose option is gone reads back as
                // null.
                WriteIntOrNull(writer, "deviceValue", enumP.SelectedDeviceOption?.Value);
                // PreparedValue is cast to EnumOption? first, so a non-null value of another type
                // throws InvalidCastException here.
                WriteIntOrNull(writer, "preparedValue", ((EnumOption?)enumP.PreparedValue)?.Value);
                WriteIntOrNull(writer, "defaultValue", enumP.DefaultOption?.Value);

                // converterInfo is omitted when null, and Read then leaves ConverterInfo
                // untouched.
                if (enumP.ConverterInfo != null)
                {
                    writer.WritePropertyName("converterInfo");
                    JsonSerializer.Serialize(writer, enumP.ConverterInfo, options);
                }
                break;
        }
    }

    // Safe reader helpers
    private string? GetString(JsonElement el, string prop) =>
        el.TryGetProperty(prop, out var p) ? (p.ValueKind == JsonValueKind.String ? p.GetString() : null) : null;

    /// <summary>
    /// TryGetInt32 returns false for 3.5 or 2147483648, giving null, but throws
    /// InvalidOperationException for a string or boolean value, which Read's catch turns into a
    /// blank StringParameter.
    /// </summary>
    private int? GetInt(JsonElement el, string prop) =>
        el.TryGetProperty(prop, out var p) ? (p.ValueKind == JsonValueKind.Null ? null : p.TryGetInt32(out var i) ? i : null) : null;

    private bool? GetBool(JsonElement el, string prop) =>
        el.TryGetProperty(prop, out var p)
            ? p.ValueKind == JsonValueKind.Null ? null : p.ValueKind is JsonValueKind.True or JsonValueKind.False ? p.GetBoolean() : null
            : null;

    /// <summary>
    /// The boxed int is unboxed straight to TEnum, which works when the enum's underlying type is
    /// int; otherwise the InvalidCastException also ends in Read's catch. Missing or null gives
    /// default(TEnum).
    /// </summary>
    private TEnum GetEnum<TEnum>(JsonElement el, string prop) where TEnum : struct =>
        el.TryGetProperty(prop, out var p)
            ? p.ValueKind == JsonValueKind.Null ? default : p.TryGetInt32(out var i) ? (TEnum)(object)i : default
            : default;

    // Safe writer helpers
    private void WriteStringOrNull(Utf8JsonWriter writer, string prop, string? val)
    {
        // Writes an explicit JSON null instead of skipping the property, so the key is present
        // even when the value is null.
        if (val == null) writer.WriteNull(prop);
        else writer.WriteString(prop, val);
    }

    private void WriteBoolOrNull(Utf8JsonWriter writer, string prop, bool? val)
    {
        if (val == null) writer.WriteNull(prop);
        else writer.WriteBoolean(prop, val.Value);
    }

    private void WriteIntOrNull(Utf8JsonWriter writer, string prop, int? val)
    {
        if (val == null) writer.WriteNull(prop);
        else writer.WriteNumber(prop, val.Value);
    }
}
