/*
 * Holds a config table's rows by Id. BeginInit builds a fresh dictionary from the rows, and
 * EndInit then calls OnInitialized so a subclass can build its indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ETModel
{
	public abstract class ACategory<T> : ACategory where T : IConfig
	{
		protected Dictionary<int, T> dict = new Dictionary<int, T>();

		public override void BeginInit(IEnumerable<DData> rows)
		{
			dict = new Dictionary<int, T>();
			foreach (DData row in rows)
			{
				// Built from ConfigType, which must be assignable to T and have a parameterless
				// constructor; a later row with the same Id replaces the earlier one.
				T config = (T)Activator.CreateInstance(ConfigType);
				config.Init(row);
				dict[config.Id] = config;
			}
		}

		public override void EndInit()
		{
			OnInitialized();
		}

		protected virtual void OnInitialized()
		{
		}

		/// <summary>The row of the id, or null.</summary>
		public T Get(int id)
		{
			return dict.GetValue(id);
		}

		public T TryGet(int id)
		{
			return dict.GetValue(id);
		}

		public Dictionary<int, T>.ValueCollection Values => dict.Values;

		public Dictionary<int, T>.KeyCollection Keys => dict.Keys;

		public override int Count => dict.Count;

		/// <summary>
		/// 0 for an empty table.
		/// </summary>
		public int MaxId => dict.Count == 0 ? 0 : dict.Keys.Max();

		public T[] GetAll()
		{
			return dict.Values.ToArray();
		}
	}
}
