using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The rewards of the ranks RankMin to RankMax of a stage (0: a theme without stages) of a
	/// ranked theme; a theme names its table in its Config2 column.
	/// </summary>
	public class RankBonusConfig : IConfig
	{
		protected int m_Stage;
		public int Stage { get { Initialize(); return m_Stage; } protected set { m_Stage = value; } }
		protected int m_RankMin;
		public int RankMin { get { Initialize(); return m_RankMin; } protected set { m_RankMin = value; } }
		protected int m_RankMax;
		public int RankMax { get { Initialize(); return m_RankMax; } protected set { m_RankMax = value; } }

		public RankBonusConfig()
		{
			m_HasBonus = true;
		}

		public override bool Initialize()
		{
			if (m_Initialized)
			{
				return false;
			}

			Stage = QueryInt("Stage");
			RankMin = QueryInt("RankMin");
			RankMax = QueryInt("RankMax");

			return base.Initialize();
		}

		public List<BonusInfo> GetBonusList() => GetBonusInfos();
	}

	[Config(AppType.Server)]
	public class RankBonusConfigCategory : ACategory<RankBonusConfig>
	{
		public override Type ConfigType => typeof(RankBonusConfig);
		public override string ConfigFile => "Theme/RankBonusConfig";

		public RankBonusConfig GetRankBonus(int stage, int rank)
		{
			return Values.FirstOrDefault(c => c.Stage == stage && c.RankMin <= rank && rank <= c.RankMax);
		}
	}
}
