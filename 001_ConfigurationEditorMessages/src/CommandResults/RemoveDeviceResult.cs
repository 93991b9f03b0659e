/*
 * Reply to RemoveDeviceCommand: its CorrelationId and whether removal failed.
 */
using MessageBus;

namespace ConfigurationEditor.Messages.CommandResults;

public class RemoveDeviceResult : Message
{
    public Guid CorrelationId { get; init; }

    public bool IsFailure { get; init; }
}
