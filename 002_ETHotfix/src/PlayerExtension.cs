using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The draw pools of DrawHelper (hero ids by quality) and the role's draw limits.
	/// </summary>
	public static class PlayerExtension
	{
		/// <summary>
		/// The heroes of a race (None: every race) by quality; with the leaders locked, only the
		/// guard heroes.
		/// </summary>
		public static Dictionary<int, List<int>> GetDrawPool(bool isLockLeader, UnitRace race)
		{
			DrawHelper helper = DrawHelper.Instance;
			if (race == UnitRace.None)
			{
				return isLockLeader ? helper.GuardConfigs : helper.Configs;
			}
			return (isLockLeader ? helper.RaceGuardConfigs : helper.RaceConfigs).GetValue((int)race);
		}

		/// <summary>The heroes of the dimming races by quality.</summary>
		public static Dictionary<int, List<int>> GetDimmingDrawPool(bool isLock)
		{
			return isLock ? DrawHelper.Instance.GuardDimmingConfigs : DrawHelper.Instance.DimmingConfigs;
		}

		/// <summary>
		/// The heroes a soul stone of the race (childType) may give at the quality: of the orange
		/// kind when one is named, less the excluded.
		/// </summary>
		public static List<int> GetSoulStonePool(bool isLock, int quality, int childType, ExDrawType type, HashSet<int> exclude)
		{
			List<int> pool = GetDrawPool(isLock, (UnitRace)childType)?.GetValue(quality) ?? new List<int>();
			return pool.Where(id => (type == ExDrawType.None || UnitConfigCategory.Instance.Get(id).IsMatchExDrawType(type)) &&
				exclude?.Contains(id) != true).ToList();
		}

		public static int GetHeroBagLimit(this Role role)
		{
			return CommonConfig.HeroBagLimit;
		}

		/// <summary>
		/// The weight of each box item in order; a limited one whose record (DrawInfo.BoxRandomRecord)
		/// has reached its limit weighs 0 when limits count. hasLimit tells whether any item is
		/// limited.
		/// </summary>
		public static void GetRandomBoxWeights(this Role role, List<BoxItem> items, List<int> weights, ref bool hasLimit, bool checkLimit, int times)
		{
			weights.Clear();
			hasLimit = false;
			DData record = role.DrawInfo.BoxRandomRecord ?? new DData();
			foreach (BoxItem item in items)
			{
				bool limited = item.RandomLimit > 0;
				hasLimit |= limited;
				weights.Add(checkLimit && limited && record.QueryInt(item.RandomRecordId.ToString()) >= item.RandomLimit ? 0 : item.Weight);
			}
		}
	}
}
