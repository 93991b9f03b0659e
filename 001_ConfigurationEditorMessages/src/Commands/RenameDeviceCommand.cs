/*
 * Asks to rename the device matched by CorrelationId to DeviceName, and the header given to the
 * constructor types the reply as RenameDeviceResult.
 */
using MessageBus;
using MessageBus.MessageHeaders;
using ConfigurationEditor.Messages.CommandResults;

namespace ConfigurationEditor.Messages.Commands;

public class RenameDeviceCommand : Command<ReturnAddressHeader<RenameDeviceResult>>
{
    public Guid CorrelationId { get; init; }

    public string DeviceName { get; init; } = null!;

    public RenameDeviceCommand(ReturnAddressHeader<RenameDeviceResult> header) : base(header)
    {
    }
}
