/*
 * Runs integration tests of two activities against the test server. The month card (activity 7301)
 * mails a reward for each day since the last balance, once. The daily charge (activity 55) mails
 * tiers as paid charges raise its progress and again at the daily rollover. Charge drives a real
 * order through command 3001 and then the HTTP charge callback, and Mails and Items reduce a
 * role's mails to comparable strings.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using ETHotfix;
using ETModel;
using Xunit;

namespace Tests
{
	/// <summary>The shipped activities: the cards (7301) and the daily charge tiers (55).</summary>
	public class ActivityTests
	{
		public ActivityTests()
		{
			// xUnit creates a new instance for each test, so this runs before every test.
			TestServer.Start();
		}

		/// <summary>The role's mails from the activity of that name.</summary>
		private static List<DData> Mails(Role role, string from)
		{
			return ThemeKindTests.Mails(role).Where(m => m.QueryString("from") == from).ToList();
		}

		/// <summary>Orders the product at the hive_web store and pays it through its callback; answers the callback's result.</summary>
		private static int Charge(TestClient client, string product, int price, string orderId)
		{
			// Command 3001 opens the order, and its billNo ties the later callback to that order.
			string billNo = LoginTests.Command(client, 3001, new DData("store", "hive_web", "product", product)).QueryString("billNo");
			using (HttpClient http = new HttpClient())
			{
				return new DData(http.GetStringAsync($"http://127.0.0.1:8080/charge/hive_web?billNo={billNo}&pay={price}&currency=CNY&orderId={orderId}").Result).QueryInt("result");
			}
		}

		private static string Items(DData mail)
		{
			// An item with ID 1002 and Num 150 becomes "1002x150", and items are joined by spaces.
			return string.Join(" ", mail.QueryDataList("items").Select(i => $"{i.QueryInt("ID")}x{i.QueryInt("Num")}"));
		}

		[Fact]
		public void VipCard_MailsEachMonthCardDaySinceTheLastBalance_WithTheDiamondProfit_Once()
		{
			Role seed = new Role(985, "cardholder", new DData());
			seed.Charge.MonthCardDeadLine = DateMgr.Game.Now + 10 * 86400;
			seed.ProfitData.MonthCardDiamond = 50;
			(TestClient client, Role role) = EmblemTests.Enter(seed);
			int today = DateMgr.Game.GetDayStartTime();
			// A balance three days back leaves three days to pay: today minus two days, yesterday,
			// and today.
			role.GetActivity(7301).BalanceTime = today - 3 * 86400;
			// Entering twice more checks that the later logins mail nothing more.
			for (int i = 0; i < 2; i++)
			{
				client.Dispose();
				client = LoginTests.Enter("cardholder", true).client;
			}
			client.Dispose();
			List<DData> mails = Mails(role, "VipCard");
			Assert.Equal(new long[] { today - 2 * 86400, today - 86400, today }, mails.Select(m => m.QueryLong("time")));
			Assert.All(mails, m => Assert.Equal(("Mail_MCardTitle", "1002x150 1001x10000"), (m.QueryString("title"), Items(m))));
		}

		[Fact]
		public void YMDailyCharge_ADeliveredChargeRaisesTheDaysProgress_AndMailsEachTierReachedOnce()
		{
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("ymbuyer", false);
			using (client)
			{
				// Two charges of 3000 both answer 0, so progress should reach 3000 + 3000 = 6000.
				Assert.Equal((0, 0), (Charge(client, "zs_30", 3000, "Y1"), Charge(client, "zs_30", 3000, "Y2")));
				Role role = EmblemTests.Live("ymbuyer");
				// Delivery runs on the server asynchronously, so the test polls until the progress
				// shows.
				Assert.True(ThemeTests.Until(() => role.GetActivity(55).ProgValue == 6000));
				Assert.Equal(new[] { "Mail_YMDailyCharge|600", "Mail_YMDailyCharge|3000", "Mail_YMTotalCharge|6000" }, Mails(role, "YMDailyCharge").Select(m => m.QueryString("content")));
			}
		}

		[Fact]
		public void YMDailyCharge_TheDailyHook_MailsTheTiersNotPaid_ThenTheHighestTierTheDayReached()
		{
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("ymdaily", false);
			Role role = EmblemTests.Live("ymdaily");
			Activity run = role.GetActivity(55);
			// Moving BalanceTime back a day makes the next login run the daily rollover with 3000
			// already reached.
			run.ProgValue = 3000;
			run.BalanceTime -= 86400;
			client.Dispose();
			using (LoginTests.Enter("ymdaily", true).client)
			{
				run = EmblemTests.Live("ymdaily").GetActivity(55);
				// After the rollover the day's progress resets to 0, while TotalValue keeps the
				// 3000.
				Assert.Equal((0, 3000), (run.ProgValue, run.TotalValue));
			}
			List<DData> mails = Mails(role, "YMDailyCharge");
			Assert.Equal(new[] { "Mail_YMDailyCharge|600", "Mail_YMDailyCharge|3000", "这是您本次的累冲返利" }, mails.Select(m => m.QueryString("content")));
			// The last mail holds the rollover payout, 300 of item 1002.
			Assert.Equal("1002x300", Items(mails.Last()));
		}
	}
}
