/*
 * Keeps aggregates in memory keyed by Guid, guarding the dictionary with a lock on itself so each
 * operation is atomic across threads.
 */
using ConfigurationEditor.Application.Contracts;
using ConfigurationEditor.Application.Domain;

namespace ConfigurationEditor.DAL.Storage;

internal class MemoryStorage : IMemoryStorage
{
    private readonly Dictionary<Guid, IAggregate> _storage = new();

    public void Save(Guid id, IAggregate aggregate)
    {
        // Guid.Empty is never stored; saving an existing id replaces its aggregate.
        if (id == Guid.Empty)
            return;

        lock (_storage)
        {
            _storage[id] = aggregate;
        }
    }

    public IAggregate? Load(Guid id)
    {
        lock (_storage)
        {
            return _storage.GetValueOrDefault(id);
        }
    }

    public IEnumerable<IAggregate> GetAll()
    {
        lock (_storage)
        {
            // Returns a copy so callers can enumerate without holding the lock.
            return _storage.Values.ToList();
        }
    }

    public void Delete(Guid id)
    {
        lock (_storage)
        {
            _storage.Remove(id);
        }
    }

    public bool Exists(Guid id)
    {
        lock (_storage)
        {
            return _storage.ContainsKey(id);
        }
    }

    public void Reset()
    {
        lock (_storage)
        {
            _storage.Clear();
        }
    }

    public Guid? FindByAggregate(IAggregate aggregate)
    {
        if (aggregate is null)
            return null;

        lock (_storage)
        {
            // Matches by reference with a linear scan; with no match the default pair's key,
            // Guid.Empty, is returned rather than null.
            return _storage.FirstOrDefault(kvp => ReferenceEquals(kvp.Value, aggregate)).Key;
        }
    }
}
