/*
 * Reply to ResetCommand; it carries no CorrelationId, only a failure flag.
 */
using MessageBus;

namespace ConfigurationEditor.Messages.CommandResults;

public class ResetResult : Message
{
    public bool IsFailure { get; init; }
}
