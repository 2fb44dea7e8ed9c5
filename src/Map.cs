using System.Collections.Generic;
using System.Linq;

// A dictionary that keeps its keys in insertion order and answers the default for a missing key.
public class Map<K, V>
{
	private OrderedDictionary<K, V> entries = new OrderedDictionary<K, V>();

	public V Get(K key)
	{
		V value;
		return entries.TryGetValue(key, out value) ? value : default(V);
	}

	public void Add(K key, V value)
	{
		entries.Add(key, value);
	}

	public void Put(K key, V value)
	{
		entries[key] = value;
	}

	public void Remove(K key)
	{
		entries.Remove(key);
	}

	public int Size()
	{
		return entries.Count;
	}

	public List<V> GetValues()
	{
		return entries.Values.ToList();
	}

	public List<K> GetKeys()
	{
		return entries.Keys.ToList();
	}

	public IEnumerable<KeyValuePair<K, V>> GetEnumerator()
	{
		return entries.ToList();
	}

	public string GetKeyDebugString()
	{
		return "[" + string.Join(", ", entries.Keys) + "]";
	}
}
