using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// The attributes a role's cultivation grants, by source; the Refresh* systems work them out
	/// from the role's records and the config tables.
	/// </summary>
	public class CultivateData
	{
		public Role Role { get; set; }

		/// <summary>What the engine talents grant: the nodes' levels and the activated bonuses.</summary>
		public List<AttrInfo> EngineTalentAttrs { get; set; } = new List<AttrInfo>();
	}
}
