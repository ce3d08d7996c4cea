using System.Collections.Generic;

namespace ETModel
{
	/// <summary>The bets the players of this server placed on each rally rush's rounds, by theme and role.</summary>
	public class RallyRushModule
	{
		public Dictionary<(int, long), int[]> Bettings { get; } = new Dictionary<(int, long), int[]>();

		public void SetBetting(Role role, RallyRush theme, int[] bets)
		{
			Bettings[(theme.ID, role.Guid)] = bets;
		}
	}
}
