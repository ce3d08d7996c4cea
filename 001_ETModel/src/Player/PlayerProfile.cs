namespace ETModel
{
	/// <summary>
	/// The role's profile: its level and its emblem luck.
	/// </summary>
	public class PlayerProfile : IRoleObject
	{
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

		public PlayerProfile(DDomain domain, DData db) : base(domain, db, true, true) { }
	}
}
