/*
 * Reply to AddNewDeviceCommand, matched by CorrelationId, carrying the new device's file names,
 * URN, factory name and a failure flag.
 */
using MessageBus;
using System.Collections.Immutable;
using UniformResourceName;

namespace ConfigurationEditor.Messages.CommandResults;

public class AddNewDeviceResult : Message
{
    public Guid CorrelationId { get; init; }

    public ImmutableList<string> FileNames { get; init; } = null!;

    public Urn DeviceUrn { get; init; } = null!;

    public string FactoryName { get; init; } = null!;

    public bool IsFailure { get; init; }
}
