namespace ETModel
{
	/// <summary>
	/// The role's hero spirit record, under "herospiritinfo": the plan in use ("plan", 0-3), the
	/// items each plan has used ("i" and the plan: item id -> count) and the best achieve reached
	/// ("ma", the rank's score).
	/// </summary>
	public class HeroSpiritInfo : IRoleObject
	{
		public override string DataKey => "herospiritinfo";

		public HeroSpiritInfo(DDomain domain, DData db) : base(domain, db, true, true) { }

		public int Plan
		{
			get { return GetInt("plan", 0); }
			set { SetInt("plan", value); }
		}

		public int MaxAchieve
		{
			get { return GetInt("ma", 0); }
			set { SetInt("ma", value); }
		}

		/// <summary>The items the plan has used, by item id; empty (and not stored) when it has none.</summary>
		public DData GetPlanItems(int plan)
		{
			return GetData("i" + plan) ?? new DData();
		}

		public void ClearPlanItemsUse(int plan)
		{
			DB.Remove("i" + plan);
			Changed();
		}
	}
}
