using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A row of a theme's table: its number (No) and its conditions (Cond, Cond2); each theme
	/// table's row derives from it and reads its own columns.
	/// </summary>
	public abstract class ThemeConfig : IConfig
	{
		public virtual int No { get; protected set; }
		public virtual int Cond { get; protected set; }
		public virtual int Cond2 { get; protected set; }
	}

	/// <summary>
	/// A theme's table, its rows by number.
	/// </summary>
	public abstract class ThemeConfigCategory : ACategory<ThemeConfig>
	{
		public ThemeConfig GetConfig(int no)
		{
			return Values.FirstOrDefault(c => c.No == no);
		}

		public Dictionary<int, ThemeConfig> GetConfigs()
		{
			return Values.GroupBy(c => c.No).ToDictionary(g => g.Key, g => g.First());
		}
	}
}
