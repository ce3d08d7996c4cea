using System.Collections.Generic;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// The role's teams, under "teams", each under its number (RoleTeamConfig Id).
	/// </summary>
	public class TeamContainer : DContainer
	{
		public override string DataKey => "teams";

		public TeamContainer(DDomain domain, DData db) : base(domain, db) { }

		protected override IRoleObject Create(string uid, DData data)
		{
			return new TeamEns(Domain, data, uid);
		}

		public TeamEns Get(int no)
		{
			return GetItem(no.ToString()) as TeamEns;
		}

		/// <summary>A new empty team under the number, in place of any team there.</summary>
		public TeamEns Create(int no)
		{
			return (TeamEns)New(no.ToString(), new DData());
		}

		public void Drop(int no)
		{
			Remove(no.ToString());
		}

		public IEnumerable<TeamEns> Values => Items.Cast<TeamEns>().ToList();
	}

	/// <summary>
	/// A team: its shape ("sp") and the unit in each slot ("sl": slot -> unit id); a unit holds
	/// one slot at most.
	/// </summary>
	public class TeamEns : IRoleObject
	{
		private readonly string m_Index;

		public override string DataKey => m_Index;

		/// <summary>The team's number, as its key.</summary>
		public string Index => m_Index;

		public int Shape => GetInt("sp", 0);

		/// <summary>The team's number.</summary>
		public int No => int.Parse(m_Index);

		/// <summary>The power of the team: its units' together.</summary>
		public long Power => IID2Slot.Keys.Select(Domain.GetUnit).Where(u => u != null).Sum(u => u.Power);

		/// <summary>The unit in the slot, or null.</summary>
		public UnitEns GetUnit(int slot)
		{
			long iid = IID2Slot.FirstOrDefault(kv => kv.Value == slot).Key;
			return iid == 0 ? null : Domain.GetUnit(iid);
		}

		public TeamEns(DDomain domain, DData db, string index) : base(domain, db, false, true)
		{
			m_Index = index;
		}

		public void SetShape(int shape)
		{
			SetInt("sp", shape);
		}

		private DData Slots => GetData("sl") ?? new DData();

		/// <summary>The slot of each unit in the team, by unit id.</summary>
		public Dictionary<long, int> IID2Slot
		{
			get
			{
				DData slots = Slots;
				return slots.Keys.ToDictionary(key => slots.QueryLong(key), int.Parse);
			}
		}

		/// <summary>The units in the team, by their class.</summary>
		public Dictionary<int, UnitEns> ID2Unit
		{
			get
			{
				Dictionary<int, UnitEns> units = new Dictionary<int, UnitEns>();
				foreach (long iid in IID2Slot.Keys)
				{
					UnitEns unit = Domain.GetUnit(iid);
					if (unit != null)
					{
						units[unit.ClassId] = unit;
					}
				}
				return units;
			}
		}

		/// <summary>Each filled slot as {"IID", "Slot"}.</summary>
		public List<DData> GetSlotInfos()
		{
			return IID2Slot.Select(kv => new DData("IID", kv.Key, "Slot", kv.Value)).ToList();
		}

		/// <summary>Puts the unit in the slot, leaving the slot it held before.</summary>
		public void UnitUp(int slot, UnitEns unit)
		{
			DData slots = Slots;
			if (IID2Slot.TryGetValue(unit.IID, out int old))
			{
				slots.Remove(old.ToString());
			}
			slots.SetLong(slot.ToString(), unit.IID);
			SetData("sl", slots);
		}

		public void UnitDown(int slot)
		{
			DData slots = Slots;
			slots.Remove(slot.ToString());
			SetData("sl", slots);
		}
	}
}
