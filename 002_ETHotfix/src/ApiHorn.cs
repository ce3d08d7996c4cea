using System.Linq;
using ETModel;

namespace ETHotfix
{
	public static partial class Api
	{
		/// <summary>The world broadcasts (horns) to the players.</summary>
		public static class Horn
		{
			/// <summary>The push of a horn: {"type", "args"}.</summary>
			public const int MsgHorn = 541;

			/// <summary>Announces to the players online in the zone (this server's) a horn of the type with its arguments.</summary>
			public static void SendZone(HornType type, object[] args)
			{
				SingleComponent<PlayerComponent>.Instance.Broadcast(MsgHorn, new DData("type", (int)type, "args", args.Select(a => a.ToString()).ToList()));
			}
		}
	}
}
