using System;

namespace ETModel
{
	/// <summary>
	/// Scene kinds; each shares the bit of the role that hosts it, so [Config] may name either.
	/// </summary>
	[Flags]
	public enum SceneType
	{
		Manager = AppType.Monitor,
		Map = AppType.GameServer,
	}
}
