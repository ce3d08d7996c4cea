/*
 * Loads the WhiteList setting into four string sets on WhiteListComponent, white and black
 * accounts and white and black IPs, when the component awakes, and answers membership tests
 * against them.
 */
using System.Collections.Generic;
using System.Net;
using ETModel;

namespace ETHotfix
{
	[ObjectSystem]
	public class WhiteListComponentAwakeSystem : AwakeSystem<WhiteListComponent>
	{
		public override void Awake(WhiteListComponent self)
		{
			WhiteListSystem.Load(self);
		}
	}

	public static class WhiteListSystem
	{
		public static void Load(WhiteListComponent self)
		{
			DData settings = ConfigComponent.ReadSetting("WhiteList");
			// A missing list becomes an empty set, so the checks below answer false.
			self.WhiteUsers = new HashSet<string>(settings.QueryList<string>("WhiteUsers") ?? new List<string>());
			self.WhiteIPs = new HashSet<string>(settings.QueryList<string>("WhiteIPs") ?? new List<string>());
			self.BlackUsers = new HashSet<string>(settings.QueryList<string>("BlackUsers") ?? new List<string>());
			self.BlackIPs = new HashSet<string>(settings.QueryList<string>("BlackIPs") ?? new List<string>());
		}

		/// <summary>
		/// Exact, case-sensitive match under the default string comparer.
		/// </summary>
		public static bool IsWhiteUser(WhiteListComponent self, string account) => self.WhiteUsers.Contains(account);

		public static bool IsBlackUser(WhiteListComponent self, string account) => self.BlackUsers.Contains(account);

		/// <summary>
		/// An address is matched by its ToString text, so setting entries must be written in that
		/// same form.
		/// </summary>
		public static bool IsWhiteIP(WhiteListComponent self, IPAddress address) => self.WhiteIPs.Contains(address.ToString());

		public static bool IsBlackIP(WhiteListComponent self, IPAddress address) => self.BlackIPs.Contains(address.ToString());
	}
}
