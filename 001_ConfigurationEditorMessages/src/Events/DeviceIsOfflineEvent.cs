/*
 * Event saying a device went offline, keyed by CorrelationId rather than the obsolete DeviceUId.
 */
using MessageBus;

namespace ConfigurationEditor.Messages.Events;

public class DeviceIsOfflineEvent : Event
{
    [Obsolete($"см. {nameof(CorrelationId)}")]
    public Guid DeviceUId { get; init; }

    public Guid CorrelationId { get; init; }
}
