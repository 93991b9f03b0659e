/*
 * Asks to save the device matched by CorrelationId, and the constructor's header types the reply
 * as SaveDeviceResult, which also carries that id.
 */
using MessageBus;
using MessageBus.MessageHeaders;
using ConfigurationEditor.Messages.CommandResults;

namespace ConfigurationEditor.Messages.Commands;

public class SaveDeviceCommand: Command<ReturnAddressHeader<SaveDeviceResult>>
{
    public Guid CorrelationId { get; init; }

    public SaveDeviceCommand(ReturnAddressHeader<SaveDeviceResult> header) : base(header)
    {
    }
}
