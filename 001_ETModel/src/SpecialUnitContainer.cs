using System.Collections.Generic;
using System.Linq;

namespace ETModel
{
	/// <summary>
	/// The role's special units, under "sunits": units a theme lends for its run, kept apart
	/// from the role's own, each with its kind ("t", a UnitEnsType).
	/// </summary>
	public class SpecialUnitContainer : DContainer
	{
		public override string DataKey => "sunits";

		public SpecialUnitContainer(DDomain domain, DData db) : base(domain, db) { }

		protected override IRoleObject Create(string uid, DData data)
		{
			return new UnitEns(Domain, data, uid.UID());
		}

		public UnitEns Get(long iid)
		{
			return GetItem(iid.UID()) as UnitEns;
		}

		public UnitEns Add(long iid, int classId, int quality, UnitEnsType type)
		{
			return (UnitEns)New(iid.UID(), new DData("ClassId", classId, "q", quality, "t", (int)type));
		}

		/// <summary>The units of a kind, in a list of their own.</summary>
		public List<UnitEns> GetUnitEnsList(UnitEnsType type)
		{
			return Items.Cast<UnitEns>().Where(unit => unit.Type == (int)type).ToList();
		}
	}
}
