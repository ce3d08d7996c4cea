using System.Collections.Generic;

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

		public UnitEns GetUnit(long iid)
		{
			return UnitContainer.Get(iid);
		}

		public Theme GetTheme(int id)
		{
			return Themes.Get(id);
		}

		public T GetTheme<T>(int id) where T : Theme
		{
			return Themes.Get(id) as T;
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
	}
}
