using System;
using System.Collections.Generic;
using System.Linq;

namespace ETModel
{
	public static class CollectionHelper
	{
		/// <summary>
		/// Calls the action for each key; the keys are copied first, so the action may change the
		/// dictionary.
		/// </summary>
		public static void Foreach<K, V>(this Dictionary<K, V> self, Action<K> action)
		{
			foreach (K key in self.Keys.ToArray())
			{
				action(key);
			}
		}

		public static void Foreach<K, V>(this Dictionary<K, V> self, Action<K, V> action)
		{
			foreach (KeyValuePair<K, V> kv in self.ToArray())
			{
				action(kv.Key, kv.Value);
			}
		}

		/// <summary>
		/// Sorts the list in place by the key, ascending or descending; equal keys keep their order.
		/// </summary>
		public static void SortQ<T>(this List<T> self, Func<T, ulong> key, bool ascending)
		{
			self.SortQ(item => (long)(key(item) ^ (1UL << 63)), ascending);
		}

		public static void SortQ<T>(this List<T> self, Func<T, long> key, bool ascending)
		{
			List<T> sorted = ascending ? self.OrderBy(key).ToList() : self.OrderByDescending(key).ToList();
			self.Clear();
			self.AddRange(sorted);
		}

		/// <summary>
		/// Appends the value to the list under the key; an absent key gets a new list.
		/// </summary>
		public static void Add<K, V>(this Dictionary<K, List<V>> self, K key, V value)
		{
			if (!self.TryGetValue(key, out List<V> list))
			{
				self[key] = list = new List<V>();
			}
			list.Add(value);
		}

		/// <summary>
		/// Adds to the count under the key; an absent key counts from 0 and is added.
		/// </summary>
		public static void AddValue<K>(this Dictionary<K, int> self, K key, int value)
		{
			self[key] = self.GetValue(key) + value;
		}

		/// <summary>
		/// The value under the key, or the default when it is absent.
		/// </summary>
		public static V GetValue<K, V>(this Dictionary<K, V> self, K key)
		{
			self.TryGetValue(key, out V value);
			return value;
		}

		/// <summary>
		/// The value under two keys of a nested dictionary, or the default when either is absent.
		/// </summary>
		public static V Get<K1, K2, V>(Dictionary<K1, Dictionary<K2, V>> self, K1 key1, K2 key2)
		{
			return self.TryGetValue(key1, out Dictionary<K2, V> inner) ? inner.GetValue(key2) : default;
		}
	}
}
