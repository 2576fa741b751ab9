/*
 * Keeps at most _maxSize key/value pairs and drops the least recently used key first. Every read
 * and write takes the same lock. _order lists keys from oldest to newest use.
 */
namespace Portals.Utils;

using System.Collections.Generic;

/// <summary>
///     Bounded cache that evicts the least recently used entry. All public members are thread safe.
/// </summary>
public class BoundedCache<TKey, TValue>
{
    private readonly int _maxSize;
    private readonly Dictionary<TKey, TValue> _store = new Dictionary<TKey, TValue>();
    private readonly List<TKey> _order = new List<TKey>();
    private readonly object _lock = new object();

    public BoundedCache(int maxSize) => _maxSize = maxSize;

    #region INTERNAL

    public bool TryGetValue(TKey key, out TValue value)
    {
        lock (_lock)
        {
            if (_store.TryGetValue(key, out value))
            {
                // A hit moves the key to the end, which marks it as newest. List.Remove scans the
                // whole list, so each hit costs time in proportion to the number of keys.
                _order.Remove(key);
                _order.Add(key);
                return true;
            }
            return false;
        }
    }

    public void Add(TKey key, TValue value)
    {
        lock (_lock)
        {
            // Removing the key before adding it again keeps a replaced key from appearing twice in
            // _order.
            _order.Remove(key);
            _store[key] = value;
            _order.Add(key);

            // Example: with maxSize 2 holding A and B, adding C gives the order A,B,C, and A is
            // evicted. With maxSize 0, each added entry is removed at once.
            while (_store.Count > _maxSize)
            {
                var oldest = _order[0];
                _order.RemoveAt(0);
                _store.Remove(oldest);
            }
        }
    }

    #endregion
}
