namespace ETModel
{
	/// <summary>
	/// The role's hero spirits, under "herospirits": one entry a spirit of a plan, by its
	/// HeroSpiritEns.GetEnsId (as a uid).
	/// </summary>
	public class HeroSpiritContainer : DContainer
	{
		public override string DataKey => "herospirits";

		public HeroSpiritContainer(DDomain domain, DData db) : base(domain, db) { }

		protected override IRoleObject Create(string uid, DData data)
		{
			return new HeroSpiritEns(Domain, data, (int)uid.UID());
		}

		public HeroSpiritEns Get(int ensId)
		{
			return GetItem(((long)ensId).UID()) as HeroSpiritEns;
		}

		public void Remove(int ensId)
		{
			Remove(((long)ensId).UID());
		}

		/// <summary>
		/// The achieve of a plan: each active spirit of it counts 1 and its stars.
		/// </summary>
		public int GetTotalAchieve(int plan)
		{
			int achieve = 0;
			foreach (IRoleObject item in Items)
			{
				if (item is HeroSpiritEns ens && ens.Plan == plan && ens.IsActive)
				{
					achieve += 1 + ens.Star;
				}
			}
			return achieve;
		}
	}

	/// <summary>
	/// A hero spirit of one plan: whether it is active ("a"), its stars ("st") and whether it is
	/// a wish spirit ("w"), which a reset keeps in place.
	/// </summary>
	public class HeroSpiritEns : IRoleObject
	{
		public override string DataKey => ((long)EnsId).UID();

		/// <summary>GetEnsId of its plan and config.</summary>
		public int EnsId { get; }

		public int Plan => EnsId % 10;

		public bool IsActive
		{
			get { return GetBoolean("a", false); }
			set { SetBoolean("a", value); }
		}

		public int Star
		{
			get { return GetInt("st", 0); }
			set { SetInt("st", value); }
		}

		public bool IsWish
		{
			get { return GetBoolean("w", false); }
			set { SetBoolean("w", value); }
		}

		public HeroSpiritEns(DDomain domain, DData db, int ensId) : base(domain, db, false, true)
		{
			EnsId = ensId;
		}

		/// <summary>The id of a spirit (HeroSpiritConfig id) on a plan (0-3): config id * 10 + plan.</summary>
		public static int GetEnsId(int plan, int configId)
		{
			return configId * 10 + plan;
		}
	}
}
