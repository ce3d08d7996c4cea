using System;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A degree of the carnival dungeon (Id: the degree) and the max power it is recommended from.
	/// </summary>
	public class CarnivalDungeonPowerConfig : IConfig
	{
		protected long m_Power;
		public long Power { get { Initialize(); return m_Power; } protected set { m_Power = value; } }

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Power = DB.QueryLong("Power");

			return base.Initialize();
		}
	}

	[Config(AppType.Server)]
	public class CarnivalDungeonPowerConfigCategory : ACategory<CarnivalDungeonPowerConfig>
	{
		public static CarnivalDungeonPowerConfigCategory Instance;

		public override Type ConfigType => typeof(CarnivalDungeonPowerConfig);
		public override string ConfigFile => "Theme/CarnivalDungeonPowerConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}

		/// <summary>The highest degree the max power reaches; 0 below them all.</summary>
		public int GetPowerToLevel(long power)
		{
			return Values.Where(c => c.Power <= power).Select(c => c.Id).DefaultIfEmpty().Max();
		}
	}
}
