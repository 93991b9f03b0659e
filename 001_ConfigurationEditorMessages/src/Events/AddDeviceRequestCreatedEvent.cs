/*
 * Event announcing an add-device request with the device name and a device editor URN.
 */
using MessageBus;
using UniformResourceName;

namespace ConfigurationEditor.Messages.Events;

public class AddDeviceRequestCreatedEvent : Event
{
    public string DeviceName { get; init; } = null!;
    
    public Urn DeviceEditorUrn { get; init; } = null!;
}
