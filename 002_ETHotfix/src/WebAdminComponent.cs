/*
 * Serves the monitor's admin API. Load reads account and password pairs from the AdminAccounts
 * setting and maps nine api names to handlers built over AdminServerComponent and
 * DistAliasComponent. Login checks a pair and hands back a random token kept in memory. Agent
 * resolves the current request's Authorization header to an admin. Execute refuses a null admin or
 * an unknown api, then runs the handler, whose argument checks answer AdminResult.Argument before
 * any server is called.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Security.Cryptography;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The admin API of the monitor: logins of the accounts in Config/AdminAccounts.json, and
	/// the operations by api name, for a logged-in admin (the token of the request, sent as
	/// "Authorization: Bearer &lt;token&gt;").
	/// </summary>
	public class WebAdminComponent : SingleComponent<WebAdminComponent>
	{
		/// <summary>
		/// Account to password; cleared and refilled on each Load.
		/// </summary>
		private readonly Dictionary<string, string> m_Accounts = new Dictionary<string, string>();
		/// <summary>
		/// Logged-in admins by token; an entry leaves only through Logout.
		/// </summary>
		private readonly Dictionary<string, AdminUser> m_Users = new Dictionary<string, AdminUser>();
		/// <summary>
		/// Handlers by api name; each Load assigns the same nine names again.
		/// </summary>
		private readonly Dictionary<string, Func<DData, ETTask<DData>>> m_Apis = new Dictionary<string, Func<DData, ETTask<DData>>>();

		public void Load()
		{
			// Cleared first, so an account dropped from the setting can no longer log in after
			// another Load.
			m_Accounts.Clear();
			foreach (DData account in ConfigComponent.ReadSetting("AdminAccounts").QueryDataList("Accounts"))
			{
				// A repeated account keeps the last password listed.
				m_Accounts[account.QueryString("Account")] = account.QueryString("Password");
			}
			AdminServerComponent admin = SingleComponent<AdminServerComponent>.Instance;
			m_Apis["reload"] = args => Server(args, appId => admin.Reload(appId), appType => admin.Reload(appType));
			// The state check runs before Server, so a call without "state" is refused even when
			// appId or appType is given.
			m_Apis["setState"] = args => !args.ContainsKey("state") ? Done(AdminResult.Argument)
					: Server(args, appId => admin.SetState(appId, args.QueryInt("state")), appType => admin.SetState(appType, args.QueryInt("state")));
			m_Apis["shutdown"] = args => Server(args, appId => admin.Shutdown(appId), appType => admin.Shutdown(appType));
			m_Apis["reloadDist"] = args => Dist(args, admin.ReloadDist);
			m_Apis["setDistState"] = args => !args.ContainsKey("state") ? Done(AdminResult.Argument)
					: Dist(args, distId => admin.SetDistState(distId, args.QueryInt("state")));
			m_Apis["shutdownDist"] = args => Dist(args, admin.ShutdownDist);
			DistAliasComponent alias = SingleComponent<DistAliasComponent>.Instance;
			m_Apis["addDistAlias"] = args => !args.ContainsKey("distId") ? Done(AdminResult.Argument) : alias.AddDistAliasAsync(args.QueryInt("distId"), args.QueryString("alias"));
			m_Apis["delDistAlias"] = args => !args.ContainsKey("distId") ? Done(AdminResult.Argument) : alias.DelDistAliasAsync(args.QueryInt("distId"));
			m_Apis["clearDistAlias"] = args => alias.ClearDistAliasAsync();
		}

		private static ETTask<DData> Done(DData result)
		{
			// Builds an already finished task, so synchronous answers fit the handlers'
			// ETTask<DData> shape.
			ETTask<DData> task = ETTask<DData>.Create(true);
			task.SetResult(result);
			return task;
		}

		/// <summary>
		/// An operation on the server of "appId" (0 or less: every server) or on the servers of
		/// "appType"; the answer carries what the operation reported.
		/// </summary>
		private static async ETTask<DData> Server(DData args, Func<int, ETTask<string>> byAppId, Func<AppType, ETTask<string>> byAppType)
		{
			string result;
			// appId wins when both keys are present; appType is parsed as an AppType name without
			// regard to case.
			if (args.ContainsKey("appId"))
			{
				result = await byAppId(args.QueryInt("appId"));
			}
			else if (Enum.TryParse(args.QueryString("appType"), true, out AppType appType))
			{
				result = await byAppType(appType);
			}
			else
			{
				// Neither key is usable, so no server is touched.
				return AdminResult.Argument;
			}
			DData answer = AdminResult.Success();
			answer.Set("result", result);
			return answer;
		}

		/// <summary>
		/// An operation on the game server of "distId" (0 or less: every zone).
		/// </summary>
		private static async ETTask<DData> Dist(DData args, Func<int, ETTask<string>> byDistId)
		{
			// Only presence is checked; the value, 0 or less included, goes to the operation as
			// read.
			if (!args.ContainsKey("distId"))
			{
				return AdminResult.Argument;
			}
			DData answer = AdminResult.Success();
			answer.Set("result", await byDistId(args.QueryInt("distId")));
			return answer;
		}

		public ETTask<DData> Login(string account, string password, string ip)
		{
			// A null or empty field is an argument error, not a refused login, so nothing is
			// logged.
			if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password))
			{
				return Done(AdminResult.Argument);
			}
			if (!m_Accounts.TryGetValue(account, out string expected) || expected != password)
			{
				Log.Warning($"admin login of {account} from {ip} refused");
				return Done(AdminResult.Error(AdminResult.LoginError, "wrong account or password"));
			}
			// 16 bytes from the cryptographic generator give a 32-character uppercase hex token.
			AdminUser user = new AdminUser { Account = account, Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)), Ip = ip };
			// Each login adds a new token; earlier tokens of the same account remain in m_Users.
			m_Users[user.Token] = user;
			Log.Info($"admin {account} logs in from {ip}");
			DData result = AdminResult.Success();
			result.Set("token", user.Token);
			return Done(result);
		}

		public AdminUser GetUserByToken(string token)
		{
			// A null token is answered at once, without a lookup.
			return token == null ? null : m_Users.GetValue(token);
		}

		public void Logout(AdminUser user)
		{
			m_Users.Remove(user.Token);
			Log.Info($"admin {user.Account} logs out");
		}

		/// <summary>
		/// The admin whose token the HTTP request being handled carries; null when none.
		/// </summary>
		public AdminUser Agent
		{
			get
			{
				// A missing HttpComponent, request or header yields a null token and so a null
				// admin.
				string token = SingleComponent<HttpComponent>.Instance?.CurrentRequest?.Headers[HttpRequestHeader.Authorization.ToString()];
				// The "Bearer " prefix is stripped when present, so "Bearer AB12" looks up "AB12";
				// a bare token is looked up as it is.
				return GetUserByToken(token != null && token.StartsWith("Bearer ") ? token.Substring("Bearer ".Length) : token);
			}
		}

		/// <summary>
		/// Runs the api for a logged-in admin.
		/// </summary>
		public async ETTask<DData> Execute(AdminUser user, string api, DData args)
		{
			if (user == null)
			{
				return AdminResult.Error(AdminResult.NotLoggedIn, "not logged in");
			}
			if (!m_Apis.TryGetValue(api, out Func<DData, ETTask<DData>> run))
			{
				return AdminResult.Error(AdminResult.UnknownApi, $"unknown api {api}");
			}
			Log.Info($"admin {user.Account} runs {api} {args}");
			// Null args become an empty DData, so the handlers' key checks answer Argument.
			return await run(args ?? new DData());
		}
	}

	[ObjectSystem]
	public class WebAdminComponentAwakeSystem : AwakeSystem<WebAdminComponent>
	{
		public override void Awake(WebAdminComponent self)
		{
			self.Load();
		}
	}
}
