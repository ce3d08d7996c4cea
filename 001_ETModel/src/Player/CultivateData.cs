namespace ETModel
{
	/// <summary>
	/// The attributes a role's cultivation grants, by source; the Refresh* systems work them out
	/// from the role's records and the config tables.
	/// </summary>
	public class CultivateData
	{
		public Role Role { get; set; }

		/// <summary>The attribute groups of the role's sources (see ExtTeamAttrHelper).</summary>
		public AttrGroups Groups { get; } = new AttrGroups();
	}
}
