/*
 * Keeps aggregates in an in-memory store keyed by component UID and mirrors them to files through
 * a file store, leaving the concrete JSON type to subclasses. Get, GetAll and Exists consult
 * memory only. Load and ForceReload read a JSON file, deserialize it through the subclass's
 * Deserialize, stamp UID, instance name and path onto the result, and replace the memory entry.
 * Save writes memory and then the file. ForceReload and DeleteFromFile take their file paths from
 * the memory entry, so an aggregate must be in memory before it can be reloaded or its files
 * removed.
 */
using ConfigurationEditor.Application.Contracts;
using ConfigurationEditor.Application.Domain;
using ConfigurationEditor.Application.Properties;

using System.Collections.Immutable;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Text.Encodings.Web;

namespace ConfigurationEditor.DAL.Repositories;

/// <summary>
/// Base repository that handles aggregate persistence with abstract serialization/deserialization methods.
/// </summary>
internal abstract class Repository : IRepository
{
    protected readonly IMemoryStorage _memoryStorage;
    protected readonly IFileStorage _fileStorage;

    /// <summary>
    /// Shared by subclasses for both Deserialize and SaveToFile, so files are written and read with
    /// the same camel-case naming, indentation and converters.
    /// </summary>
    public readonly JsonSerializerOptions JsonOptions;

    protected Repository(IMemoryStorage memoryStorage, IFileStorage fileStorage, IList<System.Text.Json.Serialization.JsonConverter> converters)
    {
        _memoryStorage = memoryStorage;
        _fileStorage = fileStorage;

        JsonOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            WriteIndented = true
        };

        foreach (var converter in converters)
        {
            JsonOptions.Converters.Add(converter);
        }
    }

    /// <summary>
    /// Deserialize JSON string data to the specific aggregate type.
    /// Implemented per concrete repository.
    /// </summary>
    protected abstract IAggregate? Deserialize(string data, Guid componentUid);

    /// <summary>
    /// Serialize aggregate to JSON and save to file.
    /// Implemented per concrete repository.
    /// </summary>
    public abstract void SaveToFile(IAggregate model);

    /// <summary>
    /// Save aggregate to memory and then to file.
    /// </summary>
    /// <param name="model">The aggregate to save.</param>
    public virtual void Save(IAggregate model)
    {
        // 1. Update Memory
        _memoryStorage.Save(model.ComponentUId, model);

        // 2. Update File
        SaveToFile(model);
    }

    /// <summary>
    /// Get aggregate from memory storage.
    /// </summary>
    /// <param name="id">Component UID.</param>
    /// <returns>Found aggregate, or null.</returns>
    public IAggregate? Get(Guid id)
    {
        return _memoryStorage.Load(id);
    }

    /// <summary>
    /// Get all aggregates from memory storage.
    /// </summary>
    public IEnumerable<IAggregate?> GetAll()
    {
        return _memoryStorage.GetAll();
    }

    public virtual void Load(Guid id, ImmutableArray<string> fileNames)
    {
        // LoadFromFile throws before the memory store is touched, so a failed load leaves any
        // existing entry in place.
        var aggregate = LoadFromFile(id, fileNames);
        _memoryStorage.Save(id, aggregate);
    }

    public virtual IAggregate? LoadFromFile(Guid id, ImmutableArray<string> fileNames)
    {
        string filePath = "";
        // Every name is scanned and the extension test ignores case; if several .json names are
        // given, the last one wins.
        foreach (var f in fileNames)
        {
            if (Path.GetExtension(f).ToLower() == ".json")
            {
                filePath = f;
            }
        }

        if (string.IsNullOrEmpty(filePath))
        {
            throw new Exception(string.Format(ExceptionMessages.PathNotFound, id));
        }

        // Load file content
        string jsonData = _fileStorage.Load(filePath);
        if (string.IsNullOrEmpty(jsonData))
        {
            throw new Exception(string.Format(ExceptionMessages.FileIsEmpty, id));
        }

        IAggregate? aggregate;
        // The null-result exception is raised inside this try, so it is caught below and its
        // message ends up inside the JsonDeserealizationError text, like any serializer failure.
        try
        {
            aggregate = Deserialize(jsonData, id);

            if (aggregate == null)
            {
                throw new Exception(ExceptionMessages.JsonDeserealizationNoCompatibleError);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(string.Format(ExceptionMessages.JsonDeserealizationError, id, ex.Message));
        }

        // For "cfg/pump1.json" the instance name is "pump1" and the component path is "cfg"; a
        // bare "pump1.json" gives an empty directory and a root path gives null, which the next
        // check turns into an empty string.
        var instanceName = Path.GetFileNameWithoutExtension(filePath);
        var componentPath = Path.GetDirectoryName(filePath);

        if (string.IsNullOrEmpty(componentPath))
            componentPath = string.Empty;

        // These values come from the UID and the file path, overriding whatever the JSON held.
        aggregate.SetComponentUID(id);
        aggregate.SetInstanceName(instanceName);
        aggregate.SetComponentPath(componentPath);

        return aggregate;
    }

    public virtual void ForceReload(Guid id)
    {
        IAggregate? aggregate = Get(id);
        if (aggregate == null)
        {
            throw new InvalidOperationException(string.Format(ExceptionMessages.ComponentNotFound, id));
        }
        // The file paths come from the memory entry itself, so only aggregates already in memory
        // can be reloaded.
        Load(id, aggregate.GetFilePath());
    }

    public virtual void Delete(Guid id)
    {
        // Files are removed before the memory entry because DeleteFromFile finds the paths through
        // Get; with the order reversed, no files would be deleted.
        if (Get(id) != null)
        {
            DeleteFromFile(id);
            _memoryStorage.Delete(id);
        }
    }

    public virtual void DeleteFromFile(Guid id)
    {
        IAggregate? aggregate = Get(id);
        if (aggregate != null)
        {
            foreach (var f in aggregate.GetFilePath())
            {
                _fileStorage.Delete(f);
            }
        }
    }

    /// <summary>
    /// Unlike DeleteFromFile, this works on raw paths and leaves the memory store untouched.
    /// </summary>
    public virtual void DeleteFiles(IEnumerable<string> filePaths)
    {
        foreach (var path in filePaths)
        {
            _fileStorage.Delete(path);
        }
    }

    public bool Exists(Guid id)
    {
        return Get(id) != null;
    }

    public virtual void Reset()
    {
        // Clears memory only; files on disk stay.
        this._memoryStorage.Reset();
    }
}
