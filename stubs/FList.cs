// Stand-in for the outside FunctionalCollections library, which could not be had: an immutable list
// built from items, held in an ImmutableArray.
using System.Collections;
using System.Collections.Immutable;

namespace FunctionalCollections;

public class FList<T>(params IEnumerable<T> items) : IEnumerable<T>
{
    private readonly ImmutableArray<T> _items = [.. items];

    public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)_items).GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
