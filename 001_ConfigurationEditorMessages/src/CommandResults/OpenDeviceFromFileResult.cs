/*
 * Reply to OpenDeviceFromFileCommand, tagged with its CorrelationId, giving the device name,
 * factory name and failure flag.
 */
using MessageBus;

namespace ConfigurationEditor.Messages.CommandResults;
public class OpenDeviceFromFileResult : Message
{
    public Guid CorrelationId { get; init; }

    public string DeviceName { get; init; } = null!;

    public string FactoryName { get; init; } = null!;

    public bool IsFailure { get; init; }
}
