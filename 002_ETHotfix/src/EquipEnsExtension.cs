using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The equipment smith (commands 4202-4215). A piece of equipment is an item of kind Equip whose
	/// ChildType is its slot; a unit wears one a slot. It gives its wearer the EquipBaseAttrConfig
	/// attributes of its quality (group 17), raised 10% a strength level, 20% a star, 5% a refine
	/// level and its awakening's BaseAttr percent. Three unworn copies of a class compose into the
	/// EquipComposeConfig row's item (Id: the class) for its gold; a gold quality result is made by
	/// the gold compose, which keeps the upgrades of the piece it starts from.
	/// </summary>
	public static class EquipEnsExtension
	{
		public const long EquipAttrType = 17;
		private const int StrengthPercent = 10;
		private const int StarPercent = 20;
		private const int RefinePercent = 5;
		private const int MaxStar = 5;
		private const int MaxRefine = 5;
		private const int ComposeNum = 3;
		private const int RefineItem = 1211;
		private const int EssenceItem = 1212;
		private const string LogFrom = "EquipSmith";

		private static ItemConfig GetConfig(this EquipEns self)
		{
			return ItemConfigCategory.Instance.Get(self.ClassId);
		}

		private static int GetQuality(this EquipEns self)
		{
			return self.GetConfig().Quality;
		}

		/// <summary>
		/// Gives new pieces of an equipment class, the first with the seed as its id.
		/// </summary>
		public static void AddEquip(this Role role, long seed, int classId, int amount)
		{
			for (int i = 0; i < amount; i++)
			{
				long iid = i == 0 && seed > 0 ? seed : IdGenerater.GenerateId();
				role.Equips.New(iid.UID(), new DData("ClassId", classId));
			}
		}

		/// <summary>
		/// A piece no role holds, made from the resonance's fields ("ClassId", "lv", "st", "ak",
		/// "slv") and worn by the unit iid (0: by every resonating unit).
		/// </summary>
		public static EquipEns GenerateResonanceEquip(long iid, DData data)
		{
			data.SetLong("er", iid);
			return HeroEquipEns.Create(null, "0", data);
		}

		/// <summary>
		/// The unit's equipment group anew from what it wears.
		/// </summary>
		public static void RefreshEquip(this UnitEns unit)
		{
			unit.BattleData.Attrs.Refresh(EquipAttrType, group =>
			{
				foreach (EquipEns equip in unit.Domain.Equips.Values.Where(e => e.Wearer == unit.IID))
				{
					EquipBaseAttrConfig config = EquipBaseAttrConfigCategory.Instance.Values.FirstOrDefault(c => c.Quality == equip.GetQuality());
					if (config == null)
					{
						continue;
					}
					Fix64 percent = Fix64.New(100 + equip.Level * StrengthPercent + equip.Star * StarPercent + equip.SLevel * RefinePercent);
					percent += EquipAwakeConfigCategory.Instance.Get(equip.Awake)?.BaseAttr ?? Fix64.New(0);
					group.AddAttr("Hp", config.Hp * percent / 100);
					group.AddAttr("Atk", config.Atk * percent / 100);
					group.AddAttr("Defend", config.Defend * percent / 100);
				}
			});
		}

		private static void RefreshWearer(Role role, EquipEns equip)
		{
			role.GetUnit(equip.Wearer)?.RefreshEquip();
		}

		/// <summary>
		/// The unit's piece in a slot, or null.
		/// </summary>
		private static EquipEns GetWorn(Role role, long unitIId, int slot)
		{
			return role.Equips.Values.FirstOrDefault(e => e.Wearer == unitIId && e.GetConfig().ChildType == slot);
		}

		/// <summary>
		/// Puts the piece on the unit, in place of what the unit wore in its slot; a piece worn by
		/// another unit moves.
		/// </summary>
		private static void PutOn(Role role, EquipEns equip, UnitEns unit)
		{
			EquipEns worn = GetWorn(role, unit.IID, equip.GetConfig().ChildType);
			if (worn != null)
			{
				worn.Wearer = 0;
			}
			UnitEns from = role.GetUnit(equip.Wearer);
			equip.Wearer = unit.IID;
			from?.RefreshEquip();
			unit.RefreshEquip();
		}

		/// <summary>
		/// Unworn pieces of a class, the least raised first; the one excluded is left out.
		/// </summary>
		private static List<EquipEns> GetSpare(Role role, int classId, long excluded = 0)
		{
			return role.Equips.Values.Where(e => e.ClassId == classId && e.Wearer == 0 && e.IID != excluded)
				.OrderBy(e => e.Level + e.Star + e.Awake + e.SLevel).ToList();
		}

		/// <summary>
		/// The pieces of the ids, each once, all there and unworn; null otherwise.
		/// </summary>
		private static List<EquipEns> GetUnworn(Role role, List<long> iids)
		{
			List<EquipEns> equips = iids.Distinct().Select(role.Equips.Get).ToList();
			return equips.Count == iids.Count && equips.All(e => e != null && e.Wearer == 0) ? equips : null;
		}

		private static void Remove(Role role, EquipEns equip)
		{
			LogUtil.LogItem(role, equip.ClassId, 0, 1, LogFrom);
			role.Equips.Remove(equip.IID.UID());
		}

		public static async ETTask<DData> CMD_EQUIP_TAKEON(Player player, DData args)
		{
			EquipEns equip = player.Role.Equips.Get(args.QueryLong("iid"));
			if (equip == null)
			{
				return ResponseUtil.CommonError("Data_Error");
			}
			UnitEns unit = player.GetUnit(args.QueryLong("uid"));
			if (unit == null)
			{
				return ResponseUtil.CommonError("Unit_NoFound");
			}
			PutOn(player.Role, equip, unit);
			return ResponseUtil.Success;
		}

		public static async ETTask<DData> CMD_EQUIP_TAKEOFF(Player player, DData args)
		{
			EquipEns equip = player.Role.Equips.Get(args.QueryLong("iid"));
			if (equip == null || equip.Wearer == 0)
			{
				return ResponseUtil.CommonError("Data_Error");
			}
			UnitEns unit = player.GetUnit(equip.Wearer);
			equip.Wearer = 0;
			unit?.RefreshEquip();
			return ResponseUtil.Success;
		}

		/// <summary>
		/// A strength level up, for CommonConfig's EquipStrengthGold of the level it is at.
		/// </summary>
		public static async ETTask<DData> CMD_EQUIP_STRENGTH(Player player, DData args)
		{
			EquipEns equip = player.Role.Equips.Get(args.QueryLong("iid"));
			if (equip == null)
			{
				return ResponseUtil.CommonError("Data_Error");
			}
			int[] golds = CommonConfig.EquipStrengthGold;
			if (equip.Level >= golds.Length)
			{
				return ResponseUtil.CommonError("Equip_Strength_Max");
			}
			if (!player.CheckGold(golds[equip.Level]))
			{
				return ResponseUtil.CommonError("NotEnough_Gold");
			}
			player.UseGold(golds[equip.Level], LogFrom);
			equip.Level += 1;
			RefreshWearer(player.Role, equip);
			return ResponseUtil.Success;
		}

		/// <summary>
		/// Fills each of the unit's slots with the best unworn piece (quality, then star, then
		/// strength) when it is better than the one worn.
		/// </summary>
		public static async ETTask<DData> CMD_EQUIP_ONEEQUIP(Player player, DData args)
		{
			UnitEns unit = player.GetUnit(args.QueryLong("uid"));
			if (unit == null)
			{
				return ResponseUtil.CommonError("Unit_NoFound");
			}
			foreach (IGrouping<int, EquipEns> slot in player.Role.Equips.Values.Where(e => e.Wearer == 0 || e.Wearer == unit.IID).GroupBy(e => e.GetConfig().ChildType))
			{
				EquipEns best = slot.OrderByDescending(e => (e.GetQuality(), e.Star, e.Level, e.Wearer == unit.IID)).First();
				if (best.Wearer != unit.IID)
				{
					PutOn(player.Role, best, unit);
				}
			}
			return ResponseUtil.Success;
		}

		public static async ETTask<DData> CMD_EQUIP_ONEDISEQUIP(Player player, DData args)
		{
			UnitEns unit = player.GetUnit(args.QueryLong("uid"));
			if (unit == null)
			{
				return ResponseUtil.CommonError("Unit_NoFound");
			}
			foreach (EquipEns equip in player.Role.Equips.Values.Where(e => e.Wearer == unit.IID))
			{
				equip.Wearer = 0;
			}
			unit.RefreshEquip();
			return ResponseUtil.Success;
		}

		/// <summary>
		/// Two units swap all they wear.
		/// </summary>
		public static async ETTask<DData> CMD_EQUIP_EQUIPCHANGE(Player player, DData args)
		{
			UnitEns unit = player.GetUnit(args.QueryLong("uid"));
			UnitEns other = player.GetUnit(args.QueryLong("tuid"));
			if (unit == null || other == null || unit == other)
			{
				return ResponseUtil.CommonError("Unit_NoFound");
			}
			foreach (EquipEns equip in player.Role.Equips.Values.Where(e => e.Wearer == unit.IID || e.Wearer == other.IID))
			{
				equip.Wearer = equip.Wearer == unit.IID ? other.IID : unit.IID;
			}
			unit.RefreshEquip();
			other.RefreshEquip();
			return ResponseUtil.Success;
		}

		/// <summary>
		/// Unworn pieces (`list`, or one `iid`) become EssenceItem, quality + 1 each; one bad id
		/// changes nothing.
		/// </summary>
		public static async ETTask<DData> CMD_EQUIP_DECOMPOSE(Player player, DData args)
		{
			List<long> iids = args.QueryLongList("list") ?? new List<long> { args.QueryLong("iid") };
			List<EquipEns> equips = GetUnworn(player.Role, iids);
			if (equips == null)
			{
				return ResponseUtil.CommonError("Data_Error");
			}
			return Decompose(player, equips);
		}

		/// <summary>
		/// Decomposes every unworn piece of quality `q` or lower.
		/// </summary>
		public static async ETTask<DData> CMD_EQUIP_ALLDECOMPOSE(Player player, DData args)
		{
			int quality = args.QueryInt("q");
			List<EquipEns> equips = player.Role.Equips.Values.Where(e => e.Wearer == 0 && e.GetQuality() <= quality).ToList();
			if (equips.Count == 0)
			{
				return ResponseUtil.CommonError("Data_Error");
			}
			return Decompose(player, equips);
		}

		private static DData Decompose(Player player, List<EquipEns> equips)
		{
			int essence = equips.Sum(e => e.GetQuality() + 1);
			equips.ForEach(e => Remove(player.Role, e));
			player.GiveBonus(EssenceItem, essence, LogFrom);
			return new DData("bonus", player.Role.ExportBonus());
		}

		/// <summary>
		/// Three unworn pieces of class `id` into its compose row's item, for the row's gold.
		/// </summary>
		public static async ETTask<DData> CMD_EQUIP_COMPOSE(Player player, DData args)
		{
			string error = Compose(player, args.QueryInt("id"));
			return error == null ? new DData("bonus", player.Role.ExportBonus()) : ResponseUtil.CommonError(error);
		}

		/// <summary>
		/// Composes every class it can, lowest first, so what one makes can compose further.
		/// </summary>
		public static async ETTask<DData> CMD_EQUIP_ALLCOMPOSE(Player player, DData args)
		{
			int composed = 0;
			foreach (EquipComposeConfig config in EquipComposeConfigCategory.Instance.Values.OrderBy(c => c.Id))
			{
				while (Compose(player, config.Id) == null)
				{
					composed++;
				}
			}
			return composed > 0 ? new DData("bonus", player.Role.ExportBonus()) : ResponseUtil.CommonError("NotEnough_Material");
		}

		private static string Compose(Player player, int classId)
		{
			EquipComposeConfig config = EquipComposeConfigCategory.Instance.Get(classId);
			if (config == null || ItemConfigCategory.Instance.GetItemQuality(config.Item) == Quality.Gold)
			{
				return "Data_Error";
			}
			string error = TakeSpare(player, config, 0, ComposeNum);
			if (error == null)
			{
				player.GiveBonus(config.Item, 1, LogFrom);
			}
			return error;
		}

		/// <summary>
		/// Takes the compose row's gold and so many unworn pieces of its class (not the one
		/// excluded); answers the refusal, or null when taken.
		/// </summary>
		private static string TakeSpare(Player player, EquipComposeConfig config, long excluded, int count)
		{
			List<EquipEns> spare = GetSpare(player.Role, config.Id, excluded);
			if (spare.Count < count)
			{
				return "NotEnough_Material";
			}
			if (!player.CheckGold(config.Gold))
			{
				return "NotEnough_Gold";
			}
			player.UseGold(config.Gold, LogFrom);
			spare.Take(count).ToList().ForEach(e => Remove(player.Role, e));
			return null;
		}

		/// <summary>
		/// Star+1 unworn pieces of its class at star 0 (`list`) raise a piece a star.
		/// </summary>
		public static async ETTask<DData> CMD_EQUIP_STARUP(Player player, DData args)
		{
			EquipEns equip = player.Role.Equips.Get(args.QueryLong("iid"));
			if (equip == null)
			{
				return ResponseUtil.CommonError("Data_Error");
			}
			if (equip.Star >= MaxStar)
			{
				return ResponseUtil.CommonError("Equip_Star_Max");
			}
			List<long> iids = args.QueryLongList("list", true);
			if (iids.Count != equip.Star + 1)
			{
				return ResponseUtil.CommonError("NotEnough_Material");
			}
			List<EquipEns> materials = GetUnworn(player.Role, iids);
			if (materials == null || materials.Any(e => e == equip || e.ClassId != equip.ClassId || e.Star > 0))
			{
				return ResponseUtil.CommonError("Data_Error");
			}
			materials.ForEach(e => Remove(player.Role, e));
			equip.Star += 1;
			RefreshWearer(player.Role, equip);
			return ResponseUtil.Success;
		}

		/// <summary>
		/// A refine level up for refine level + 1 of RefineItem.
		/// </summary>
		public static async ETTask<DData> CMD_EQUIP_REFINE(Player player, DData args)
		{
			EquipEns equip = player.Role.Equips.Get(args.QueryLong("iid"));
			if (equip == null)
			{
				return ResponseUtil.CommonError("Data_Error");
			}
			if (equip.SLevel >= MaxRefine)
			{
				return ResponseUtil.CommonError("Equip_Refine_Max");
			}
			if (!player.CheckCost(RefineItem, equip.SLevel + 1))
			{
				return ResponseUtil.CommonError("NotEnough_Material");
			}
			player.CostItem(RefineItem, equip.SLevel + 1, LogFrom);
			equip.SLevel += 1;
			RefreshWearer(player.Role, equip);
			return ResponseUtil.Success;
		}

		/// <summary>
		/// The next awakening (EquipAwakeConfig, Id: its level): the piece at its NeedStar, and
		/// NeedEquip unworn pieces of its class (`list`) consumed.
		/// </summary>
		public static async ETTask<DData> CMD_EQUIP_AWAKE(Player player, DData args)
		{
			EquipEns equip = player.Role.Equips.Get(args.QueryLong("iid"));
			if (equip == null)
			{
				return ResponseUtil.CommonError("Data_Error");
			}
			EquipAwakeConfig config = EquipAwakeConfigCategory.Instance.Get(equip.Awake + 1);
			if (config == null)
			{
				return ResponseUtil.CommonError("Equip_Awake_Max");
			}
			if (equip.Star < config.NeedStar)
			{
				return ResponseUtil.CommonError("Equip_Star_NotEnough");
			}
			List<long> iids = args.QueryLongList("list", true);
			if (iids.Count != config.NeedEquip)
			{
				return ResponseUtil.CommonError("NotEnough_Material");
			}
			List<EquipEns> materials = GetUnworn(player.Role, iids);
			if (materials == null || materials.Any(e => e == equip || e.ClassId != equip.ClassId))
			{
				return ResponseUtil.CommonError("Data_Error");
			}
			materials.ForEach(e => Remove(player.Role, e));
			equip.Awake += 1;
			RefreshWearer(player.Role, equip);
			return ResponseUtil.Success;
		}

		/// <summary>
		/// A piece (`iid`) and two more unworn pieces of its class become its compose row's gold
		/// quality item, keeping the piece's upgrades and wearer.
		/// </summary>
		public static async ETTask<DData> CMD_EQUIP_GOLDCOMPOSE(Player player, DData args)
		{
			EquipEns equip = player.Role.Equips.Get(args.QueryLong("iid"));
			EquipComposeConfig config = equip == null ? null : EquipComposeConfigCategory.Instance.Get(equip.ClassId);
			if (config == null || ItemConfigCategory.Instance.GetItemQuality(config.Item) != Quality.Gold)
			{
				return ResponseUtil.CommonError("Data_Error");
			}
			string error = TakeSpare(player, config, equip.IID, ComposeNum - 1);
			if (error != null)
			{
				return ResponseUtil.CommonError(error);
			}
			equip.ClassId = config.Item;
			RefreshWearer(player.Role, equip);
			return ResponseUtil.Success;
		}
	}
}
