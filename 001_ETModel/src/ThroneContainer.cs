namespace ETModel
{
	/// <summary>
	/// The role's thrones, under "thrones", each under its ThroneConfig id.
	/// </summary>
	public class ThroneContainer : DContainer
	{
		public override string DataKey => "thrones";

		public ThroneContainer(DDomain domain, DData db) : base(domain, db) { }

		protected override IRoleObject Create(string uid, DData data)
		{
			return new ThroneEns(Domain, data, uid);
		}

		public ThroneEns Get(int id)
		{
			return GetItem(id.ToString()) as ThroneEns;
		}
	}

	/// <summary>
	/// A throne: its star ("st"), level ("lv"), the units on it ("us") and the throne item
	/// attached to it ("it", a ThroneConfig id).
	/// </summary>
	public class ThroneEns : IRoleObject
	{
		private readonly string m_Id;

		public override string DataKey => m_Id;

		public int Star => GetInt("st", 0);

		public ThroneEns(DDomain domain, DData db, string id) : base(domain, db, false, true)
		{
			m_Id = id;
		}
	}
}
