namespace ETModel
{
	/// <summary>
	/// The role's profile: its level, its emblem luck, its engine level and the engine crystals taken,
	/// the exercises won and their rewards taken, how far it has come (campaign, tower, power),
	/// the dresses it owns, its frames and its void clash lineups.
	/// </summary>
	public class PlayerProfile : IRoleObject
	{
		private static readonly BitFlagValue32 s_EngineCrystal = new BitFlagValue32("egc", 1);

		/// <summary>The exercises won ("exw") and the exercise rewards taken ("exr"), by id.</summary>
		public static readonly BitFlagValue32 Exercise = new BitFlagValue32("exw", 1);
		public static readonly BitFlagValue32 ExerciseReward = new BitFlagValue32("exr", 1);

		/// <summary>The level of each shape fetter ("sf"), by ShapeFetterConfig id.</summary>
		public static readonly FragmentValue ShapeFetters = new FragmentValue("sf", 8);

		/// <summary>The exercise courses finished ("exf"): 1 PvE beginner, 2 PvE advance, 3 PvP beginner, 4 PvP advance.</summary>
		private static readonly BitFlagValue32 s_ExerciseFinish = new BitFlagValue32("exf", 1);

		/// <summary>The dresses owned ("dr"), by their save key.</summary>
		private static readonly BitFlagValue32 s_Dress = new BitFlagValue32("dr", 1);

		/// <summary>The head frames ("hff") and chat frames ("cff") unlocked, by number.</summary>
		public static readonly BitFlagValue32 HeadFrameFlags = new BitFlagValue32("hff", 1);
		public static readonly BitFlagValue32 ChatFrameFlags = new BitFlagValue32("cff", 1);

		public override string DataKey => "profile";

		public int Level
		{
			get { return GetInt("lv", 1); }
			set { SetInt("lv", value); }
		}

		/// <summary>Emblem luck; each 1000 opens a luck chest.</summary>
		public int EmblemValue
		{
			get { return GetInt("ev", 0); }
			set { SetInt("ev", value); }
		}

		public void SetExercise(int id, bool flag)
		{
			Exercise.Set(this, id, flag);
		}

		public void SetExerciseReward(int id, bool flag)
		{
			ExerciseReward.Set(this, id, flag);
		}

		public int EngineLevel
		{
			get { return GetInt("egl", 0); }
			set { SetInt("egl", value); }
		}

		public bool IsGotEngineCrystal(int level)
		{
			return s_EngineCrystal.Check(this, level);
		}

		public void SetGotEngineCrystal(int level)
		{
			s_EngineCrystal.Set(this, level, true);
		}

		/// <summary>When the role was made (unix seconds).</summary>
		public long CreateTime
		{
			get { return GetLong("ct", 0); }
			set { SetLong("ct", value); }
		}

		/// <summary>The active points of the role's last day.</summary>
		public int LastActive
		{
			get { return GetInt("la", 0); }
			set { SetInt("la", value); }
		}

		/// <summary>The campaign chapter and level the role is at, from 1.</summary>
		public int BattleChapter
		{
			get { return GetInt("bc", 1); }
			set { SetInt("bc", value); }
		}

		public int BattleLevel
		{
			get { return GetInt("bl", 1); }
			set { SetInt("bl", value); }
		}

		/// <summary>The campaign levels passed in all.</summary>
		public int TotalPassLevel
		{
			get { return GetInt("tpl", 0); }
			set { SetInt("tpl", value); }
		}

		/// <summary>The tower floor the role is at, from 1.</summary>
		public int TowerLevel
		{
			get { return GetInt("twl", 1); }
			set { SetInt("twl", value); }
		}

		/// <summary>The highest power the role's lineup has had.</summary>
		public int MaxPower
		{
			get { return GetInt("mp", 0); }
			set { SetInt("mp", value); }
		}

		/// <summary>The void clash lineups ("vct"), by boss id: {Shape, SlotInfos [{IID, Slot}]}.</summary>
		public DData VoidClashTeam
		{
			get { return GetData("vct"); }
			set { SetData("vct", value); }
		}

		/// <summary>The chat frame the role shows ("cf"; 0: none chosen).</summary>
		public int ChatFrame
		{
			get { return GetInt("cf", 0); }
			set { SetInt("cf", value); }
		}

		public bool GetHaveDress(int saveKey)
		{
			return s_Dress.Check(this, saveKey);
		}

		public bool IsExercisePveBeginnerFinish()
		{
			return s_ExerciseFinish.Check(this, 1);
		}

		public bool IsExercisePveAdvanceFinish()
		{
			return s_ExerciseFinish.Check(this, 2);
		}

		public bool IsExercisePvpBeginnerFinish()
		{
			return s_ExerciseFinish.Check(this, 3);
		}

		public bool IsExercisePvpAdvanceFinish()
		{
			return s_ExerciseFinish.Check(this, 4);
		}

		public PlayerProfile(DDomain domain, DData db) : base(domain, db, true, true) { }
	}
}
