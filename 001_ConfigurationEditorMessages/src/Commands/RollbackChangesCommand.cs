/*
 * Asks to roll back changes for a CorrelationId, though the reply type, RollbackChangesResult, has
 * no CorrelationId to echo it back.
 */
using MessageBus;
using MessageBus.MessageHeaders;
using ConfigurationEditor.Messages.CommandResults;

namespace ConfigurationEditor.Messages.Commands;

public class RollbackChangesCommand : Command<ReturnAddressHeader<RollbackChangesResult>>
{
    public Guid CorrelationId { get; init; }

    public RollbackChangesCommand(ReturnAddressHeader<RollbackChangesResult> header) :base(header)
    {
    }
}
