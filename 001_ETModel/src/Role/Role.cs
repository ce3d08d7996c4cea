using System.Collections.Generic;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// A player's saved role: its document and the records built on it, each under its DataKey.
	/// </summary>
	public class Role : DDomain
	{
		public long Guid { get; }

		public string Account { get; }

		/// <summary>The player while the role is online, else null.</summary>
		public Player Player { get; set; }

		public PlayerProfile Profile { get; }
		public ItemBag Bag { get; }
		public ResonanceInfo ResonanceInfo { get; }
		public DailyData Daily { get; }
		public DailyRecordData DailyRecord { get; }
		public DiamondAdventure DiamondAdventure { get; }
		public DiceMapInfo DiceMapInfo { get; }
		public DrawInfo DrawInfo { get; }
		public EngineTalentInfo EngineTalentInfo { get; }
		public EngramForgeInfo EngramForgeInfo { get; }
		public ExploreInfo ExploreInfo { get; }
		public TaskRecord TaskRecord { get; }
		public ChargeData Charge { get; }
		public EngramForgeItemContainer EngramForgeItems { get; }
		public EmblemContainer Emblems { get; }
		public UnitContainer UnitContainer { get; }
		public EquipContainer Equips { get; }
		public ThemeContainer Themes { get; }
		public FigureInfo Figure { get; }
		public GodFallInfo GodFallInfo { get; }
		public LegionInfo Legion { get; }
		public PowerChipInfo PowerChip { get; }
		public SecretMapInfo SecretMapInfo { get; }
		public ItemContainer Items { get; }
		public TeamContainer Teams { get; }
		public SpecialUnitContainer SpecialUnit { get; }
		public SerProfile SerProfile { get; }
		public PlayerProfit ProfitData { get; }
		public ShopContainer Shops { get; }
		public HeroSpiritContainer HeroSpiritContainer { get; }
		public HeroSpiritInfo HeroSpiritInfo { get; }
		public ThroneContainer Thrones { get; }

		/// <summary>What this request has given the role.</summary>
		public RewardList Rewards { get; } = new RewardList();

		/// <summary>The attributes the role's cultivation grants, worked out again on each change.</summary>
		public CultivateData CultivateData { get; }

		public Role(long guid, string account, DData db) : base(db)
		{
			Guid = guid;
			Account = account;
			Profile = new PlayerProfile(this, Record("profile"));
			Bag = new ItemBag(this, Record("bag"));
			ResonanceInfo = new ResonanceInfo(this, Record("resonance"));
			Daily = new DailyData(this, Record("daily"));
			DailyRecord = new DailyRecordData(this, Record("recordd"));
			DiamondAdventure = new DiamondAdventure(this, Record("diamonad"));
			DiceMapInfo = new DiceMapInfo(this, Record("dice"));
			DrawInfo = new DrawInfo(this, Record("draw"));
			EngineTalentInfo = new EngineTalentInfo(this, Record("enginetalent"));
			EngramForgeInfo = new EngramForgeInfo(this, Record("efinfo"));
			ExploreInfo = new ExploreInfo(this, Record("explore"));
			TaskRecord = new TaskRecord(this, Record("task"));
			Charge = new ChargeData(this, Record("charge"));
			EngramForgeItems = new EngramForgeItemContainer(this, Record("efitems"));
			Emblems = new EmblemContainer(this, Record("emblems"));
			UnitContainer = new UnitContainer(this, Record("units"));
			Equips = new EquipContainer(this, Record("equips"));
			Themes = new ThemeContainer(this, Record("themes"));
			Figure = new FigureInfo(this, Record("figure"));
			GodFallInfo = new GodFallInfo(this, Record("godfall"));
			Legion = new LegionInfo(this, Record("legion"));
			PowerChip = new PowerChipInfo(this, Record("powerchip"));
			SecretMapInfo = new SecretMapInfo(this, Record("secretmap"));
			Items = new ItemContainer(this, Record("items"));
			Teams = new TeamContainer(this, Record("teams"));
			SpecialUnit = new SpecialUnitContainer(this, Record("sunits"));
			SerProfile = new SerProfile(this, Record("serprofile"));
			ProfitData = new PlayerProfit(this, Record("profit"));
			Shops = new ShopContainer(this, Record("shops"));
			HeroSpiritContainer = new HeroSpiritContainer(this, Record("herospirits"));
			HeroSpiritInfo = new HeroSpiritInfo(this, Record("herospiritinfo"));
			Thrones = new ThroneContainer(this, Record("thrones"));
			if (Profile.CreateTime == 0)
			{
				Profile.CreateTime = DateMgr.Game.Now;
			}
			CultivateData = new CultivateData { Role = this };
			ClearDirty();
		}

		private DData Record(string dataKey)
		{
			return DB.QueryData(dataKey) ?? new DData();
		}

		public void LogError(string message)
		{
			Log.Error($"role {Guid}: {message}");
		}

		public void LogInfo(string message)
		{
			Log.Info($"role {Guid}: {message}");
		}

		/// <summary>The name the role shows: its account.</summary>
		public string Name => Account;

		public int Level => Profile.Level;

		/// <summary>The VIP level: the role's charge level.</summary>
		public int VipLevel => Charge.Level;

		public int TotalPassLevel => Profile.TotalPassLevel;

		public int MaxPower => Profile.MaxPower;

		/// <summary>When the role was made (unix seconds).</summary>
		public long CreateTime => Profile.CreateTime;

		/// <summary>A new id for an instance the role gets.</summary>
		public long BuildGUID()
		{
			return IdGenerater.GenerateId();
		}

		/// <summary>A unit of the role, an ordinary or a special one.</summary>
		public UnitEns GetUnit(long iid)
		{
			return UnitContainer.Get(iid) ?? SpecialUnit.Get(iid);
		}

		/// <summary>
		/// Gives num special units of the class (theme heroes) at the quality; iid: in, the id of
		/// the first (0 for a new one), out, the id it got.
		/// </summary>
		public void AddSpecialUnit(ref long iid, int unitId, int num, string from, int quality)
		{
			for (int i = 0; i < num; i++)
			{
				long id = i == 0 && iid > 0 ? iid : IdGenerater.GenerateId();
				if (i == 0)
				{
					iid = id;
				}
				SpecialUnit.Add(id, unitId, quality, UnitEnsType.ThemeHero);
			}
			LogUtil.LogItem(this, unitId, 1, num, from);
		}

		/// <summary>
		/// Takes a special unit away, and down from the team slots it held.
		/// </summary>
		public void RemoveSpecialUnit(long iid, string from)
		{
			UnitEns unit = SpecialUnit.Get(iid);
			foreach (TeamEns team in Teams.Values)
			{
				if (team.IID2Slot.TryGetValue(iid, out int slot))
				{
					team.UnitDown(slot);
				}
			}
			SpecialUnit.Remove(iid.UID());
			LogUtil.LogItem(this, unit.ClassId, -1, 1, from);
		}

		public bool ExistTeam(int no)
		{
			return Teams.Get(no) != null;
		}

		public Theme GetTheme(int id)
		{
			return Themes.Get(id);
		}

		public T GetTheme<T>(int id) where T : Theme
		{
			return Themes.Get(id) as T;
		}

		/// <summary>The role's main welcome-back theme (ThemeWelcomeBack), or null.</summary>
		public Theme GetThemeWelcomeBackMain()
		{
			return Themes.Values.OfType<ThemeWelcomeBack>().FirstOrDefault();
		}

		/// <summary>The role's void clash theme, or null.</summary>
		public VoidClashBattle GetVoidClash()
		{
			return Themes.Values.OfType<VoidClashBattle>().FirstOrDefault();
		}

		public int GetItemNum(int classId)
		{
			return Bag.GetNum(classId);
		}

		/// <summary>
		/// Whether the role has at least so many of an item.
		/// </summary>
		public bool CheckCost(int classId, int amount)
		{
			return Bag.GetNum(classId) >= amount;
		}

		/// <summary>Takes so many of an item; the use is logged.</summary>
		public void CostItem(int classId, int amount, string from)
		{
			Bag.Add(classId, -amount);
			Log.Info($"role {Guid} spends {amount} x {classId} on {from}");
		}

		public void Cost(int classId, int amount, string from)
		{
			CostItem(classId, amount, from);
		}

		/// <summary>Takes each item of the list its amount.</summary>
		public void Cost(int[] classIds, int[] amounts, string from)
		{
			for (int i = 0; i < classIds.Length; i++)
			{
				CostItem(classIds[i], amounts[i], from);
			}
		}

		public void UseDiamond(int amount, string from)
		{
			CostItem(Player.Diamond, amount, from);
		}

		public bool CheckDiamond(int amount)
		{
			return CheckCost(Player.Diamond, amount);
		}

		/// <summary>
		/// Null when the role has so many of the item, else the error key: NotEnough_Gold,
		/// NotEnough_Diamond or NotEnough_Item.
		/// </summary>
		public string CheckCostX(int classId, int amount)
		{
			if (CheckCost(classId, amount))
			{
				return null;
			}
			switch (classId)
			{
				case Player.Gold:
					return "NotEnough_Gold";
				case Player.Diamond:
					return "NotEnough_Diamond";
				default:
					return "NotEnough_Item";
			}
		}

		/// <summary>
		/// Takes all the role holds of an item (a theme's leftovers); the drop is logged.
		/// </summary>
		public void DropItem(int classId, string from)
		{
			int num = Bag.GetNum(classId);
			if (num > 0)
			{
				Bag.Add(classId, -num);
				LogItem(classId, -1, num, from);
			}
		}

		/// <summary>The role's record of a counted deed (TaskRecord).</summary>
		public int GetRecord(int type)
		{
			return TaskRecord.Get(type);
		}

		/// <summary>The role's record of a deed for one key (a hero, a boss, ...).</summary>
		public int GetRecord(int type, int key)
		{
			return TaskRecord.Get(type, key);
		}

		/// <summary>Today's record of a counted deed, kept in DailyRecord under its number.</summary>
		public int GetDailyRecord(int type)
		{
			return DailyRecord.GetInt(type.ToString(), 0);
		}

		/// <summary>Today's progress of a daily task, kept in DailyRecord under "t" and its id.</summary>
		public int GetDailyTaskProg(int id)
		{
			return DailyRecord.GetInt("t" + id, 0);
		}

		/// <summary>Whether the month card runs at the time (0: now).</summary>
		public bool IsInMonthCard(int time = 0)
		{
			return Charge.MonthCardDeadLine > (time == 0 ? DateMgr.Game.Now : time);
		}

		/// <summary>Whether the season card runs at the time (0: now).</summary>
		public bool IsInSeasonCard(int time = 0)
		{
			return Charge.SeasonCardDeadLine > (time == 0 ? DateMgr.Game.Now : time);
		}

		/// <summary>
		/// The gold of one explore tick whose output is value: the role has no explore bonus, so
		/// it is the value itself; the same holds for the exp and the unit exp below.
		/// </summary>
		public int GetExploreOnceGold(int value)
		{
			return value;
		}

		public int GetExploreOnceExp(int value)
		{
			return value;
		}

		public int GetExploreOnceUnitExp(int value)
		{
			return value;
		}

		/// <summary>
		/// Lists a grant in this request's rewards.
		/// </summary>
		public void AddReward(long uid, int classId, int amount)
		{
			Rewards.Add(uid, classId, amount, 0);
		}

		/// <summary>
		/// This request's grants, each {"ID", "Num"} and "IID" for an instance, under "items".
		/// </summary>
		public DData ExportBonus()
		{
			List<DData> items = Rewards.Items.ConvertAll(item => item.Uid > 0
				? new DData("ID", item.ClassId, "Num", item.Amount, "IID", item.Uid)
				: new DData("ID", item.ClassId, "Num", item.Amount));
			return new DData("items", items);
		}

		public void LogItem(int classId, int dir, int amount, string from)
		{
			LogUtil.LogItem(this, classId, dir, amount, from);
		}

		public void AddTaskRecord(TASKTYPE type, int count)
		{
			TaskRecord.Add((int)type, count);
		}

		public void AddTaskRecord(TaskType type, int count)
		{
			TaskRecord.Add((int)type, count);
		}

		/// <summary>
		/// Pushes a message to the client while the role is online.
		/// </summary>
		public void SendMessage(int msgId, DData data)
		{
			Player?.Session?.Send(new G2C_Push { MsgId = msgId, Data = data.ToProtoBytes() });
		}

		/// <summary>
		/// Pushes a message of a type naming what changed (e.g. a theme id) while the role is online,
		/// in the form Player.AddExtraMessage sends.
		/// </summary>
		public void AddExtraMessage(int type, int id)
		{
			SendMessage(type, new DData("value", id));
		}
	}
}
