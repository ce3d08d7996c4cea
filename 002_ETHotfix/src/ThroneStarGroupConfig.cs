using System.Collections.Generic;

namespace ETHotfix
{
	/// <summary>
	/// Built by ThroneStarConfigCategory; fields are public and mutable, so altering them changes
	/// shared lookups.
	/// </summary>
	public class ThroneStarGroupConfig
	{
		/// <summary>
		/// 品质
		/// </summary>
		public int Quality;

		/// <summary>
		/// 最大槽位
		/// </summary>
		public int MaxSlot;

		/// <summary>
		/// 最大星阶
		/// </summary>
		public int MaxStar;

		/// <summary>
		/// 最大技能等级
		/// </summary>
		public int MaxSkillLv;

		/// <summary>
		/// 所有星阶配置
		/// </summary>
		public List<ThroneStarConfig> Configs;

		/// <summary>
		/// 槽位解锁所需星阶
		/// </summary>
		public Dictionary<int, int> SlotStar;

		public ThroneStarGroupConfig()
		{
			SlotStar = new Dictionary<int, int>();
			Configs  = new List<ThroneStarConfig>();
		}
		
		/// <summary>
		/// 根据星级/等级获取对应的配置
		/// </summary>
		/// <param name="level"></param>
		/// <returns></returns>
		public ThroneStarConfig GetConfig(int level)
		{
			// A negative level throws here since only the upper bound is checked.
			if (level < Configs.Count)
			{
				return Configs[level];
			}
			return null;
		}
		
		/// <summary>
		/// 获取对应槽位解锁所需的最低星阶
		/// </summary>
		/// <param name="slot"></param>
		/// <returns></returns>
		public int GetSlotUnlockStar(int slot)
		{
			if (SlotStar.TryGetValue(slot, out var star))
			{
				return star;
			}
			// Slots never listed require the group's maximum star.
			return MaxStar;
		}
	}
}
