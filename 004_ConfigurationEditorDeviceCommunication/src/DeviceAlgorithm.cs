namespace ConfigurationEditor.DeviceCommunication;

/// <summary>
/// The algorithm a device runs, named by its name, group, number and version.
/// </summary>
public class DeviceAlgorithm(string name, string group, string number, string version)
{
    public string Name { get; private set; } = name;

    public string Group { get; private set; } = group;

    public string Number { get; private set; } = number;

    public string Version { get; private set; } = version;

    public void Update(DeviceAlgorithm other)
    {
        Name = other.Name;
        Group = other.Group;
        Number = other.Number;
        Version = other.Version;
    }
}
