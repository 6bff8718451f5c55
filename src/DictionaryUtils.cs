using System.Collections.Generic;

public static class DictionaryUtils
{
	/// <summary>
	/// The value under the key, or the type's default (null for classes) when the key is absent.
	/// </summary>
	public static TValue GetValueOrDefault<TKey, TValue>(IDictionary<TKey, TValue> dictionary, TKey key)
	{
		TValue value;
		return dictionary.TryGetValue(key, out value) ? value : default(TValue);
	}

	/// <summary>
	/// The value under the key; when absent, the factory's value is added and returned.
	/// </summary>
	public static TValue GetValueOrAddDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, System.Func<TKey, TValue> factory)
	{
		TValue value;
		if (!dictionary.TryGetValue(key, out value))
		{
			value = factory(key);
			dictionary.Add(key, value);
		}
		return value;
	}
}
