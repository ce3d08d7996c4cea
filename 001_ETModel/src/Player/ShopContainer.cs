using System.Collections.Generic;

namespace ETModel
{
	/// <summary>The role's shops, under "shops", each under its id.</summary>
	public class ShopContainer : DContainer
	{
		public override string DataKey => "shops";

		public ShopContainer(DDomain domain, DData db) : base(domain, db) { }

		protected override IRoleObject Create(string uid, DData data)
		{
			return new PlayShop(Domain, data, uid);
		}

		/// <summary>The role's shop of the id, or null.</summary>
		public PlayShop Get(int id)
		{
			return GetItem(id.ToString()) as PlayShop;
		}
	}

	/// <summary>
	/// A shop of the role: the table its goods come from ("c", a ConfigFile of a shop table), the
	/// goods on sale ("g", rows of the table) and how many of each the role bought ("b").
	/// </summary>
	public class PlayShop : IRoleObject
	{
		private readonly string m_Id;

		public PlayShop(DDomain domain, DData db, string id) : base(domain, db, false, true)
		{
			m_Id = id;
		}

		public override string DataKey => m_Id;

		public string ConfigFile => GetString("c", "");

		public List<int> Goods { get { return GetIntList("g") ?? new List<int>(); } set { Set("g", value); } }

		public DData Bought { get { return GetData("b") ?? new DData(); } set { SetData("b", value); } }
	}
}
