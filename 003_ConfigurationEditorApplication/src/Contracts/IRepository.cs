/*
 * Declares the repository contract, which keeps aggregates both in memory and in their files. Load
 * and LoadFromFile take an id together with file names. The example and the tests then call Get
 * with that same id, and the loaded aggregate comes back carrying that id as its ComponentUId.
 */
using ConfigurationEditor.Application.Domain;
using System.Collections.Immutable;

namespace ConfigurationEditor.Application.Contracts;

/// <summary>
/// Keeps aggregates in memory and in their files.
/// </summary>
public interface IRepository
{
    void Save(IAggregate model);

    void SaveToFile(IAggregate model);

    IAggregate? Get(Guid id);

    IEnumerable<IAggregate?> GetAll();

    void Load(Guid id, ImmutableArray<string> fileNames);

    IAggregate? LoadFromFile(Guid id, ImmutableArray<string> fileNames);

    void ForceReload(Guid id);

    void Delete(Guid id);

    void DeleteFromFile(Guid id);

    void DeleteFiles(IEnumerable<string> filePaths);

    bool Exists(Guid id);

    void Reset();
}
