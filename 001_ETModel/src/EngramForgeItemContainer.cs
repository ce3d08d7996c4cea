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
	/// index of entry i, l{i} its level), the snapshot of the item as it was first obtained, the
	/// snapshots of the copies its stars consumed ("cl") and the entries a rebuild rolled ("rb").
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

		public DData[] ConsumeList => DB.QueryDataList("cl")?.ToArray();

		/// <summary>The entries a rebuild rolled, until they are applied or cleared.</summary>
		public DData RebuildAttrs
		{
			get { return GetData("rb"); }
			set { SetData("rb", value); }
		}

		public EngramForgeItemEns(DDomain domain, DData db, long iid) : base(domain, db, false, true)
		{
			IID = iid;
		}

		/// <summary>
		/// The item's fields as they are now, without its snapshots and rebuild.
		/// </summary>
		public DData BuildBaseSnapshot()
		{
			DData snapshot = Clone(DB);
			snapshot.Remove("base");
			snapshot.Remove("cl");
			snapshot.Remove("rb");
			return snapshot;
		}

		public DData ExportSnapshot()
		{
			return BuildBaseSnapshot();
		}

		/// <summary>
		/// The item as it was first obtained, or as it is when it never consumed a copy.
		/// </summary>
		public DData ExportBaseSnapshot()
		{
			return BaseItemData == null ? ExportSnapshot() : Clone(BaseItemData);
		}

		public void AppendConsumeSnapshots(List<DData> snapshots)
		{
			Set("cl", (DB.QueryDataList("cl") ?? new List<DData>()).Concat(snapshots).ToList());
		}

		public void ClearRebuildAttrs()
		{
			Set("rb", null);
		}

		/// <summary>
		/// The rolled entries become the item's (without their lock marks k{i}); false when there
		/// are none.
		/// </summary>
		public bool ApplyRebuildAttrs()
		{
			DData rebuilt = RebuildAttrs;
			if (rebuilt == null)
			{
				return false;
			}
			DData attrs = new DData();
			foreach (KeyValuePair<string, object> kv in rebuilt)
			{
				if (!kv.Key.StartsWith("k"))
				{
					attrs.Set(kv.Key, kv.Value);
				}
			}
			SetData("attrs", attrs);
			ClearRebuildAttrs();
			return true;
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
