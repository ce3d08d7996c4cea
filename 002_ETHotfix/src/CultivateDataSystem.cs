using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	public static class CultivateDataSystem
	{
		/// <summary>
		/// Works out the engine talents' attributes again: each node's attributes at its level,
		/// and the attribute of each activated talent bonus.
		/// </summary>
		public static void RefreshEngineTalent(this CultivateData self)
		{
			EngineTalentInfo talents = self.Role.EngineTalentInfo;
			List<AttrInfo> attrs = new List<AttrInfo>();
			foreach (EngineTalentConfig config in EngineTalentConfigCategory.Instance.Values)
			{
				attrs.AddRange(config.GetAttrInfos(talents.GetLevel(config.Id)));
			}
			foreach (BaseAttrConfig config in EngineTalentAttrConfigCategory.Instance.Values)
			{
				if (talents.CheckEngineTalentBonus(config.Id))
				{
					attrs.Add(AttrInfo.New(config.Attr, config.Value));
				}
			}
			self.EngineTalentAttrs = attrs;
		}
	}
}
