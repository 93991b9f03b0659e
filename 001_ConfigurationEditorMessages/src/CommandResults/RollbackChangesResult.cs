/*
 * Reply to RollbackChangesCommand; it carries no CorrelationId, only a failure flag.
 */
using MessageBus;

namespace ConfigurationEditor.Messages.CommandResults;

public class RollbackChangesResult : Message
{
    public bool IsFailure { get; init; }
}
