namespace ETModel
{
	/// <summary>
	/// The role's profile: its level, its emblem luck, its engine level and the engine crystals taken,
	/// the exercises won and their rewards taken.
	/// </summary>
	public class PlayerProfile : IRoleObject
	{
		private static readonly BitFlagValue32 s_EngineCrystal = new BitFlagValue32("egc", 1);

		/// <summary>The exercises won ("exw") and the exercise rewards taken ("exr"), by id.</summary>
		public static readonly BitFlagValue32 Exercise = new BitFlagValue32("exw", 1);
		public static readonly BitFlagValue32 ExerciseReward = new BitFlagValue32("exr", 1);

		/// <summary>The level of each shape fetter ("sf"), by ShapeFetterConfig id.</summary>
		public static readonly FragmentValue ShapeFetters = new FragmentValue("sf", 8);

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

		public PlayerProfile(DDomain domain, DData db) : base(domain, db, true, true) { }
	}
}
