using ConfigurationEditor.Application.Contracts;
using ConfigurationEditor.Application.Domain;
using System.IO;
using System.Text.Json;

namespace ConfigurationEditor.DAL.Repositories;

/// <summary>
/// Repository for managing DeviceAggregate persistence to JSON files and in-memory storage.
/// </summary>
internal class DeviceRepository : Repository
{
    public DeviceRepository(IMemoryStorage memoryStorage, IFileStorage fileStorage, IList<System.Text.Json.Serialization.JsonConverter> converters)
        : base(memoryStorage, fileStorage, converters) { }

    /// <summary>
    /// componentUid is not used here; LoadFromFile applies it to the aggregate after this returns.
    /// </summary>
    protected override IAggregate? Deserialize(string data, Guid componentUid)
    {
        return JsonSerializer.Deserialize<DeviceAggregate>(data, JsonOptions);
    }

    /// <summary>
    /// Serialize DeviceAggregate and save it to its default file path.
    /// </summary>
    public override void SaveToFile(IAggregate aggregate)
    {
        // Only DeviceAggregate can be written by this repository; anything else throws.
        if (aggregate is not DeviceAggregate device)
            throw new InvalidDataException("aggregate");

        var json = JsonSerializer.Serialize(device, JsonOptions);

        _fileStorage.Save(json, device.GetDefaultFilePath());
    }
}
