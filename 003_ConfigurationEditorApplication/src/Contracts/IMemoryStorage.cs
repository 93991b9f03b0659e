using ConfigurationEditor.Application.Domain;

namespace ConfigurationEditor.Application.Contracts;

/// <summary>
/// Aggregates held in memory by id.
/// </summary>
public interface IMemoryStorage
{
    void Save(Guid id, IAggregate aggregate);

    IAggregate? Load(Guid id);

    IEnumerable<IAggregate> GetAll();

    void Delete(Guid id);

    bool Exists(Guid id);

    void Reset();

    Guid? FindByAggregate(IAggregate aggregate);
}
