using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>A module of ThemeComponent.Modules whose record of a theme's run begins and ends with the run.</summary>
	public interface IThemeModule
	{
		/// <summary>The run of the theme from this start (its version) begins, or goes on with its record; true when the record is new.</summary>
		bool Start(int id, long version);

		void Stop(int id);
	}

	/// <summary>
	/// The data a module keeps of each run of a theme (its id and version, the run's start time);
	/// the working one is the run going on.
	/// </summary>
	public class ThemeModule<TData> : IThemeModule where TData : class, new()
	{
		private readonly Dictionary<(int, long), TData> m_Values = new Dictionary<(int, long), TData>();
		private readonly Dictionary<int, TData> m_Working = new Dictionary<int, TData>();

		public bool Start(int id, long version)
		{
			bool fresh = !m_Values.TryGetValue((id, version), out TData value);
			if (fresh)
			{
				m_Values.Add((id, version), value = new TData());
			}
			m_Working[id] = value;
			return fresh;
		}

		public void Stop(int id)
		{
			m_Working.Remove(id);
		}

		public TData GetWorking(int id)
		{
			return m_Working.GetValueOrDefault(id);
		}

		public TData GetValue(int id, long version)
		{
			return m_Values.GetValueOrDefault((id, version));
		}
	}
}
