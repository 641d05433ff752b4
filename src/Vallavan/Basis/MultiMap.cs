/*
 * MultiMap collects the values for each key in a growable builder, matching keys with the given
 * comparer. Enumerating it turns each builder into an immutable array. MapExtensions copies any
 * IMultiMap into an FMultiValueDictionary with the same key comparer, and that dictionary's
 * indexer gives an empty array for a missing key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Vallavan.Basis;

/// <summary>A map from a key to the values added under it, in the order added.</summary>
public interface IMultiMap<K, V> : IEnumerable<KeyValuePair<K, ImmutableArray<V>>> {
    IEqualityComparer<K> Comparer { get; }
    void Add(K key, V value);
}

public sealed class MultiMap<K, V> : IMultiMap<K, V> {
    readonly Dictionary<K, ImmutableArray<V>.Builder> map;

    public MultiMap(IEqualityComparer<K> comparer) {
        this.map = new Dictionary<K, ImmutableArray<V>.Builder>(comparer);
    }

    public IEqualityComparer<K> Comparer => map.Comparer;

    public void Add(K key, V value) {
        // The first value for a key creates its builder, and later values for an equal key are
        // appended. Adding ("a", 1) and then ("a", 2) gives a → [1, 2].
        if (!map.TryGetValue(key, out ImmutableArray<V>.Builder values)) {
            values = ImmutableArray.CreateBuilder<V>();
            map.Add(key, values);
        }
        values.Add(value);
    }

    public IEnumerator<KeyValuePair<K, ImmutableArray<V>>> GetEnumerator() {
        foreach (KeyValuePair<K, ImmutableArray<V>.Builder> entry in map) {
            // ToImmutable copies the builder, so values added later do not change arrays already
            // handed out.
            yield return new KeyValuePair<K, ImmutableArray<V>>(entry.Key, entry.Value.ToImmutable());
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>An immutable multi-value dictionary: a missing key has no values.</summary>
public sealed class FMultiValueDictionary<K, V> : IEnumerable<KeyValuePair<K, ImmutableArray<V>>> {
    readonly ImmutableDictionary<K, ImmutableArray<V>> map;

    public FMultiValueDictionary(ImmutableDictionary<K, ImmutableArray<V>> map) {
        this.map = map;
    }

    public int Count => map.Count;

    public ImmutableArray<V> this[K key] => map.TryGetValue(key, out ImmutableArray<V> values) ? values : ImmutableArray<V>.Empty;

    public bool ContainsKey(K key) => map.ContainsKey(key);

    public IEnumerator<KeyValuePair<K, ImmutableArray<V>>> GetEnumerator() => map.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public static class MapExtensions {
    /// <summary>
    /// Passing multiMap.Comparer keeps the same key equality, so a lookup matches the same keys it
    /// would in the source.
    /// </summary>
    public static FMultiValueDictionary<K, V> ToMultiValueDictionary<K, V>(IMultiMap<K, V> multiMap) =>
        new FMultiValueDictionary<K, V>(ImmutableDictionary.CreateRange(multiMap.Comparer, multiMap));
}
