/*
 * Asks to open a device from a list of file names, and the constructor takes a return-address
 * header typed to OpenDeviceFromFileResult, the reply type.
 */
using MessageBus;
using MessageBus.MessageHeaders;
using ConfigurationEditor.Messages.CommandResults;
using System.Collections.Immutable;

namespace ConfigurationEditor.Messages.Commands;

public class OpenDeviceFromFileCommand : Command<ReturnAddressHeader<OpenDeviceFromFileResult>>
{
    public Guid CorrelationId { get; init; }

    /// <summary>
    /// Stays null unless an object initializer sets it.
    /// </summary>
    public ImmutableList<string> FileNames { get; init; } = null!;

    public OpenDeviceFromFileCommand(ReturnAddressHeader<OpenDeviceFromFileResult> header) : base(header)
    {
    }
}
