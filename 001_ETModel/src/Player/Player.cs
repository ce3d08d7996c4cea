namespace ETModel
{
	/// <summary>
	/// A role that is online: its role, and the session its client is on.
	/// </summary>
	public class Player : Component
	{
		/// <summary>The profile level from which resonance is open.</summary>
		public const int ResonanceUnlockLevel = 30;

		/// <summary>The item classes of gold and diamonds.</summary>
		public const int Gold = 1001;
		public const int Diamond = 1002;

		public Role Role { get; set; }

		public Session Session { get; set; }

		/// <summary>The channel the client logged in on.</summary>
		public GameChannel ChannelType { get; set; }

		public string Account => Role.Account;

		/// <summary>The role's id, as the records and mailboxes name their owner.</summary>
		public string Guid => Role.Guid.ToString();

		public long ActorId => Role.Guid;

		public PlayerProfile Profile => Role.Profile;

		public int Level => Profile.Level;

		public EngineTalentInfo EngineTalentInfo => Role.EngineTalentInfo;

		public EngramForgeInfo EngramForgeInfo => Role.EngramForgeInfo;

		public ResonanceInfo ResonanceInfo => Role.ResonanceInfo;

		public EmblemContainer Emblems => Role.Emblems;

		public ThroneContainer Thrones => Role.Thrones;

		/// <summary>The checked battles of this session, by kind.</summary>
		public System.Collections.Generic.Dictionary<BattleType, DData> Battles { get; } = new System.Collections.Generic.Dictionary<BattleType, DData>();

		/// <summary>The battles this session started, by kind: their seed and team.</summary>
		public System.Collections.Generic.Dictionary<BattleType, DData> BattleStarts { get; } = new System.Collections.Generic.Dictionary<BattleType, DData>();

		public UnitEns GetUnit(long iid)
		{
			return Role.GetUnit(iid);
		}

		/// <summary>
		/// Empties the unit's slot that holds the emblem.
		/// </summary>
		public void TakeOffEmblem(long emblemId, long unitId)
		{
			UnitEns unit = GetUnit(unitId);
			int slot = unit?.GetEmblemSlot(emblemId) ?? -1;
			if (slot >= 0)
			{
				unit.SetEmblem(slot, 0);
			}
		}

		public bool IsExercise(int id)
		{
			return PlayerProfile.Exercise.Check(Profile, id);
		}

		public bool IsExerciseReward(int id)
		{
			return PlayerProfile.ExerciseReward.Check(Profile, id);
		}

		/// <summary>
		/// The role joins the area god fall.
		/// </summary>
		public void JoinAreaGodFall()
		{
			Role.GodFallInfo.Join();
		}

		public bool IsUnlockResonance()
		{
			return Level >= ResonanceUnlockLevel;
		}

		public int GetItemNum(int classId)
		{
			return Role.Bag.GetNum(classId);
		}

		/// <summary>
		/// Whether the role has at least so many of an item.
		/// </summary>
		public bool CheckCost(int classId, int amount)
		{
			return Role.CheckCost(classId, amount);
		}

		public bool CheckGold(int amount)
		{
			return CheckCost(Gold, amount);
		}

		public void UseGold(int amount, string from)
		{
			CostItem(Gold, amount, from);
		}

		public bool CheckDiamond(int amount)
		{
			return CheckCost(Diamond, amount);
		}

		public void UseDiamond(int amount, string from)
		{
			CostItem(Diamond, amount, from);
		}

		/// <summary>
		/// Takes so many of an item; the use is logged, and with export listed in this request's
		/// rewards as a negative amount.
		/// </summary>
		public void CostItem(int classId, int amount, string from, bool export = false)
		{
			Role.CostItem(classId, amount, from);
			if (export)
			{
				Role.Rewards.Add(0, classId, -amount, 0);
			}
		}

		/// <summary>
		/// Pushes a message of a type with one value to the client.
		/// </summary>
		public void AddExtraMessage(int type, long value)
		{
			Role.SendMessage(type, new DData("value", value));
		}
	}
}
