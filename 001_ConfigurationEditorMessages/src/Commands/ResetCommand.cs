/*
 * Carries no data of its own; only its header, typed to ResetResult, is passed to the base class.
 */
using MessageBus;
using MessageBus.MessageHeaders;
using ConfigurationEditor.Messages.CommandResults;

namespace ConfigurationEditor.Messages.Commands;

public class ResetCommand : Command<ReturnAddressHeader<ResetResult>>
{
    public ResetCommand(ReturnAddressHeader<ResetResult> header) : base(header)
    {
    }
}
