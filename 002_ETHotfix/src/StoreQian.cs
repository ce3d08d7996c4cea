/*
 * Handles callbacks for a channel with several app ids. CheckSign signs every non-empty parameter
 * except sign, sorted by key, adding the app's secret from AppSecrets (or DefaultSecret) as a
 * "key" field. CheckBill then requires orderStatus "SUCCESS" and a matching currency and price
 * before it records the bill. RESULT answers with the bare "SUCCESS" on success and with a JSON
 * code/msg body otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	public class StoreQian : AStore
	{
		protected readonly string STATE_0 = "SUCCESS";
		protected readonly string STATE_1000 = new DData("code", 1000, "msg", "未知错误").ToString();
		protected readonly string STATE_1001 = new DData("code", 1001, "msg", "验签失败").ToString();
		protected readonly string STATE_1002 = new DData("code", 1002, "msg", "参数异常").ToString();
		protected readonly string STATE_1003 = new DData("code", 1003, "msg", "金额错误").ToString();
		protected readonly string STATE_1005 = new DData("code", 1005, "msg", "游戏错误").ToString();
		protected readonly string STATE_1007 = new DData("code", 1007, "msg", "订单不存在").ToString();

		protected readonly Dictionary<int, string> AppSecrets = new Dictionary<int, string>
		{
			{ 1417, "YOUR_QIAN_APP_SECRET_1417" },
			{ 1418, "YOUR_QIAN_APP_SECRET_1418" },
			{ 1429, "YOUR_QIAN_APP_SECRET_1429" },
			{ 1470, "YOUR_QIAN_APP_SECRET_1470" }
		};

		public override string Name { get { return "qqsy"; } }

		public override EmallConfigCategory MallCategory => EmallQQConfigCategory.Instance;

		protected virtual string DefaultSecret => "YOUR_QIAN_APP_SECRET_1429";

		protected override async ETTask<string> CheckBill(OrderLog order, DData args)
		{
			string orderState = args.QueryString("orderStatus");

			// The status must equal STATE_0, the same "SUCCESS" text that is sent back on success;
			// any other status returns code 5 through RESULT.
			if (STATE_0 != orderState)
			{
				return RESULT(5);
			}

			int price = args.QueryInt("amount", 0);
			// A missing currency defaults to the order's own, so then only the amount is compared,
			// and it must equal order.GetPrice() exactly.
			string currency = args.QueryString("currency") ?? order.Currency;
			int p = order.GetPrice();
			if (currency != order.Currency || p != price)
			{
				Trace("Bill {0} bad charge price({1}/{2}=>{3}/{4})", order.BillNo, order.Currency, p, currency, price);
				return RESULT(ServerCode.BadPrice);
			}

			string transactionId = args.QueryString("orderId");

			DData mallData = new DData();
			mallData.Set("payTime", args.Query("payTime"));

			await UpdateBill(order, transactionId, order.PayMode, currency, price, PayState.Success, mallData.ToString());
			return RESULT(ServerCode.Succeed);
		}

		protected override bool CheckSign(DData args)
		{
			string sign = args.QueryString("sign");

			List<string> kss = args.Keys.ToList();
			// sign is removed only from the key list; args itself keeps it.
			kss.Remove("sign");
			kss.Sort();

			// 组合参与签名的参数
			DData p = new DData();
			foreach (string k in kss)
			{
				object v = args.Query(k);
				// Empty-string values are left out of the signature. string.Empty.Equals only
				// matches string values, so values of other types are always kept.
				if (!string.Empty.Equals(v))
				{
					p.Set(k, v);
				}
			}

			// A missing or unknown appId falls back to DefaultSecret, which subclasses override.
			if (!AppSecrets.TryGetValue(args.QueryInt("appId"), out var appSecret))
			{
				appSecret = DefaultSecret;
			}

			// 计算签名结果
			p.Set("key", appSecret);
			string computeSign = Security.MD5(p.ToHttpParam());
			if (computeSign != sign)
			{
				Trace("Bill {0}/{1} bad sign({2}) with args: {3}", args.Query("orderNo"), args.Query("sdkOrderNo"), computeSign, args);
				return false;
			}

			return true;
		}

		protected override string GetBillNo(DData args)
		{
			return args.QueryString("cpOrderID");
		}

		protected override string RESULT(int code)
		{
			switch (code)
			{
				case ServerCode.Succeed:
					return STATE_0;
				case ServerCode.FakeSign:
					return STATE_1001;
				case ServerCode.InvalidateParam:
					return STATE_1002;
				case ServerCode.BadPrice:
					return STATE_1003;
				case ServerCode.BadBillNo:
					return STATE_1007;
				case ServerCode.BadData:
					return STATE_1005;
				default:
					return STATE_1000;
			}
		}
	}
}
