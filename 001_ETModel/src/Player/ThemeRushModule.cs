using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// The progress the server's players make together in the rush themes: a record for each run
	/// of a theme (its id and start time); the working one is the run going on. A changed record
	/// waits in SyncDirties until the module's tick sends it to the players online.
	/// </summary>
	public class ThemeRushModule
	{
		private readonly Dictionary<(int, long), ThemeRushData> m_Values = new Dictionary<(int, long), ThemeRushData>();
		private readonly Dictionary<int, ThemeRushData> m_Working = new Dictionary<int, ThemeRushData>();

		public HashSet<ThemeRushData> SyncDirties { get; } = new HashSet<ThemeRushData>();

		/// <summary>The run of the theme from this start time begins (or goes on with its record).</summary>
		public void Start(int id, long startTime)
		{
			if (!m_Values.TryGetValue((id, startTime), out ThemeRushData value))
			{
				m_Values.Add((id, startTime), value = new ThemeRushData(this, id));
			}
			m_Working[id] = value;
		}

		public void Stop(int id)
		{
			m_Working.Remove(id);
		}

		public ThemeRushData GetWorking(int id)
		{
			return m_Working.GetValueOrDefault(id);
		}

		public ThemeRushData GetValue(int id, long startTime)
		{
			return m_Values.GetValueOrDefault((id, startTime));
		}
	}

	public class ThemeRushData
	{
		private readonly ThemeRushModule m_Module;
		private int m_ProgValue;

		public ThemeRushData(ThemeRushModule module, int themeId)
		{
			m_Module = module;
			ThemeId = themeId;
		}

		public int ThemeId { get; }

		public int ProgValue
		{
			get { return m_ProgValue; }
			set
			{
				m_ProgValue = value;
				m_Module.SyncDirties.Add(this);
			}
		}
	}
}
