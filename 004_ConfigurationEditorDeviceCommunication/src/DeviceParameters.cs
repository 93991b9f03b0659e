/*
 * Carries a device's catalogues along with the identity it reports. Lists, strings and Algorithm
 * start as empty values rather than null, so a freshly made instance can be walked and printed
 * without null checks.
 */
namespace ConfigurationEditor.DeviceCommunication;

/// <summary>
/// A device's parameter tree and the identity it reports.
/// </summary>
public class DeviceParameters
{
    public List<ParameterCatalogue> Catalogues { get; set; } = [];

    public string DeviceName { get; set; } = string.Empty;

    public string FirmwareVersion { get; set; } = string.Empty;

    public string SerialNumber { get; set; } = string.Empty;

    public string DeviceId { get; set; } = string.Empty;

    public bool HasPassword { get; set; }

    public DeviceAlgorithm Algorithm { get; set; } = new(string.Empty, string.Empty, string.Empty, string.Empty);
}
