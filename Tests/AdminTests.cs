/*
 * Tests the admin HTTP API of the test server. It covers login and logout tokens and the error
 * codes returned for missing parameters, bad credentials, missing tokens and unknown routes. It
 * also covers server state and reload operations, dist aliases stored in Mongo and pushed to
 * online clients, and shutdown of a separate server process. Get sends a GET with an optional
 * Bearer token and parses the body, so codes are read from the body and not from the HTTP status.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using ETModel;
using Xunit;

namespace Tests
{
	public class AdminTests
	{
		private const string Admin = "http://127.0.0.1:8080/admin/";

		public AdminTests()
		{
			TestServer.Start();
		}

		/// <summary>
		/// Blocks on Send and on the body read, so each call completes before the next assertion.
		/// </summary>
		internal static DData Get(string url, string token = null)
		{
			using (HttpClient http = new HttpClient())
			{
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
				if (token != null)
				{
					request.Headers.Add("Authorization", "Bearer " + token);
				}
				return new DData(http.Send(request).Content.ReadAsStringAsync().Result);
			}
		}

		/// <summary>
		/// The admin parameter lets the shutdown test log in to the separate process on its own
		/// port.
		/// </summary>
		internal static string Token(string admin = Admin)
		{
			return Get(admin + "login?account=admin&password=admin-password").QueryString("token");
		}

		[Fact]
		public void Login_GivesAToken_ThatLogoutEnds()
		{
			// The codes observed here: 4001 for a wrong password, 4000 for a missing account or
			// password, and 4003 for a call without a valid token.
			Assert.Equal(4001, Get(Admin + "login?account=admin&password=wrong").QueryInt("code"));
			Assert.Equal(4000, Get(Admin + "login").QueryInt("code"));
			Assert.Equal(4000, Get(Admin + "login?account=admin").QueryInt("code"));
			Assert.Equal(4003, Get(Admin + "api/reload?appId=1").QueryInt("code"));
			string token = Token();
			Assert.Equal(0, Get(Admin + "api/reload?appId=1", token).QueryInt("code"));
			Assert.Equal(0, Get(Admin + "logout", token).QueryInt("code"));
			// After logout the same token is refused with 4003 again.
			Assert.Equal(4003, Get(Admin + "api/reload?appId=1", token).QueryInt("code"));
		}

		[Fact]
		public void Operations_ReachTheServers_AndTheirErrorsAreAnswered()
		{
			string token = Token();
			try
			{
				// Success comes back as a map from app id to null. State 2 on Login makes login
				// answer Server_Maintain_Tips.
				Assert.Equal("{\"1\":null}", Get(Admin + "api/setState?appType=Login&state=2", token).QueryString("result"));
				Assert.Equal("Server_Maintain_Tips", LoginTests.LoginAs("someone").Message);
				Assert.Null(Get(Admin + "api/setDistState?distId=1&state=1", token).QueryString("result", null));
				// Setting dist 1 to state 1 lets the same login succeed again.
				Assert.Equal(0, LoginTests.LoginAs("someone").Error);
			}
			finally
			{
				// Runs even when an assertion fails, so other tests can still log in.
				LoginTests.SetState(1);
			}
			Assert.Equal("{\"1\":null}", Get(Admin + "api/reload?appType=GameServer", token).QueryString("result"));
			// Unknown app and dist ids come back as a message in result, not as an error code.
			Assert.Equal("无效的AppId(9)", Get(Admin + "api/reload?appId=9", token).QueryString("result"));
			Assert.Equal("无效的区组(5)", Get(Admin + "api/reloadDist?distId=5", token).QueryString("result"));
			Assert.Equal(4000, Get(Admin + "api/setState?appId=1", token).QueryInt("code"));
			Assert.Equal(4000, Get(Admin + "api/reload", token).QueryInt("code"));
			// 4004 answers a route the API does not know.
			Assert.Equal(4004, Get(Admin + "api/nothing", token).QueryInt("code"));
		}

		[Fact]
		public void DistAliases_AreStored_AndPushedToPlayersOnline()
		{
			string token = Token();
			// Clearing first stops aliases from earlier runs from turning the add below into a
			// 4011.
			Get(Admin + "api/clearDistAlias", token);
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("watcher", false);
			using (client)
			{
				Assert.Equal(0, Get(Admin + "api/addDistAlias?distId=1&alias=North", token).QueryInt("code"));
				// Each change is pushed to online players: 519 on add, 520 on delete, 521 on
				// clear.
				Assert.Equal("North", client.WaitPush(519).QueryString("name"));
				// 4011 answers a name already used by another dist, and 4010 answers a missing
				// alias.
				Assert.Equal(4011, Get(Admin + "api/addDistAlias?distId=2&alias=North", token).QueryInt("code"));
				Assert.Equal(4010, Get(Admin + "api/addDistAlias?distId=2", token).QueryInt("code"));
				// The Mongo query runs through TestServer.Run, on the server loop.
				List<DistAlias> stored = TestServer.Run(() => Mongo.Admin.FindManyAsync(Mongo.Filter<DistAlias>().Empty));
				Assert.Equal("North", Assert.Single(stored).Name);

				Assert.Equal(0, Get(Admin + "api/delDistAlias?distId=1", token).QueryInt("code"));
				Assert.Equal(1, client.WaitPush(520).QueryInt("id"));
				Get(Admin + "api/addDistAlias?distId=3&alias=South", token);
				Assert.Equal(0, Get(Admin + "api/clearDistAlias", token).QueryInt("code"));
				client.WaitPush(521);
				Assert.Empty(TestServer.Run(() => Mongo.Admin.FindManyAsync(Mongo.Filter<DistAlias>().Empty)));
			}
			// This alias is added with no client online; the late login must receive it in push
			// 522.
			Get(Admin + "api/addDistAlias?distId=4&alias=East", token);
			(TestClient late, G2C_EnterGame _) = LoginTests.Enter("watcher", false);
			using (late)
			{
				Assert.Equal("East", late.WaitPush(522).QueryData("alias").QueryString("4"));
			}
		}

		[Fact]
		public void Shutdown_EndsTheServerProcess()
		{
			// A separate process with its own admin port is started, so shutting it down leaves
			// the shared test server running.
			using (Process process = TestServer.StartProcess(out List<string> _))
			{
				string admin = "http://127.0.0.1:8980/admin/";
				Assert.Equal(0, Get(admin + "api/shutdown?appId=1", Token(admin)).QueryInt("code"));
				// Waits up to 10 s, and exit code 0 shows Main returned normally.
				Assert.True(process.WaitForExit(10000));
				Assert.Equal(0, process.ExitCode);
			}
		}
	}
}
