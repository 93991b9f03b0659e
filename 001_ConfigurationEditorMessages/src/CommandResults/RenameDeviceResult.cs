/*
 * Reply to RenameDeviceCommand carrying its CorrelationId, a failure flag and a list of file
 * names.
 */
using MessageBus;
using System.Collections.Immutable;

namespace ConfigurationEditor.Messages.CommandResults;

public class RenameDeviceResult : Message
{
    public Guid CorrelationId { get; init; }

    public bool IsFailure { get; init; }

    public ImmutableList<string> FileNames { get; init; } = null!;
}
