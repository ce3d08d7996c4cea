using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>The zone's void clash data of each run ("VoidClashBattle" of ThemeComponent.Modules).</summary>
	public class VoidClashBattleModule : ThemeModule<VoidClashBattleData>
	{
	}

	/// <summary>
	/// A void clash run in the zone: the players by role id in rank order, and each one's record
	/// ("time" its last change, "v" its score of the stage going on, "old" its points of the stages
	/// balanced, "show" its points with the stage's, "stage" the stage its old points reached).
	/// </summary>
	public class VoidClashBattleData
	{
		private readonly List<string> m_Players = new List<string>();
		private readonly Dictionary<string, DData> m_Datas = new Dictionary<string, DData>();

		public DData GetPlayerData(string guid)
		{
			return m_Datas.GetValueOrDefault(guid);
		}

		/// <summary>Puts the player last in the order unless it is there.</summary>
		public void AddPlayer(string guid)
		{
			if (!m_Datas.ContainsKey(guid))
			{
				m_Datas[guid] = new DData();
				m_Players.Add(guid);
			}
		}

		public void SetPlayerData(string guid, DData data)
		{
			m_Datas[guid] = data;
		}

		/// <summary>A copy of the players in rank order.</summary>
		public List<string> GetPlayers()
		{
			return m_Players.ToList();
		}

		/// <summary>Takes the players in this order as the rank order.</summary>
		public void SetPlayer(List<string> players)
		{
			m_Players.Clear();
			m_Players.AddRange(players);
		}

		/// <summary>The places from index `from` (0 the first) on, each with its rank and points (show).</summary>
		public List<RankMember> GetRankRecords(int from, int count)
		{
			return m_Players.Skip(from).Take(count).Select((guid, i) => Record(guid, from + i)).ToList();
		}

		/// <summary>The player's place; null when it has none.</summary>
		public RankMember GetRankRecord(string guid)
		{
			int index = m_Players.IndexOf(guid);
			return index < 0 ? null : Record(guid, index);
		}

		private RankMember Record(string guid, int index)
		{
			return new RankMember { Guid = guid, Rank = index + 1, Score = m_Datas[guid].QueryInt("show") };
		}
	}

	/// <summary>A place of a zone rank list: the role, its rank from 1 and score, and its figure.</summary>
	public class RankMember
	{
		public string Guid { get; set; }

		public int Rank { get; set; }

		public int Score { get; set; }

		public int Icon { get; set; }

		public int Title { get; set; }

		public int Dist { get; set; }

		public long Power { get; set; }

		public string Name { get; set; }

		public long Frame { get; set; }
	}

	/// <summary>
	/// The points a void clash stage's rank RankMin to RankMax adds to a player's (MRankScore): rows
	/// of the rank-bonus kind.
	/// </summary>
	[Config(AppType.Server)]
	public class VoidClashBattleRankConfigCategory : RankBonusConfigCategory
	{
		public static VoidClashBattleRankConfigCategory Instance;

		public override string ConfigFile => "Theme/VoidClashBattleRankConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
