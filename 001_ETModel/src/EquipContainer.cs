using System.Collections.Generic;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// The role's equipment, under "equips".
	/// </summary>
	public class EquipContainer : DContainer
	{
		public override string DataKey => "equips";

		public EquipContainer(DDomain domain, DData db) : base(domain, db) { }

		protected override IRoleObject Create(string uid, DData data)
		{
			return new EquipEns(Domain, data, uid.UID());
		}

		public EquipEns Get(long iid)
		{
			return GetItem(iid.UID()) as EquipEns;
		}

		public IEnumerable<EquipEns> Values => Items.Cast<EquipEns>().ToList();
	}

	/// <summary>
	/// A piece of equipment: its class, the unit wearing it ("er", 0 for none), its strength level
	/// ("lv"), star ("st"), awakening ("ak") and refine level ("slv").
	/// </summary>
	public class EquipEns : IRoleObject
	{
		public override string DataKey => IID.UID();

		public long IID { get; }

		public int ClassId
		{
			get { return GetInt("ClassId", 0); }
			set { SetInt("ClassId", value); }
		}

		public long Wearer
		{
			get { return GetLong("er", 0); }
			set { SetLong("er", value); }
		}

		public int Level
		{
			get { return GetInt("lv", 0); }
			set { SetInt("lv", value); }
		}

		public int Star
		{
			get { return GetInt("st", 0); }
			set { SetInt("st", value); }
		}

		public int Awake
		{
			get { return GetInt("ak", 0); }
			set { SetInt("ak", value); }
		}

		public int SLevel
		{
			get { return GetInt("slv", 0); }
			set { SetInt("slv", value); }
		}

		public EquipEns(DDomain domain, DData db, long iid) : base(domain, db, false, true)
		{
			IID = iid;
		}
	}
}
