/*
 * Event carrying a device connection error message, keyed by CorrelationId.
 */
using MessageBus;

namespace ConfigurationEditor.Messages.Events;
public class DeviceConnectionErrorOccurredEvent : Event
{
    /// <summary>
    /// Marked obsolete in favour of CorrelationId.
    /// </summary>
    [Obsolete($"см. {nameof(CorrelationId)}")]
    public Guid DeviceUId { get; init; }

    public Guid CorrelationId { get; init; }

    public string ErrorMessage { get; init; } = null!;
}
