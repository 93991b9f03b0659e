/*
 * Holds one device's identity, parameter tree and connection settings as mutable properties.
 * ComponentUId, InstanceName and ComponentPath have private setters and change only through the
 * three Set methods that IAggregate requires. The storage location is derived from ComponentPath
 * and InstanceName, so both must be set before the aggregate is saved or its path is asked for.
 * GetFilePath wraps that single path in the array form that the repository's Load takes.
 */
using ConfigurationEditor.DeviceCommunication;
using System.Collections.Immutable;

namespace ConfigurationEditor.Application.Domain;

/// <summary>
/// A device: its identity, parameter tree and connection settings, stored in one JSON file named
/// after the instance.
/// </summary>
public class DeviceAggregate(Type controllerType) : IAggregate
{
    /// <summary>
    /// Fixed by the constructor; nothing here changes it afterwards.
    /// </summary>
    public Type ControllerType { get; } = controllerType;

    public Guid ComponentUId { get; private set; }

    public string InstanceName { get; private set; } = string.Empty;

    public string ComponentPath { get; private set; } = string.Empty;

    public string Name { get; set; } = string.Empty;

    public string FirmwareVersion { get; set; } = string.Empty;

    public string FactoryNumber { get; set; } = string.Empty;

    public string Id { get; set; } = string.Empty;

    public string IpAddress { get; set; } = string.Empty;

    /// <summary>
    /// The round-trip test sets HasPassword and Algorithm on Parameters, and after reloading it
    /// expects them on these top-level properties.
    /// </summary>
    public bool HasPassword { get; set; }

    public DeviceAlgorithm Algorithm { get; set; } = new(string.Empty, string.Empty, string.Empty, string.Empty);

    public DeviceParameters Parameters { get; set; } = new();

    /// <summary>
    /// True when the stored record held no parameter tree, or a catalogue in it could not be read.
    /// </summary>
    public bool IncompleteData { get; set; }

    public ConnectionType ConnectionType { get; set; }

    public int Port { get; set; }

    public string SerialPort { get; set; } = string.Empty;

    public int Baud { get; set; }

    public byte Parity { get; set; }

    public int DataBit { get; set; }

    public int StopBit { get; set; }

    public int SlaveId { get; set; }

    public string OnlineCheckDefaultValue { get; set; } = string.Empty;

    public int OnlineCheckModbusAddr { get; set; }

    public int OnlineCheckModbusSizeBytes { get; set; }

    public bool IsSurrogateFactoryNumber { get; set; }

    public string JalmenexCfgFilePath { get; set; } = string.Empty;

    public void SetComponentUID(Guid componentUId) => ComponentUId = componentUId;

    public void SetInstanceName(string instanceName) => InstanceName = instanceName;

    public void SetComponentPath(string componentPath) => ComponentPath = componentPath;

    /// <summary>
    /// With ComponentPath "/data" and InstanceName "Boiler" this gives "/data/Boiler.json" on Unix.
    /// An empty ComponentPath gives just "Boiler.json", which is relative to the working directory.
    /// </summary>
    public string GetDefaultFilePath() => Path.Combine(ComponentPath, InstanceName + ".json");

    public ImmutableArray<string> GetFilePath() => [GetDefaultFilePath()];
}
