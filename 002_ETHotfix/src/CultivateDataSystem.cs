using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// Works out the role's attribute groups from its records (ExtTeamAttrHelper): 27 the engine
	/// level, 40 the engine talents, 47 the hero spirits, 50 the engram forge battle level, 51 the
	/// engram items worn, 52 the engram custom tree.
	/// </summary>
	public static class CultivateDataSystem
	{
		public const long EngineTalentAttrType = 40;

		public const long HeroSpiritAttrType = 47;

		/// <summary>
		/// Every group, as when the role enters.
		/// </summary>
		public static void RefreshAll(this CultivateData self)
		{
			self.RefreshEngineAttr();
			self.RefreshEngineTalent();
			self.RefreshHeroSpirit();
			self.RefreshEngramForgeAttr();
			self.RefreshEngramForgeItemAttr();
			self.RefreshEngramForgeCustomAttr();
		}

		public static void RefreshEngineAttr(this CultivateData self)
		{
			ExtTeamAttrHelper.RefreshEngineAttr(self.Groups, self.Role.Profile.EngineLevel);
		}

		/// <summary>
		/// Each node's attributes at its level, and the attribute of each activated talent bonus.
		/// </summary>
		public static void RefreshEngineTalent(this CultivateData self)
		{
			EngineTalentInfo talents = self.Role.EngineTalentInfo;
			Dictionary<string, Fix64> attrs = new Dictionary<string, Fix64>();
			foreach (EngineTalentConfig config in EngineTalentConfigCategory.Instance.Values)
			{
				foreach (AttrInfo info in config.GetAttrInfos(talents.GetLevel(config.Id)))
				{
					attrs[info.Attr] = attrs.GetValueOrDefault(info.Attr) + info.Value;
				}
			}
			foreach (BaseAttrConfig config in EngineTalentAttrConfigCategory.Instance.Values)
			{
				if (talents.CheckEngineTalentBonus(config.Id))
				{
					attrs[config.Attr] = attrs.GetValueOrDefault(config.Attr) + config.Value;
				}
			}
			ExtTeamAttrHelper.RefreshEngineTalent(self.Groups, EngineTalentAttrType, attrs);
		}

		/// <summary>
		/// What the active attribute spirits of the plan in use grant, each value times 1 + the
		/// spirit's stars.
		/// </summary>
		public static void RefreshHeroSpirit(this CultivateData self)
		{
			Role role = self.Role;
			int plan = role.HeroSpiritInfo.Plan;
			self.Groups.Refresh(HeroSpiritAttrType, group =>
			{
				foreach (HeroSpiritConfig config in HeroSpiritConfigCategory.Instance.Values)
				{
					HeroSpiritEns ens = role.HeroSpiritContainer.Get(HeroSpiritEns.GetEnsId(plan, config.Id));
					if (config.IsSkill() || ens == null || !ens.IsActive)
					{
						continue;
					}
					for (int i = 0; i < config.Attrs.Length; i++)
					{
						group.AddAttr(config.Attrs[i], config.AttrValues[i] * (1 + ens.Star));
					}
				}
			});
		}

		public static void RefreshEngramForgeAttr(this CultivateData self)
		{
			ExtTeamAttrHelper.RefreshEngramForgeAttr(self.Groups, self.Role.EngramForgeInfo.BattleLevel);
		}

		public static void RefreshEngramForgeItemAttr(this CultivateData self)
		{
			ExtTeamAttrHelper.RefreshEngramForgeItemAttr(self.Groups, EngramForgeInfoExtension.GetEquipDatas(self.Role.EngramForgeInfo));
		}

		public static void RefreshEngramForgeCustomAttr(this CultivateData self)
		{
			ExtTeamAttrHelper.RefreshEngramForgeCustomAttr(self.Groups, self.Role.EngramForgeInfo.DB);
		}
	}
}
