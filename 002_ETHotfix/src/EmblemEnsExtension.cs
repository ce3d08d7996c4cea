using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The emblem rules: an emblem class is the item of its star tier (the main key, 1460 the
	/// lowest) with a sub key above it, a skill is its EmblemSkillConfig id with its level below,
	/// and a unit wearing emblems gets their attributes (group 16), raised by their refine bonus.
	/// </summary>
	public static class EmblemEnsExtension
	{
		public const long EmblemAttrType = 16;
		private const int SubKeyBase = 10000;
		private const int SkillLevelBase = 100;

		public static int BuildKey(int mainKey, int subKey)
		{
			return subKey * SubKeyBase + mainKey;
		}

		public static int GetMainKey(this int key)
		{
			return key % SubKeyBase;
		}

		public static int GetSubKey(this int key)
		{
			return key / SubKeyBase;
		}

		public static int GetSkillId(int skill)
		{
			return skill / SkillLevelBase;
		}

		public static int GetSkillLevel(int skill)
		{
			return skill % SkillLevelBase;
		}

		public static EmblemConfig GetConfig(this EmblemEns self)
		{
			return EmblemConfigCategory.Instance.Get(self.ClassId);
		}

		public static int GetQuality(this EmblemEns self)
		{
			return self.GetConfig()?.Quality ?? 0;
		}

		/// <summary>The star-up cost of the emblem's tier; null at the top star.</summary>
		public static EmblemCostConfig GetCostConfig(this EmblemEns self)
		{
			return EmblemCostConfigCategory.Instance.GetCostConfig(self.ClassId.GetMainKey());
		}

		public static EmblemConfig GetBackConfig(this EmblemEns self)
		{
			return self.GetConfig();
		}

		/// <summary>
		/// Gives copies of an emblem: to the stack of the seed's id when there is one, else to a new
		/// stack (the seed's id, or a new one), whose class is the seed when the seed is a key of the
		/// class's tier, else the class.
		/// </summary>
		public static void AddEmblem(this Role role, long seed, int classId, int amount)
		{
			long iid = seed > 0 ? seed : IdGenerater.GenerateId();
			EmblemEns emblem = role.Emblems.Get(iid);
			if (emblem != null)
			{
				emblem.Amount += amount;
				return;
			}
			int emblemClass = seed < int.MaxValue && ((int)seed).GetMainKey() == classId.GetMainKey() ? (int)seed : classId;
			role.Emblems.New(iid.UID(), new DData("ClassId", emblemClass, "n", amount));
		}

		public static string CheckEmblemBack(this EmblemEns self)
		{
			if (self.GetConfig() == null)
			{
				return "Data_Error";
			}
			return self.Lock ? "Emblem_Locked" : null;
		}

		public static string CheckEmblemRefine(this EmblemEns self, Player player)
		{
			EmblemRefineConfig config = EmblemRefineConfigCategory.Instance.Get(self.Level + 1);
			if (config == null)
			{
				return "Emblem_Refine_Max";
			}
			return player.CheckCost(config.Item, config.Amount) ? null : "NotEnough_Material";
		}

		public static string CheckEmblemReset(this EmblemEns self, Player player)
		{
			EmblemResetConfig config = EmblemResetConfigCategory.Instance.Get(self.GetQuality());
			if (config == null)
			{
				return "Emblem_Cant_Reset";
			}
			if (!player.CheckGold(config.Gold))
			{
				return "NotEnough_Gold";
			}
			return player.CheckCost(config.Item, config.Amount) ? null : "NotEnough_Material";
		}

		/// <summary>
		/// Whether a copy (a worn one when onUnit, else a free one) can go up a star, and with
		/// checkCost whether the copies of the cost tier and the material are there.
		/// </summary>
		public static string CheckEmblemStar(this EmblemEns self, bool onUnit, bool checkCost)
		{
			EmblemCostConfig config = self.GetCostConfig();
			if (config == null)
			{
				return "Emblem_Star_Max";
			}
			if ((onUnit ? self.GetUsed() : self.GetAmount()) <= 0)
			{
				return "Data_Error";
			}
			if (!checkCost)
			{
				return null;
			}
			EmblemEns copies = self.Domain.Emblems.Get(BuildKey(config.ItemId1, self.ClassId.GetSubKey()));
			int free = (copies?.GetAmount() ?? 0) - (copies == self && !onUnit ? 1 : 0);
			if (free < config.ItemNum1 || !self.Domain.CheckCost(config.ItemId2, config.ItemNum2))
			{
				return "NotEnough_Material";
			}
			return null;
		}

		/// <summary>
		/// One refine level up; the attribute bonus becomes that level's.
		/// </summary>
		public static void UpgradeEmblem(this EmblemEns self)
		{
			self.Level += 1;
			self.Attr = EmblemRefineConfigCategory.Instance.Get(self.Level).Attr;
		}

		/// <summary>
		/// Rolls the emblem's skills anew into TempSlots: its config's SkillNum skills of its quality
		/// or lower, by weight, one of a group, each at level 1.
		/// </summary>
		public static void Generate(this EmblemEns self)
		{
			EmblemConfig config = self.GetConfig();
			List<EmblemSkillConfig> pool = EmblemSkillConfigCategory.Instance.Values.Where(c => c.Quality <= config.Quality).ToList();
			List<int> skills = new List<int>();
			while (skills.Count < config.SkillNum && pool.Count > 0)
			{
				EmblemSkillConfig skill = pool[RandomX.I.Select(pool.Select(c => c.Weight).ToList())];
				skills.Add(skill.Id * SkillLevelBase + 1);
				pool.RemoveAll(c => c.Group == skill.Group);
			}
			self.TempSlots = skills;
		}

		public static void GetLogTempSkills(this EmblemEns self)
		{
			Log.Info($"role {self.Domain.Guid} emblem {self.IID} rolled skills {string.Join(",", self.TempSlots ?? new List<int>())}");
		}

		public static void GetLogSkills(this EmblemEns self)
		{
			Log.Info($"role {self.Domain.Guid} emblem {self.IID} skills {string.Join(",", self.Slots ?? new List<int>())}");
		}

		/// <summary>The skill in a slot and its level; (0, 0) for none.</summary>
		public static (int, int) GetSkillInfo(this EmblemEns self, int slot)
		{
			List<int> slots = self.Slots;
			if (slots == null || slot < 0 || slot >= slots.Count)
			{
				return (0, 0);
			}
			return (GetSkillId(slots[slot]), GetSkillLevel(slots[slot]));
		}

		public static void AddSkill(this EmblemEns self, int slot, int skillId, int level)
		{
			List<int> slots = self.Slots;
			slots[slot] = skillId * SkillLevelBase + level;
			self.Slots = slots;
		}

		/// <summary>
		/// Whether a unit of the quality may wear an emblem in the slot at the player's level
		/// (CommonConfig's EmblemSlotQuality and EmblemSlotLevel, by slot).
		/// </summary>
		public static bool CheckEmblemSlot(this int quality, int slot, int playerLevel)
		{
			int[] levels = CommonConfig.EmblemSlotLevel;
			return slot >= 0 && slot < levels.Length && quality >= CommonConfig.EmblemSlotQuality[slot] && playerLevel >= levels[slot];
		}

		/// <summary>
		/// The unit's emblem group anew: each worn emblem's attributes, times (100 + its refine
		/// bonus) percent.
		/// </summary>
		public static void RefreshEmblem(this UnitEns unit)
		{
			unit.BattleData.Attrs.Refresh(EmblemAttrType, group =>
			{
				foreach (EmblemEns emblem in unit.Domain.Emblems.Values)
				{
					EmblemConfig config = emblem.GetConfig();
					if (config == null || unit.GetEmblemSlot(emblem.IID) < 0)
					{
						continue;
					}
					foreach ((string attr, Fix64 value) in new[] { (config.Attr1, config.AttrValue1), (config.Attr2, config.AttrValue2), (config.Attr3, config.AttrValue3) })
					{
						if (!string.IsNullOrEmpty(attr))
						{
							group.AddAttr(attr, value * (100 + emblem.Attr) / 100);
						}
					}
				}
			});
		}
	}
}
