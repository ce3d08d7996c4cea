using ETModel;
using Xunit;

namespace Tests
{
	/// <summary>The mails the game server posts: kept in the Role database (RoleMail).</summary>
	public class MailTests
	{
		[Fact]
		public void AThemeClosedWithReachedEntries_LeavesItsMailInTheCollection_AfterARestart()
		{
			DData row = new DData("Id", 9025, "Name", "Kept", "Config", "Theme/ThemeVipLoginConfig");
			ThemeTests.Themes(row);
			try
			{
				(TestClient client, G2C_EnterGame _) = LoginTests.Enter("p25mail", false);
				Role role = EmblemTests.Live("p25mail");
				role.GetTheme(9025).ProgValue = 20;
				client.Dispose();

				// The end time is moved into the past and the themes are loaded again, so the
				// reconnect closes theme 9025.
				row["EndTime"] = DateMgr.Game.Now - 1;
				ThemeTests.Themes(row);
				LoginTests.Enter("p25mail", true).client.Dispose();
				TestServer.Run(async () =>
				{
					await ETTask.CompletedTask;
					// Reopening the store from the data folder stands in for the restart. The mail
					// must still be read back.
					Mongo.Open(TestServer.DataFolder);
					return 0;
				});
				DData mail = Assert.Single(ThemeKindTests.Mails(role));
				Assert.Equal(("Kept", "Activity_Expired"), (mail.QueryString("title"), mail.QueryString("content")));
				Assert.NotEmpty(mail.QueryDataList("items"));
			}
			finally
			{
				// Puts the default themes back, so other tests never see theme 9025.
				ThemeTests.Themes();
			}
		}
	}
}
