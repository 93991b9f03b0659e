/*
 * Event saying a device came online, keyed by CorrelationId rather than the obsolete DeviceUId.
 */
using MessageBus;

namespace ConfigurationEditor.Messages.Events;

public class DeviceIsOnlineEvent : Event
{
    [Obsolete($"см. {nameof(CorrelationId)}")]
    public Guid DeviceUId { get; init; }

    public Guid CorrelationId { get; init; }
}
