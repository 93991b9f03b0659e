/*
 * Asks for a new device to be added by name and factory name, with an optional path, and the
 * header's type fixes the reply as AddNewDeviceResult.
 */
using MessageBus;
using MessageBus.MessageHeaders;
using ConfigurationEditor.Messages.CommandResults;

namespace ConfigurationEditor.Messages.Commands;

public class AddNewDeviceCommand : Command<ReturnAddressHeader<AddNewDeviceResult>>
{
    public Guid CorrelationId { get; init; }

    public string DeviceName { get; init; } = null!;

    public string FactoryName { get; init; } = null!;

    public string? Path { get; init; }

    public AddNewDeviceCommand(ReturnAddressHeader<AddNewDeviceResult> header) :base(header)
    {
    }
}
