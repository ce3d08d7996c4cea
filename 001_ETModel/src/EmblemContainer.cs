using System.Collections.Generic;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// The role's emblems, under "emblems"; a stack of copies of one emblem class is one entry.
	/// </summary>
	public class EmblemContainer : DContainer
	{
		public override string DataKey => "emblems";

		public EmblemContainer(DDomain domain, DData db) : base(domain, db) { }

		protected override IRoleObject Create(string uid, DData data)
		{
			return new EmblemEns(Domain, data, uid.UID());
		}

		public EmblemEns Get(long iid)
		{
			return GetItem(iid.UID()) as EmblemEns;
		}

		public IEnumerable<EmblemEns> Values => Items.Cast<EmblemEns>().ToList();
	}

	/// <summary>
	/// An emblem stack: its class (EmblemEnsExtension.BuildKey of the star tier's item and the sub
	/// key), its copies ("n"), the units wearing a copy ("eq"), its refine level ("lv") and the
	/// attribute bonus it gives ("at", percent), its skills ("s", each GetSkillId and level) and
	/// those a reset rolled ("ts"), the rare points ("rv") and the lock ("lk").
	/// </summary>
	public class EmblemEns : IRoleObject
	{
		private List<long> m_Equipers;

		public override string DataKey => IID.UID();

		public long IID { get; }

		public int ClassId => GetInt("ClassId", 0);

		/// <summary>The copies; a stack with none left is dropped.</summary>
		public int Amount
		{
			get { return GetInt("n", 1); }
			set
			{
				if (value > 0)
				{
					SetInt("n", value);
				}
				else
				{
					Domain.Emblems.Remove(DataKey);
				}
			}
		}

		/// <summary>The units wearing a copy; set it again after a change so it is saved.</summary>
		public List<long> Equipers
		{
			get { return m_Equipers ??= DB.QueryLongList("eq"); }
			set
			{
				m_Equipers = value;
				Set("eq", value);
			}
		}

		public bool IsEquip => Equipers?.Count > 0;

		/// <summary>The first unit wearing a copy, or 0; set, the one unit wearing it (0: none).</summary>
		public long Equiper
		{
			get { return IsEquip ? Equipers[0] : 0; }
			set { Equipers = value > 0 ? new List<long> { value } : new List<long>(); }
		}

		public bool Lock
		{
			get { return GetBoolean("lk", false); }
			set { SetBoolean("lk", value); }
		}

		public int Level
		{
			get { return GetInt("lv", 0); }
			set { SetInt("lv", value); }
		}

		public int Attr
		{
			get { return GetInt("at", 0); }
			set { SetInt("at", value); }
		}

		public int RareValue
		{
			get { return GetInt("rv", 0); }
			set { SetInt("rv", value); }
		}

		public List<int> Slots
		{
			get { return GetIntList("s"); }
			set { Set("s", value); }
		}

		public List<int> TempSlots
		{
			get { return GetIntList("ts"); }
			set { Set("ts", value); }
		}

		public EmblemEns(DDomain domain, DData db, long iid) : base(domain, db, false, true)
		{
			IID = iid;
		}

		/// <summary>The copies no unit wears.</summary>
		public int GetAmount()
		{
			return Amount - GetUsed();
		}

		public int GetUsed()
		{
			return Equipers?.Count ?? 0;
		}
	}
}
