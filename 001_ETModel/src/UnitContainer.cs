using System.Collections.Generic;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// The role's units, under "units".
	/// </summary>
	public class UnitContainer : DContainer
	{
		public override string DataKey => "units";

		public UnitContainer(DDomain domain, DData db) : base(domain, db) { }

		protected override IRoleObject Create(string uid, DData data)
		{
			return new UnitEns(Domain, data, uid.UID());
		}

		public UnitEns Get(long iid)
		{
			return GetItem(iid.UID()) as UnitEns;
		}

		public IEnumerable<UnitEns> Values => Items.Cast<UnitEns>();

		public int GetHerosCount()
		{
			return Values.Count(unit => UnitConfigCategory.Instance.TryGet(unit.ClassId)?.IsHero == true);
		}

		/// <summary>The index-th unit (from 1) of the class, or null.</summary>
		public UnitEns GetUnitByClassId(int classId, int index)
		{
			return Values.Where(unit => unit.ClassId == classId).Skip(index - 1).FirstOrDefault();
		}

		/// <summary>A new unit of the class, at its configured quality.</summary>
		public UnitEns Add(int classId)
		{
			int quality = UnitConfigCategory.Instance.TryGet(classId)?.Quality ?? 0;
			return (UnitEns)New(IdGenerater.GenerateId().UID(), new DData("ClassId", classId, "q", quality));
		}
	}

	/// <summary>
	/// A unit: its class, its quality ("q"), its level ("lv"), its special kind ("t", a
	/// UnitEnsType; 0 for an ordinary unit) and the emblem worn in each slot ("em", 0 for none).
	/// Its attributes by source are worked out again on each change.
	/// </summary>
	public class UnitEns : IRoleObject
	{
		public override string DataKey => IID.UID();

		public long IID { get; }

		public int ClassId => GetInt("ClassId", 0);

		public int UnitId => ClassId;

		/// <summary>The unit's power: the Hp, Atk and Defend of its attribute groups together.</summary>
		public long Power => BattleData.Attrs.Groups.Values.Sum(g => (long)(g.Get("Hp") + g.Get("Atk") + g.Get("Defend")).int_value);

		public UnitConfig Config()
		{
			return UnitConfigCategory.Instance.Get(ClassId);
		}

		public int Quality => GetInt("q", 0);

		public int Level
		{
			get { return GetInt("lv", 1); }
			set { SetInt("lv", value); }
		}

		/// <summary>The special kind (UnitEnsType), 0 for an ordinary unit.</summary>
		public int Type => GetInt("t", 0);

		public BattleData BattleData { get; } = new BattleData();

		public UnitEns(DDomain domain, DData db, long iid) : base(domain, db, false, true)
		{
			IID = iid;
		}

		public long GetEmblem(int slot)
		{
			List<long> emblems = DB.QueryLongList("em");
			return slot >= 0 && slot < emblems?.Count ? emblems[slot] : 0;
		}

		/// <summary>The slot the emblem is worn in, or -1.</summary>
		public int GetEmblemSlot(long iid)
		{
			return DB.QueryLongList("em")?.IndexOf(iid) ?? -1;
		}

		public void SetEmblem(int slot, long iid)
		{
			List<long> emblems = DB.QueryLongList("em") ?? new List<long>();
			while (emblems.Count <= slot)
			{
				emblems.Add(0);
			}
			emblems[slot] = iid;
			Set("em", emblems);
		}

		/// <summary>
		/// Puts another emblem (or none, with 0) in each slot the old one is worn in.
		/// </summary>
		public void ReplaceEmblem(long oldIId, long newIId)
		{
			List<long> emblems = DB.QueryLongList("em");
			if (emblems != null)
			{
				Set("em", emblems.ConvertAll(iid => iid == oldIId ? newIId : iid));
			}
		}
	}
}
