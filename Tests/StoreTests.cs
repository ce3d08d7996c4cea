/*
 * Tests the purchase path on the shared in-process server. A client orders with command 3001, and
 * the test then acts as the store by calling its HTTP charge callback. The result is read back on
 * the main loop as the player's count of item 1002 and Charge.RealCharged. Signed stores are only
 * driven to their refusal of a bad sign, unless a subclass reaches the bill check behind the
 * signature.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using ETHotfix;
using ETModel;
using Xunit;

namespace Tests
{
	public class StoreTests
	{
		private const string Charge = "http://127.0.0.1:8080/charge/";

		public StoreTests()
		{
			TestServer.Start();
		}

		private static string Callback(string store, string query)
		{
			using (HttpClient http = new HttpClient())
			{
				// Blocks on the GET and returns the raw body, because each store answers in its
				// own format: JSON codes or plain words.
				return http.GetStringAsync($"{Charge}{store}?{query}").Result;
			}
		}

		private static DData Order(TestClient client, string store, string product)
		{
			return LoginTests.Command(client, 3001, new DData("store", store, "product", product));
		}

		private static (int diamonds, long charged) Wallet(string account)
		{
			// Runs on the main loop and looks the account up among PlayerComponent's players.
			return TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				Role role = SingleComponent<PlayerComponent>.Instance.Players[account].Role;
				return (role.Bag.GetNum(1002), role.Charge.RealCharged);
			});
		}

		[Fact]
		public void UnsignedStores_DeliverAPaidOrderOnce_AndRefuseWrongBills()
		{
			List<int> charged = new List<int>();
			// Collects the amount of each charge that event 10009 reports while this handler is
			// registered.
			System.Action<Role, int> onCharged = (role, amount) => charged.Add(amount);
			Game.EventSystem.Register(10009, onCharged);
			string later;
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("buyer", false);
			using (client)
			{
				DData order = Order(client, "hive_web", "zs_6");
				Assert.Equal(600, order.QueryInt("price"));
				Assert.False(order.ContainsKey("product") || order.ContainsKey("currency"));
				string billNo = order.QueryString("billNo");

				// Four callbacks on one bill give four answers. A short pay (500 of 600) gets
				// 1003, an unknown bill 1007 and a missing bill 1002; only the matching callback
				// gets 0.
				Assert.Equal(1003, new DData(Callback("hive_web", $"billNo={billNo}&pay=500&currency=CNY&orderId=T1")).QueryInt("result"));
				Assert.Equal(1007, new DData(Callback("hive_web", "billNo=nothing&pay=600&currency=CNY")).QueryInt("result"));
				Assert.Equal(1002, new DData(Callback("hive_web", "pay=600")).QueryInt("result"));
				Assert.Equal(0, new DData(Callback("hive_web", $"billNo={billNo}&pay=600&currency=CNY&orderId=T1")).QueryInt("result"));
				Assert.Equal((60, 600L), Wallet("buyer"));
				// Replaying the paid callback still answers 0, but the wallet stays at (60, 600),
				// so a bill is delivered only once.
				Assert.Equal(0, new DData(Callback("hive_web", $"billNo={billNo}&pay=600&currency=CNY&orderId=T1")).QueryInt("result"));
				Assert.Equal((60, 600L), Wallet("buyer"));

				string quick = Order(client, "qqquick", "zs_30").QueryString("billNo");
				Assert.Equal("FAILED", Callback("qqquick", $"game_order={quick}&status=1&amount=30.00&currency=CNY"));
				// Status 1 is refused. Status 0 with amount 30.00 delivers zs_30, adding 300 and
				// 3000 to reach (360, 3600).
				Assert.Equal("SUCCESS", Callback("qqquick", $"game_order={quick}&status=0&amount=30.00&currency=CNY&order_no=Q1"));
				Assert.Equal((360, 3600L), Wallet("buyer"));

				DData hive = Order(client, "hive", "zs_6");
				// The iapPayload must equal Encrypt64 of the bill number, price, product, currency
				// and sign, in that key order.
				Assert.Equal(hive.QueryString("iapPayload"), Security.Encrypt64(new DData("billNo", hive.Query("billNo"), "price", 600, "product", "zs_6", "currency", "CNY", "sign", hive.Query("sign")).ToString()));
				string hiveBill = $"billNo={hive.QueryString("billNo")}&price=600&currency=CNY&product=zs_6&hiveiap_transaction_id=H1";
				// A market id of 9, or a market pid other than the ordered zs_6, both get 1000.
				// Only the matching pair delivers, which brings the wallet to (420, 4200).
				Assert.Equal(1000, new DData(Callback("hive", hiveBill + "&hiveiap_market_id=9&hiveiap_market_pid=zs_6")).QueryInt("result_code"));
				Assert.Equal(1000, new DData(Callback("hive", hiveBill + "&hiveiap_market_id=1&hiveiap_market_pid=zs_30")).QueryInt("result_code"));
				Assert.Equal(0, new DData(Callback("hive", hiveBill + "&hiveiap_market_id=1&hiveiap_market_pid=zs_6")).QueryInt("result_code"));
				Assert.Equal((420, 4200L), Wallet("buyer"));
				// This bill is ordered while online but paid only after logout, to check delivery
				// to an absent player.
				later = Order(client, "hive_web", "zs_30").QueryString("billNo");
			}
			Game.EventSystem.UnRegister(10009, onCharged);
			// Three deliveries happened while the handler was registered. The later payment, made
			// after UnRegister, does not appear here.
			Assert.Equal(new[] { 600, 3000, 600 }, charged);

			// Waits up to five seconds for the disposed client's player to leave PlayerComponent
			// before paying the later bill.
			Assert.True(SpinWait.SpinUntil(() => TestServer.Run(async () =>
			{
				await ETTask.CompletedTask;
				return !SingleComponent<PlayerComponent>.Instance.Players.ContainsKey("buyer");
			}), 5000));
			Assert.Equal(0, new DData(Callback("hive_web", $"billNo={later}&pay=3000&currency=CNY&orderId=T2")).QueryInt("result"));
			(TestClient back, G2C_EnterGame _) = LoginTests.Enter("buyer", true);
			using (back)
			{
				// 420 + 300 and 4200 + 3000: the payment made while the player was offline is
				// found on their return.
				Assert.Equal((720, 7200L), Wallet("buyer"));
			}
		}

		[Fact]
		public void AnotherStoresBill_IsRefusedAsABadBill_AndNothingIsDelivered()
		{
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("p25cross", false);
			using (client)
			{
				string billNo = Order(client, "zk", "zs_6").QueryString("billNo");
				// A zk bill sent to the hive_web route gets 1007, the same answer as an unknown
				// bill, and the wallet stays at (0, 0).
				Assert.Equal(1007, new DData(Callback("hive_web", $"billNo={billNo}&pay=600&currency=CNY&orderId=X1")).QueryInt("result"));
				Assert.Equal((0, 0L), Wallet("p25cross"));
			}
		}

		[Fact]
		public void ACallbackWithoutCurrency_IsInTheOrdersCurrency_AndDeliversOnce()
		{
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("p25nocur", false);
			using (client)
			{
				string bill = $"billNo={Order(client, "hive", "zs_6").QueryString("billNo")}&price=600&product=zs_6&hiveiap_market_id=1&hiveiap_market_pid=zs_6&hiveiap_transaction_id=H2";
				// No currency is sent, so the order's currency applies. The repeated call still
				// answers 0 without a second delivery.
				Assert.Equal(0, new DData(Callback("hive", bill)).QueryInt("result_code"));
				Assert.Equal(0, new DData(Callback("hive", bill)).QueryInt("result_code"));
				Assert.Equal((60, 600L), Wallet("p25nocur"));
			}
		}

		[Fact]
		public void AZkOrder_AnswersTheDealPriceItsCallbackMustCarry()
		{
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("p25deal", false);
			using (client)
			{
				// The zk order answers 500 for zs_6, while the hive_web order answered 600.
				Assert.Equal(500, Order(client, "zk", "zs_6").QueryInt("price"));
			}
		}

		[Fact]
		public void SignedStores_RefuseABadSignature_InTheirOwnWords()
		{
			Assert.Equal("error", Callback("ym", "gameorderid=1&orderid=2&amount=6&sign=bad"));
			Assert.Equal(1001, new DData(Callback("qqsy", "cpOrderID=1&amount=600&sign=bad")).QueryInt("code"));
			Assert.Equal(1001, new DData(Callback("qqsy2", "cpOrderID=1&amount=600&appId=1470&sign=bad")).QueryInt("code"));
			Assert.Equal(1001, new DData(Callback("zk", "out_trace_no=1&total_fee=600&sign=bad")).QueryInt("code"));
			Assert.Equal(1001, new DData(Callback("jp", "out_trace_no=1&total_fee=600&sign=bad")).QueryInt("code"));
			Assert.Equal("fail", Callback("ys", "outOrderNo=1&totalFee=600&signature=bad"));
			Assert.Equal(1001, new DData(Callback("zl", "cp_order_no=1&amount=600&sign=bad")).QueryInt("code"));
			// With the fake store not turned on, its route answers in plain text that there is no
			// such store.
			Assert.Equal("no store fake", Callback("fake", "billNo=1"));
		}

		/// <summary>StoreRenmeDor behind its signature check.</summary>
		private class SignedRenmeDor : StoreRenmeDor
		{
			/// <summary>
			/// Exposes the inherited CheckBill so an order can be billed without a valid signature.
			/// </summary>
			public ETTask<string> Bill(OrderLog order, DData args) => CheckBill(order, args);
		}

		[Fact]
		public void BehindTheSignature_TheMallsDealPriceAndTheProductDecide()
		{
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("mallbuyer", false);
			using (client)
			{
				DData mall = LoginTests.Command(client, 3003, new DData("store", "zk"));
				DData product = Assert.Single(mall.QueryDataList("products"));
				// The mall lists one product for zk, priced at the 500 deal price.
				Assert.Equal(("zs_6", "60 diamonds", 500), (product.QueryString("product_id"), product.QueryString("product_name"), product.QueryInt("price")));
				DData order = Order(client, "zk", "zs_6");
				// The order carries the store's own product id, gem60, for zs_6, and a notify URL
				// pointing at the zk charge route.
				Assert.Equal(("gem60", true), (order.QueryString("product"), order.QueryString("notifyUrl").EndsWith("/charge/zk")));
				string billNo = order.QueryString("billNo");
				string result = TestServer.Run(async () =>
				{
					SignedRenmeDor store = new SignedRenmeDor();
					OrderLog log = await Mongo.Log.FindAsync<OrderLog>(o => o.BillNo == billNo);
					Assert.Equal(500, log.DealPrice);
					// A total_fee of 600 against the 500 deal price gets 1003, and a product id
					// other than gem60 gets 1000. Only the matching pair returns success.
					Assert.Contains("1003", await store.Bill(log, new DData("total_fee", "600", "product_id", "gem60")));
					Assert.Contains("1000", await store.Bill(log, new DData("total_fee", "500", "product_id", "gem300")));
					return await store.Bill(log, new DData("total_fee", "500", "product_id", "gem60", "order_no", "Z1"));
				});
				Assert.Equal("success", result);
				// The player paid the 500 deal price, yet 600 is counted as charged, along with 60
				// of item 1002.
				Assert.Equal((60, 600L), Wallet("mallbuyer"));
			}
		}

		[Fact]
		public void FakeStore_OnlyWhenATestTurnsItOn_PaysThroughItsOwnCallback()
		{
			(TestClient client, G2C_EnterGame _) = LoginTests.Enter("tester2", false);
			using (client)
			{
				Assert.Equal("NotOpen", Order(client, "fake", "zs_6").QueryString("msg"));
				App.SupportFakeStore = true;
				try
				{
					DData order = Order(client, "fake", "zs_6");
					// Command 3002 pays the fake order through its own callback, passing back the
					// bill number and notify URL from the order.
					DData paid = LoginTests.Command(client, 3002, new DData("store", "fake", "billNo", order.QueryString("billNo"), "price", 600, "itemId", "zs_6", "notifyUrl", order.QueryString("notifyUrl")));
					Assert.Equal(0, paid.QueryInt("code"));
					Assert.Equal((60, 600L), Wallet("tester2"));
				}
				finally
				{
					// The flag is static and the server is shared across tests, so it is reset
					// even when an assertion fails.
					App.SupportFakeStore = false;
				}
			}
		}
	}
}
