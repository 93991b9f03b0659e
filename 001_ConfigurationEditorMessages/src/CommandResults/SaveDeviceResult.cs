/*
 * Reply to SaveDeviceCommand: its CorrelationId plus whether the save failed.
 */
using MessageBus;

namespace ConfigurationEditor.Messages.CommandResults;

public class SaveDeviceResult : Message
{
    public Guid CorrelationId { get; init; }

    public bool IsFailure { get; init; }
}
