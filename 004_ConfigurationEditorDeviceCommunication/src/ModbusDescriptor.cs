namespace ConfigurationEditor.DeviceCommunication;

/// <summary>
/// Where a parameter lives in the device's Modbus map.
/// </summary>
public class ModbusDescriptor
{
    public string Address { get; set; } = string.Empty;

    public int SizeBytes { get; set; }
}
