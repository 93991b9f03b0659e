/*
 * Event reporting a new PreparedValuesState, keyed by CorrelationId rather than the obsolete
 * DeviceUId.
 */
using MessageBus;

namespace ConfigurationEditor.Messages.Events;

public class PreparedValuesStateChanged : Event
{
    [Obsolete($"см. {nameof(CorrelationId)}")]
    public Guid DeviceUId { get; init; }

    public Guid CorrelationId { get; init; }

    /// <summary>
    /// A value of 3 means both flags are set.
    /// </summary>
    public PreparedValuesState State { get; init; }
}
