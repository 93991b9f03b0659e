/*
 * Asks to remove a device identified only by CorrelationId, with the reply typed as
 * RemoveDeviceResult through the header passed to the constructor.
 */
using MessageBus;
using MessageBus.MessageHeaders;
using ConfigurationEditor.Messages.CommandResults;

namespace ConfigurationEditor.Messages.Commands;

public class RemoveDeviceCommand : Command<ReturnAddressHeader<RemoveDeviceResult>>
{
    public Guid CorrelationId { get; init; }

    public RemoveDeviceCommand(ReturnAddressHeader<RemoveDeviceResult> header) : base(header)
    {
    }
}
