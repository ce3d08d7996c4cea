/*
 * Groups fetter attribute rows by Group, keeping load order within each group. It looks up a row
 * by group and a zero-based position, and it reports a group's row count as its maximum level.
 * GetFetterLevel takes the lowest star among the fetter's thrones, compares it against the group's
 * Star thresholds and returns the Level of the last row that is met.
 */
using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	[Config(AppType.Server)]
	public class ThroneFetterAttrConfigCategory : ACategory<ThroneFetterAttrConfig>
	{
		private Dictionary<int, List<ThroneFetterAttrConfig>> m_Groups;

		public static ThroneFetterAttrConfigCategory Instance;
		
		protected override void OnInitialized()
		{
			base.OnInitialized();

			m_Groups = new Dictionary<int, List<ThroneFetterAttrConfig>>();
			foreach (var config in dict.Values)
			{
				if (!m_Groups.ContainsKey(config.Group))
				{
					m_Groups.Add(config.Group, new List<ThroneFetterAttrConfig>());
				}
				m_Groups[config.Group].Add(config);
			}
		}

		public List<ThroneFetterAttrConfig> GetGroupAttrs(int group)
		{
			if (m_Groups.TryGetValue(group, out var attrs))
			{
				return attrs;
			}
			return null;
		}

		public ThroneFetterAttrConfig GetConfig(int group, int level)
		{
			var attrs = GetGroupAttrs(group);
			if (attrs == null)
			{
				Log.Error($"not exist attr group config : {group}-{level}");
				return null;
			}
			// Level is a zero-based index in load order. Any value outside 0 to Count-1 throws an
			// ArgumentOutOfRangeException.
			return attrs[level];
		}
		
		public int GetGroupMaxLevel(int group)
		{
			if (m_Groups.TryGetValue(group, out var attrs))
			{
				// An unknown group gives 0.
				return attrs.Count;
			}
			return 0;
		}

		public int GetFetterLevel(Player player, int fetterId)
		{
			// The player's throne lookup is passed as the function, so it decides which throne
			// data each id maps to.
			return GetFetterLevel(player.Thrones.Get, fetterId);
		}

		public int GetFetterLevel(Func<int, ThroneEns> throneEnsFunc, int fetterId)
		{
			var minStar = int.MaxValue;
			var config  = ThroneFetterConfigCategory.Instance.Get(fetterId);
			// If the fetter's Group array is empty, minStar stays at int.MaxValue, every row
			// passes, and the last row's level is returned.
			for (int i = 0, iLen = config.Group.Length; i < iLen; i++)
			{
				// A throne the function returns as null counts as star -1. Example: stars 3 and 5
				// give a minimum of 3. Rows with Star 1, 3 and 5 at levels 1, 2 and 3 then give
				// level 2.
				minStar = Math.Min(throneEnsFunc(config.Group[i])?.Star ?? -1, minStar);
			}
			var level = 0;
			// The attribute group is looked up by fetterId, so attribute group ids must match
			// fetter ids.
			var attrs = GetGroupAttrs(fetterId);
			// Throws if no attribute rows exist for fetterId; the last row whose Star the minimum
			// meets wins, so rows should rise in Star.
			foreach (var attr in attrs)
			{
				if (minStar >= attr.Star)
				{
					level = attr.Level;
				}
			}
			return level;
		}
		
		public override Type ConfigType => typeof(ThroneFetterAttrConfig);
		public override string ConfigFile => "Throne/ThroneFetterAttrConfig";

		public override void EndInit()
		{
			base.EndInit();
			Instance = this;
		}
	}
}
