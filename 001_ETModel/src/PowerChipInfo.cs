namespace ETModel
{
	/// <summary>
	/// The role's power chip, under "powerchip": its level ("lv").
	/// </summary>
	public class PowerChipInfo : IRoleObject
	{
		public override string DataKey => "powerchip";

		public PowerChipInfo(DDomain domain, DData db) : base(domain, db, true, true) { }

		public int Level => GetInt("lv", 0);
	}
}
