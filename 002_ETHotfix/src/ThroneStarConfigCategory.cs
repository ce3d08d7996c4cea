/*
 * Groups throne star rows by Quality into ThroneStarGroupConfig objects. Each group keeps the rows
 * in iteration order, running maxima of slot count, star and skill level, and the first star seen
 * for each slot. GetConfig(quality, star) and the chip lookups use the row list by position, so a
 * star works as an index. Every query returns null or 0 for an unknown quality.
 */
using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	[Config(AppType.Server)]
	public class ThroneStarConfigCategory : ACategory<ThroneStarConfig>
	{
		// 星阶组
		private Dictionary<int, ThroneStarGroupConfig> m_Groups;
		
		public static ThroneStarConfigCategory Instance;
		
		protected override void OnInitialized()
		{
			base.OnInitialized();
			
			// 初始化
			m_Groups = new Dictionary<int, ThroneStarGroupConfig>();
			dict.Foreach(key =>
			             {
				             var cfg = dict[key];
				             if (!m_Groups.TryGetValue(cfg.Quality, out var group))
				             {
					             // MaxSlot counts slots: Slot + 1 of the highest row, so one row of
					             // Slot 2 gives 3.
					             m_Groups.Add(cfg.Quality, new ThroneStarGroupConfig {Quality    = cfg.Quality,
					                                                                  MaxSlot    = cfg.Slot + 1,
					                                                                  MaxStar    = cfg.Star,
					                                                                  MaxSkillLv = cfg.SkillLv});
					             // This fetches the group that was just added, so the Configs and
					             // SlotStar updates below also apply to the first row.
					             group = m_Groups[cfg.Quality];
				             }
				             else
				             {
					             // Later rows only raise these maxima and never lower them.
					             group.MaxSlot    = Math.Max(group.MaxSlot, cfg.Slot + 1);
					             group.MaxStar    = Math.Max(group.MaxStar, cfg.Star);
					             group.MaxSkillLv = Math.Max(group.MaxSkillLv, cfg.SkillLv);
				             }
				             // Configs[star] is that star's row only when rows arrive in star
				             // order starting at 0.
				             group.Configs.Add(cfg);
				             if (!group.SlotStar.ContainsKey(cfg.Slot))
				             {
					             // The first row seen for a slot wins, so with rows in rising star
					             // order this records the lowest star that unlocks the slot.
					             group.SlotStar.Add(cfg.Slot, cfg.Star);
				             }
			             });
		}
		
		public ThroneStarGroupConfig GetConfig(int quality)
		{
			if (m_Groups.TryGetValue(quality, out var group))
			{
				return group;
			}
			return null;
		}
		
		/// <summary>
		/// 获取星阶配置
		/// </summary>
		/// <param name="quality"></param>
		/// <param name="star"></param>
		/// <returns></returns>
		public ThroneStarConfig GetConfig(int quality, int star)
		{
			var group = GetConfig(quality);
			// Negative stars and stars past the end both give null.
			if (group != null && star >= 0 && group.Configs.Count > star)
			{
				return group.Configs[star];
			}
			return null;
		}
		
		/// <summary>
		/// 最大槽位
		/// </summary>
		/// <param name="quality"></param>
		/// <returns></returns>
		public int GetMaxSlot(int quality)
		{
			return GetConfig(quality)?.MaxSlot ?? 0;
		}
		
		/// <summary>
		/// 最大星阶
		/// </summary>
		/// <param name="quality"></param>
		/// <returns></returns>
		public int GetMaxStar(int quality)
		{
			return GetConfig(quality)?.MaxStar ?? 0;
		}
		
		/// <summary>
		/// 最大技能等级
		/// </summary>
		/// <param name="quality"></param>
		/// <returns></returns>
		public int GetMaxSkillLv(int quality)
		{
			return GetConfig(quality)?.MaxSkillLv ?? 0;
		}
		
		/// <summary>
		/// 合成消耗碎片
		/// </summary>
		/// <param name="quality"></param>
		/// <returns></returns>
		public int GetComposeNum(int quality)
		{
			// The compose cost is the Chip of the first row in the quality. It is 0 when the
			// quality or that row is missing.
			return GetConfig(quality)?.GetConfig(0)?.Chip ?? 0;
		}
		
		public int GetStarChipNum(int quality, int star)
		{
			// The group's GetConfig checks only the upper bound, so a negative star throws instead
			// of returning 0.
			return GetConfig(quality)?.GetConfig(star)?.Chip ?? 0;
		}
		
		/// <summary>
		/// 获取槽位解锁所需星阶
		/// </summary>
		/// <param name="quality"></param>
		/// <param name="slot"></param>
		/// <returns></returns>
		public int GetSlotUnlockStar(int quality, int slot)
		{
			// A slot with no row gives the group's MaxStar, and an unknown quality gives 0.
			return GetConfig(quality)?.GetSlotUnlockStar(slot) ?? 0;
		}

		public override Type ConfigType => typeof(ThroneStarConfig);
		public override string ConfigFile => "Throne/ThroneStarConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
