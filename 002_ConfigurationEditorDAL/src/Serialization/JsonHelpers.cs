/*
 * Typed lookups on a JSON object element that return null when the key is absent or holds a
 * different JSON kind, so callers can fall back with ??.
 */
using System.Text.Json;

namespace ConfigurationEditor.DAL.Serialization;

internal static class JsonHelpers
{
    public static string? ReadString(JsonElement root, string key)
    {
        // A JSON null also yields null.
        if (!root.TryGetProperty(key, out var el) || el.ValueKind != JsonValueKind.String)
            return null;
        return el.GetString();
    }

    public static int? ReadInt(JsonElement root, string key)
    {
        if (!root.TryGetProperty(key, out var el) || el.ValueKind != JsonValueKind.Number)
            return null;
        // Fractions or values beyond Int32, such as 1.5 or 3000000000, also give null.
        return el.TryGetInt32(out var i) ? i : null;
    }

    public static byte? ReadByte(JsonElement root, string key)
    {
        if (!root.TryGetProperty(key, out var el) || el.ValueKind != JsonValueKind.Number)
            return null;
        // A number outside 0 to 255, such as 256, gives null.
        return el.TryGetByte(out var b) ? b : null;
    }

    public static JsonElement? ReadObject(JsonElement root, string key)
    {
        if (!root.TryGetProperty(key, out var el) || el.ValueKind != JsonValueKind.Object)
            return null;
        return el;
    }

    public static bool? ReadBool(JsonElement root, string key)
    {
        if (!root.TryGetProperty(key, out var el) || (el.ValueKind != JsonValueKind.True && el.ValueKind != JsonValueKind.False))
            return null;
        return el.GetBoolean();
    }
}
