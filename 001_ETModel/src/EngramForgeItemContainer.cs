using System.Collections.Generic;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// The role's engram forge items, under "efitems".
	/// </summary>
	public class EngramForgeItemContainer : DContainer
	{
		public override string DataKey => "efitems";

		public EngramForgeItemContainer(DDomain domain, DData db) : base(domain, db) { }

		protected override IRoleObject Create(string uid, DData data)
		{
			return new EngramForgeItemEns(Domain, data, uid.UID());
		}

		public EngramForgeItemEns Get(long iid)
		{
			return GetItem(iid.UID()) as EngramForgeItemEns;
		}

		public IEnumerable<EngramForgeItemEns> Values => Items.Cast<EngramForgeItemEns>();
	}

	/// <summary>
	/// An engram forge item: its class, level, star, awakening and entries (attrs: a{i} the pool
	/// index of entry i, l{i} its level), and the snapshot of the item as it was first obtained.
	/// </summary>
	public class EngramForgeItemEns : IRoleObject
	{
		public override string DataKey => IID.UID();

		public long IID { get; }

		public int ClassId => GetInt("ClassId", 0);

		public int Star
		{
			get { return GetInt("st", 1); }
			set { SetInt("st", value); }
		}

		public int Awake
		{
			get { return GetInt("ak", 0); }
			set { SetInt("ak", value); }
		}

		public DData Attrs => GetData("attrs");

		/// <summary>The item as it was first obtained; null until it is set.</summary>
		public DData BaseItemData
		{
			get { return GetData("base"); }
			set { SetData("base", value); }
		}

		public EngramForgeItemEns(DDomain domain, DData db, long iid) : base(domain, db, false, true)
		{
			IID = iid;
		}

		/// <summary>
		/// The item's fields as they are now, without its base snapshot.
		/// </summary>
		public DData BuildBaseSnapshot()
		{
			DData snapshot = Clone(DB);
			snapshot.Remove("base");
			return snapshot;
		}

		/// <summary>
		/// A deep copy of an item's fields.
		/// </summary>
		public static DData Clone(DData data)
		{
			return new DData(data.ToString());
		}
	}
}
