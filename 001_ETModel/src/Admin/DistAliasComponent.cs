using System.Collections.Generic;

namespace ETModel
{
	/// <summary>
	/// The zones' aliases: the monitor keeps them in the Admin database, the game servers and
	/// the dist server hold a copy.
	/// </summary>
	public class DistAliasComponent : SingleComponent<DistAliasComponent>
	{
		public Dictionary<int, DistAlias> DistAlias { get; } = new Dictionary<int, DistAlias>();
	}
}
