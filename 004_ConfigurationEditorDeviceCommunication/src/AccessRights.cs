namespace ConfigurationEditor.DeviceCommunication;

/// <summary>
/// What the editor may do with a parameter; stored as its number.
/// </summary>
public enum AccessRights
{
    None,
    Read,
    Write,
    ReadWrite
}
