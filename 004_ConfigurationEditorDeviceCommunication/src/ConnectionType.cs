namespace ConfigurationEditor.DeviceCommunication;

/// <summary>
/// How the editor reaches a device; stored by name.
/// </summary>
public enum ConnectionType
{
    Tcp,
    Serial,
    VirtualSerial
}
