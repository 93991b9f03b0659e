/*
 * Event marking that a device connection started, keyed by CorrelationId, with DeviceUId marked
 * obsolete.
 */
using MessageBus;

namespace ConfigurationEditor.Messages.Events;

public class DeviceConnectionStartedEvent : Event
{
    [Obsolete($"см. {nameof(CorrelationId)}")]
    public Guid DeviceUId { get; init; }

    public Guid CorrelationId { get; init; }
}
