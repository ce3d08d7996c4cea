namespace ETModel
{
	/// <summary>
	/// A piece of equipment read from a hero's data out of any container: a role's exported
	/// equipment, or a piece the resonance makes.
	/// </summary>
	public class HeroEquipEns : EquipEns
	{
		public HeroEquipEns(DDomain domain, DData db, long iid) : base(domain, db, iid)
		{
		}

		/// <summary>
		/// The piece over its fields, kept under its uid.
		/// </summary>
		public static HeroEquipEns Create(DDomain domain, string uid, DData data)
		{
			return new HeroEquipEns(domain, data, uid.UID());
		}
	}
}
