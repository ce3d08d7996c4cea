using System.Collections.Generic;
using System.Linq;
using ETModel;
using MongoDB.Bson;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Login, entry and role commands against the running test server.
	/// </summary>
	public class LoginTests
	{
		/// <summary>
		/// Also the game address that a successful login hands back, as the last login check shows.
		/// </summary>
		private const string Login = "127.0.0.1:10001";

		public LoginTests()
		{
			TestServer.Start();
		}

		/// <summary>
		/// Each call opens its own client and disposes it. localIp lets a test pose as another
		/// address.
		/// </summary>
		internal static L2C_Login LoginAs(string account, string version = "1.0.0", string localIp = null, bool reconnect = false, string login = Login)
		{
			using (TestClient client = new TestClient(login, localIp))
			{
				C2L_Login request = new C2L_Login { Account = account, Version = version, Client = "pc", DistId = 1, Reconnect = reconnect, Data = new DData("device", "test", "channel", "test").ToProtoBytes() };
				return client.Call<L2C_Login>(request);
			}
		}

		internal static void SetState(int state)
		{
			TestServer.Run(async () =>
			{
				SingleComponent<ServerStateComponent>.Instance.State = state;
				await ETTask.CompletedTask;
				return state;
			});
		}

		[Fact]
		public void Login_RefusesEachCheck_InOrder()
		{
			// Checks run in this order: empty account, blocked account, old version, blocked IP,
			// then server state.
			Assert.Equal("Data_Error", LoginAs("").Message);
			L2C_Login blocked = LoginAs("blocked");
			Assert.Equal((210003, "User_Login_Blocked"), (blocked.Error, blocked.Message));
			Assert.Equal("Server_Version_Update", LoginAs("someone", "0.9.9").Message);
			Assert.Equal("User_Ip_Blocked", LoginAs("someone", localIp: "127.0.0.2").Message);
			// The finally block puts state 1 back, so later tests are not shut out by maintenance.
			try
			{
				SetState(0);
				Assert.Equal("Server_Maintain", LoginAs("someone").Message);
				SetState(2);
				// State 2 refuses ordinary accounts, yet "tester" still gets a key.
				Assert.Equal("Server_Maintain_Tips", LoginAs("someone").Message);
				Assert.NotEqual(0, LoginAs("tester").Key);
			}
			finally
			{
				SetState(1);
			}
			L2C_Login ok = LoginAs("someone");
			Assert.Equal((0, "127.0.0.1:10001"), (ok.Error, ok.Address));
			Assert.NotEqual(0, ok.Key);
		}

		/// <summary>
		/// The returned client belongs to the caller, who must dispose it.
		/// </summary>
		internal static (TestClient client, G2C_EnterGame answer) Enter(string account, bool reconnect, string address = Login)
		{
			L2C_Login login = LoginAs(account, reconnect: reconnect, login: address);
			TestClient client = new TestClient(login.Address);
			return (client, client.Call<G2C_EnterGame>(new C2G_EnterGame { Account = account, Key = login.Key }));
		}

		/// <summary>
		/// Asserts only the transport level, meaning error 0 and the echoed msgId. A failed command
		/// reports code and msg inside the data.
		/// </summary>
		internal static DData Command(TestClient client, int msgId, DData args)
		{
			G2C_RoleCommand answer = client.Call<G2C_RoleCommand>(new C2G_RoleCommand { MsgId = msgId, Args = args.ToProtoBytes() });
			Assert.Equal((0, msgId), (answer.Error, answer.MsgId));
			return DData.FromProtoBytes(answer.Data);
		}

		[Fact]
		public void Enter_RunsRoleCommands_AndAReconnectFindsTheChange()
		{
			TestServer.Run(async () =>
			{
				RoleDocument seed = new RoleDocument { Id = 777, Account = "lucky", Data = BsonDocument.Parse("{ profile: { lv: 30, ev: 2500 } }") };
				await Mongo.Role.ReplaceAsync<RoleDocument>(d => d.Id == 777, seed, true);
				return 0;
			});

			(TestClient client, G2C_EnterGame entered) = Enter("lucky", false);
			using (client)
			{
				DData role = DData.FromProtoBytes(entered.Data);
				Assert.NotEqual(0, role.QueryData("resonance").QueryInt("ht"));
				Assert.Contains(client.Pushes, p => p.MsgId == ResonanceInfo.MsgHolyResonance);

				Assert.Equal(0, Command(client, 4237, new DData()).QueryInt("code"));
				DData again = Command(client, 4237, new DData());
				Assert.Equal((1, "Emblem_NotEnough_Lucky"), (again.QueryInt("code"), again.QueryString("msg")));
				// An unknown command still answers with error 0 and carries its failure in the
				// data.
				Assert.Equal("Unknown_Command", Command(client, 1, new DData()).QueryString("msg"));
			}

			(TestClient second, G2C_EnterGame reentered) = Enter("lucky", true);
			second.Dispose();
			DData back = DData.FromProtoBytes(reentered.Data);
			// The reconnect reads back ev 2500 - 2000 = 500, so the command's spend was kept.
			Assert.Equal(500, back.QueryData("profile").QueryInt("ev"));
			Assert.Equal(2, back.QueryData("bag").QueryInt("1453"));
		}

		[Fact]
		public void EngineTalentCommands_ChangeTheRecord_PushTheRefresh_AndPersist()
		{
			TestServer.Run(async () =>
			{
				RoleDocument seed = new RoleDocument { Id = 778, Account = "talent", Data = BsonDocument.Parse("{ bag: { '1052': 25 } }") };
				await Mongo.Role.ReplaceAsync<RoleDocument>(d => d.Id == 778, seed, true);
				return 0;
			});

			(TestClient client, G2C_EnterGame _) = Enter("talent", false);
			using (client)
			{
				// Level 1 costs 10 of item 1052 (25 down to 15) and pushes message 11 with value
				// 40.
				Assert.Equal(0, Command(client, 8980, new DData("id", 1)).QueryInt("code"));
				Assert.Contains(client.Pushes, p => p.MsgId == 11 && DData.FromProtoBytes(p.Data).QueryLong("value") == 40);
				Assert.Equal("EngineTalent_NoFrontLevel", Command(client, 8980, new DData("id", 2)).QueryString("msg"));
				// The 15 left are too few for another level.
				Assert.Equal("NotEnough_Item", Command(client, 8980, new DData("id", 1)).QueryString("msg"));
				Assert.Equal(0, Command(client, 8981, new DData("id", 1)).QueryInt("code"));
				Assert.Equal("Collection_Attr_Actived", Command(client, 8981, new DData("id", 1)).QueryString("msg"));
				Assert.Equal("Data_Error", Command(client, 8981, new DData("id", 99)).QueryString("msg"));
				Assert.Equal(220, AttrTests.Group("talent", 40).Get("HeroHp").int_value);
			}

			(TestClient second, G2C_EnterGame reentered) = Enter("talent", true);
			using (second)
			{
				// The entry data is loaded into a new Role to read the records.
				Role role = new Role(778, "talent", DData.FromProtoBytes(reentered.Data));
				Assert.Equal((1, 1), (role.EngineTalentInfo.Level, role.EngineTalentInfo.GetLevel(1)));
				Assert.True(role.EngineTalentInfo.CheckEngineTalentBonus(1));
				Assert.Equal(15, role.Bag.GetNum(1052));
				Assert.Equal(0, Command(second, 8982, new DData()).QueryInt("code"));
				Assert.Equal("Data_Error", Command(second, 8982, new DData()).QueryString("msg"));
			}
		}

		[Fact]
		public void Enter_RefusesAWrongKey_AndCommandsBeforeEntering()
		{
			using (TestClient client = new TestClient(Login))
			{
				// A command before entering is refused, and so is a key that no login issued.
				G2C_RoleCommand early = client.Call<G2C_RoleCommand>(new C2G_RoleCommand { MsgId = 4237, Args = new DData().ToProtoBytes() });
				Assert.Equal("Not_Entered", early.Message);
				G2C_EnterGame wrong = client.Call<G2C_EnterGame>(new C2G_EnterGame { Account = "someone", Key = 12345 });
				Assert.Equal("Login_Key_Error", wrong.Message);
			}
		}

		[Fact]
		public void GameServerStart_CreatesTheMail()
		{
			Assert.NotNull(TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				return Game.Scene.GetComponent<MailComponent>();
			}));
		}
	}
}
