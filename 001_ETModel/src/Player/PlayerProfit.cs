namespace ETModel
{
	/// <summary>
	/// The role's profits, under "profit": each a percentage that an amount the role gets is
	/// raised by, or a number of a perk (its VIP level's attribute), kept under its name.
	/// </summary>
	public class PlayerProfit : IRoleObject
	{
		public void SetAttr(string attr, Fix64 value)
		{
			SetInt(attr, value.int_value);
		}

		public void AddAttr(string attr, Fix64 value)
		{
			SetInt(attr, GetInt(attr) + value.int_value);
		}

		public override string DataKey => "profit";

		public PlayerProfit(DDomain domain, DData db) : base(domain, db, true, true) { }

		/// <summary>The percentage more diamonds of the month card's daily reward.</summary>
		public int MonthCardDiamond
		{
			get { return GetInt(nameof(MonthCardDiamond)); }
			set { SetInt(nameof(MonthCardDiamond), value); }
		}

		/// <summary>The percentage more diamonds of the season card's daily reward.</summary>
		public int SeasonCardDiamond
		{
			get { return GetInt(nameof(SeasonCardDiamond)); }
			set { SetInt(nameof(SeasonCardDiamond), value); }
		}
	}

	public static class PlayerProfitExtension
	{
		/// <summary>
		/// What the role's profit of that name (a PlayerProfit member) adds to the amount: the
		/// amount times its percentage, rounded down; 0 without one.
		/// </summary>
		public static int GetProfit(this Role role, int amount, string profitName)
		{
			return (int)((long)amount * role.ProfitData.GetInt(profitName) / 100);
		}
	}
}
