namespace ETModel
{
	/// <summary>
	/// The role's resonance: when its hero and holy resonance were last refreshed.
	/// </summary>
	public class ResonanceInfo : IRoleObject
	{
		public override string DataKey => "resonance";

		/// <summary>The resonance's equipment of each slot (no: the EquipType), an EquipInfo.</summary>
		public static readonly FragmentValue EquipResonanceValue = new FragmentValue("eq", 32);

		public int HeroRefreshTime
		{
			get { return GetInt("ht", 0); }
			set { SetInt("ht", value); }
		}

		public int HolyRefreshTime
		{
			get { return GetInt("hh", 0); }
			set { SetInt("hh", value); }
		}

		/// <summary>
		/// Refreshes the hero resonance; with notify the client is told.
		/// </summary>
		public void RefreshHeroResonance(bool notify)
		{
			HeroRefreshTime = DateMgr.Game.Now;
			if (notify)
			{
				Domain?.SendMessage(MsgHeroResonance, new DData("time", HeroRefreshTime));
			}
		}

		public void RefreshHolyResonance(bool notify)
		{
			HolyRefreshTime = DateMgr.Game.Now;
			if (notify)
			{
				Domain?.SendMessage(MsgHolyResonance, new DData("time", HolyRefreshTime));
			}
		}

		/// <summary>The pushes that tell a refresh.</summary>
		public const int MsgHeroResonance = 601;
		public const int MsgHolyResonance = 602;

		public ResonanceInfo(DDomain domain, DData db) : base(domain, db, true, true) { }
	}
}
