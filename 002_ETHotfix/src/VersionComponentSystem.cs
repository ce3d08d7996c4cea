using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	[ObjectSystem]
	public class VersionComponentAwakeSystem : AwakeSystem<VersionComponent>
	{
		public override void Awake(VersionComponent self)
		{
			self.Versions = new Dictionary<string, string>();
			foreach (KeyValuePair<string, object> kv in ConfigComponent.ReadSetting("Version").QueryData("Versions"))
			{
				self.Versions[kv.Key] = kv.Value as string;
			}
		}
	}

	public static class VersionComponentSystem
	{
		/// <summary>
		/// Whether the client's version is at least the lowest one allowed for its kind; an
		/// unreadable version is refused.
		/// </summary>
		public static bool CheckLogin(VersionComponent self, string version, string client)
		{
			if (!self.Versions.TryGetValue(client ?? "", out string lowest) && !self.Versions.TryGetValue("default", out lowest))
			{
				return true;
			}
			return Version.TryParse(version, out Version have) && have >= Version.Parse(lowest);
		}
	}
}
