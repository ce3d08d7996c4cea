namespace ETModel
{
	/// <summary>
	/// The role's legion, under "legion": the id of the legion it is in ("g", 0 for none).
	/// </summary>
	public class LegionInfo : IRoleObject
	{
		public override string DataKey => "legion";

		public LegionInfo(DDomain domain, DData db) : base(domain, db, true, true) { }

		public bool IsJoin => GetLong("g", 0) != 0;

		/// <summary>The legion's id; empty for none.</summary>
		public string Guid => IsJoin ? GetLong("g", 0).ToString() : "";
	}
}
