/*
 * Keeps one stack of freed collections per concrete type. GetDict and GetList pop one or make a
 * new one, and Release clears a collection and pushes it back. Both paths take the same lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// Reused lists and dictionaries: a released one is cleared and handed out again.
	/// </summary>
	public static class Pools
	{
		private static readonly Dictionary<Type, Stack<object>> s_Free = new Dictionary<Type, Stack<object>>();

		public static Dictionary<K, V> GetDict<K, V>()
		{
			return Take<Dictionary<K, V>>();
		}

		public static List<T> GetList<T>()
		{
			return Take<List<T>>();
		}

		private static T Take<T>() where T : new()
		{
			lock (s_Free)
			{
				return s_Free.TryGetValue(typeof(T), out Stack<object> free) && free.Count > 0 ? (T)free.Pop() : new T();
			}
		}

		public static void Release(object collection)
		{
			if (collection == null)
			{
				return;
			}
			(collection as IDictionary)?.Clear();
			(collection as IList)?.Clear();
			// Keyed by the runtime type, so a List<int> released here is what a later GetList<int>
			// pops; the releaser must stop using it.
			lock (s_Free)
			{
				if (!s_Free.TryGetValue(collection.GetType(), out Stack<object> free))
				{
					s_Free[collection.GetType()] = free = new Stack<object>();
				}
				free.Push(collection);
			}
		}
	}
}
