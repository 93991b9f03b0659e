/*
 * Reads and writes the nested ConnectionSettings object of a device's JSON, copying connection
 * fields into and out of a DeviceAggregate. Reading overwrites a field only when the JSON holds a
 * value of the right kind, so anything missing keeps the aggregate's current value. The Type
 * member picks the field group: TCP address and port, or the serial and online-check group shared
 * by Serial and VirtualSerial; other types carry only Type. Write mirrors the same branches and
 * member names, so a written block reads back into the same fields.
 */
using ConfigurationEditor.Application.Domain;
using ConfigurationEditor.DeviceCommunication;
using System.Text.Json;

namespace ConfigurationEditor.DAL.Serialization;

internal static class ConnectionSettingsJsonHelper
{
    public static void ReadInto(DeviceAggregate agg, JsonElement root)
    {
        // Ищем блок ConnectionSettings
        var connNullable = JsonHelpers.ReadObject(root, "ConnectionSettings");
        // A missing block also leaves ConnectionType untouched.
        if (!connNullable.HasValue)
            return; // старый формат — оставляем IpAddress/Port как есть

        var conn = connNullable.Value;

        var typeStr = JsonHelpers.ReadString(conn, "Type");
        if (string.IsNullOrWhiteSpace(typeStr))
            return;

        // Parsing ignores case, so "tcp" and "Tcp" both select ConnectionType.Tcp; an unknown name
        // leaves the aggregate unchanged.
        if (!Enum.TryParse(typeStr, ignoreCase: true, out ConnectionType parsedConnType))
            return;

        agg.ConnectionType = parsedConnType;

        if (parsedConnType == ConnectionType.Tcp)
        {
            // TCP: IpAddr + Port
            var ip = JsonHelpers.ReadString(conn, "IpAddr")
                     ?? JsonHelpers.ReadString(root, "IpAddr"); // резервный путь (если где-то остался старый формат)
            // An absent, non-numeric or out-of-Int32-range Port keeps the current agg.Port.
            var port = JsonHelpers.ReadInt(conn, "Port") ?? agg.Port;

            // An empty or whitespace address is ignored so it cannot blank out an address that is
            // already set.
            if (!string.IsNullOrWhiteSpace(ip))
                agg.IpAddress = ip!;
            agg.Port = port;
        }
        else if (parsedConnType is ConnectionType.Serial or ConnectionType.VirtualSerial)
        {
            // Serial-параметры
            agg.SerialPort = JsonHelpers.ReadString(conn, "SerialPort") ?? agg.SerialPort;
            agg.Baud = JsonHelpers.ReadInt(conn, "Baud") ?? agg.Baud;
            // Parity is read as a byte, so a value outside 0 to 255, such as 256, leaves the
            // current parity.
            agg.Parity = JsonHelpers.ReadByte(conn, "Parity") ?? agg.Parity;
            agg.DataBit = JsonHelpers.ReadInt(conn, "DataBit") ?? agg.DataBit;
            agg.StopBit = JsonHelpers.ReadInt(conn, "StopBit") ?? agg.StopBit;
            agg.SlaveId = JsonHelpers.ReadInt(conn, "SlaveId") ?? agg.SlaveId;

            // Параметры проверки связи
            agg.OnlineCheckDefaultValue = JsonHelpers.ReadString(conn, "OnlineCheckDefaultValue") ?? agg.OnlineCheckDefaultValue;
            agg.OnlineCheckModbusAddr = JsonHelpers.ReadInt(conn, "OnlineCheckModbusAddr") ?? agg.OnlineCheckModbusAddr;
            agg.OnlineCheckModbusSizeBytes = JsonHelpers.ReadInt(conn, "OnlineCheckModbusSizeBytes") ?? agg.OnlineCheckModbusSizeBytes;

            // Суррогатный серийный номер + файл конфигурации
            agg.IsSurrogateFactoryNumber = JsonHelpers.ReadBool(conn, "IsSurrogateFactoryNumber") ?? agg.IsSurrogateFactoryNumber;
            agg.JalmenexCfgFilePath = JsonHelpers.ReadString(conn, "JalmenexCfgFilePath") ?? agg.JalmenexCfgFilePath;
        }
    }

    public static void Write(Utf8JsonWriter writer, DeviceAggregate agg)
    {
        writer.WritePropertyName("ConnectionSettings");
        writer.WriteStartObject();
        writer.WriteString("Type", agg.ConnectionType.ToString());

        // Only the fields of the active connection type are written; for any other type the block
        // holds just Type.
        if (agg.ConnectionType == ConnectionType.Tcp)
        {
            writer.WriteString("IpAddr", agg.IpAddress);
            writer.WriteNumber("Port", agg.Port);
        }
        else if (agg.ConnectionType is ConnectionType.Serial or ConnectionType.VirtualSerial)
        {
            writer.WriteString("SerialPort", agg.SerialPort);
            writer.WriteNumber("Baud", agg.Baud);
            writer.WriteNumber("Parity", agg.Parity);
            writer.WriteNumber("DataBit", agg.DataBit);
            writer.WriteNumber("StopBit", agg.StopBit);
            writer.WriteNumber("SlaveId", agg.SlaveId);

            writer.WriteString("OnlineCheckDefaultValue", agg.OnlineCheckDefaultValue);
            writer.WriteNumber("OnlineCheckModbusAddr", agg.OnlineCheckModbusAddr);
            writer.WriteNumber("OnlineCheckModbusSizeBytes", agg.OnlineCheckModbusSizeBytes);

            writer.WriteBoolean("IsSurrogateFactoryNumber", agg.IsSurrogateFactoryNumber);
            writer.WriteString("JalmenexCfgFilePath", agg.JalmenexCfgFilePath);
        }

        writer.WriteEndObject();
    }
}
