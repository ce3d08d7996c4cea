/*
 * Verifies purchases server-to-server. ClientNotify posts the client's bypass info to a verify
 * endpoint (the sandbox one in test mode), decrypts the returned payload, adds the market id,
 * market product id and transaction id, and forwards it as a GET to NotifyUrl. CheckBill reads
 * those same keys: it maps the market id, checks the product, currency, price and bill number
 * against the OrderLog, then records the bill. SignBillNo creates the encrypted payload when an
 * order is signed, and RESULT turns server codes into JSON bodies with result_code and msg.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	public class StoreHive : AStore
	{
		/// <summary>
		/// Maps app ids to the bundle prefixes that remote product ids carry before a dot.
		/// </summary>
		public static Dictionary<int, string> s_Key2AppId = new Dictionary<int, string>
		{
			{ 22290, "com.obsanor.tower.google" },
			{ 22291, "com.obsanor.towerapple" },
			{ 22292, "com.obsanor.towerone" },
			{ 22379, "com.obsanor.towerone_beta" },
			{ 22452, "com.obsanor.towergalaxy" }
		};

		/// <summary>
		/// Maps the market id from verification to an app id; CheckBill passes that app id, as
		/// text, as the bill's pay mode. For example, market 2 is recorded as "22290".
		/// </summary>
		public static Dictionary<int, int> s_Market2AppId = new Dictionary<int, int>
		{
			{ 1, 22291 },
			{ 2, 22290 },
			{ 4, 22292 },
			{ 6, 22452 },
		};

		private const string APP_SECRET = "YOUR_HIVE_APP_SECRET";

		private const string VERIFY_URL = "https://hiveiap-verify.qpyou.cn/api_v4/verify";
		private const string VERIFY_SANDBOX_URL = "https://sandbox-hiveiap-verify.qpyou.cn/api_v4/verify";

		#region 新接技术

		/// <summary>
		/// 返回成功
		/// </summary>
		protected readonly string SUCCESS = "success";

		/// <summary>
		/// Msg=Check successful.
		/// </summary>
		protected readonly string STATE_0 = new DData("result_code", 0, "msg", "OK").ToString();
		/// <summary>
		/// msg=An unknown error occurred.
		/// </summary>
		protected readonly string STATE_1000 = new DData("result_code", 1000, "msg", "未知错误").ToString();
		/// <summary>
		/// msg=Invalid signature.
		/// </summary>
		protected readonly string STATE_1001 = new DData("result_code", 1001, "msg", "验签失败").ToString();
		/// <summary>
		/// msg=Required parameter is missing.
		/// </summary>
		protected readonly string STATE_1002 = new DData("result_code", 1002, "msg", "参数异常").ToString();
		/// <summary>
		/// msg=Price mismatch error.
		/// </summary>
		protected readonly string STATE_1003 = new DData("result_code", 1003, "msg", "金额错误").ToString();
		/// <summary>
		/// msg=Invalid game data.
		/// </summary>
		protected readonly string STATE_1005 = new DData("result_code", 1005, "msg", "游戏错误").ToString();
		/// <summary>
		/// msg=The order does not exist.
		/// </summary>
		protected readonly string STATE_1007 = new DData("result_code", 1007, "msg", "订单不存在").ToString();

		protected readonly string STATE_100 = new DData("code", 100, "message", "Success").ToString();
		protected readonly string STATE_200 = new DData("code", 400, "msg", "Invalid user information (CS_CODE)").ToString();
		protected readonly string STATE_400 = new DData("code", 400, "msg", "Request parameter error").ToString();
		protected readonly string STATE_401 = new DData("code", 400, "msg", "Request JSON error").ToString();
		protected readonly string STATE_500 = new DData("code", 400, "msg", "Server processing error").ToString();
		protected readonly string STATE_501 = new DData("code", 400, "msg", "DB communication error").ToString();
		#endregion

		public override string Name { get { return "hive"; } }

		protected override async ETTask<string> CheckBill(OrderLog order, DData args)
		{
			int price = args.QueryInt("price", 0);
			string currency = args.QueryString("currency") ?? order.Currency;
			int p = order.GetPrice();
			string product = args.QueryString("product");
			int appId = args.QueryInt("hiveiap_market_id");
			string productPName = args.QueryString("hiveiap_market_pid");

			// The market id must be a key of s_Market2AppId; an unknown id stops here with code 1.
			if (!s_Market2AppId.TryGetValue(appId, out int marketId))
			{
				Trace("Bill {0} bad BillNo({1}/{2}=>{3}/{4}):{5}:{6}", order.BillNo, order.Currency, p, currency, price, appId, productPName);
				return RESULT(1);
			}

			// The product carried in the order payload must equal, character for character, the
			// market product id that ClientNotify added from the verification response.
			if (product != productPName)
			{
				Trace("Bill {0} bad charge price({1}/{2}=>{3}/{4}):{5}:{6}", order.BillNo, order.Currency, p, currency, price, appId, productPName);
				return RESULT(ServerCode.BadProduct);
			}

			// A missing currency falls back to the order's own, so then only the price is
			// compared; it must equal order.GetPrice() exactly.
			if (currency != order.Currency || p != price)
			{
				Trace("Bill {0} bad charge price({1}/{2}=>{3}/{4}):{5}:{6}", order.BillNo, order.Currency, p, currency, price, appId, productPName);
				return RESULT(ServerCode.BadPrice);
			}
			// The billNo inside the payload must be the one of the order this callback was matched
			// to, otherwise code 5 is returned.
			if (args.QueryString("billNo") != order.BillNo)
			{
				Trace("Bill {0} bad BillNo({1}/{2}=>{3}/{4}):{5}:{6}", order.BillNo, order.Currency, p, currency, price, appId, productPName);
				return RESULT(5);
			}

			DData mallData = new DData();
			// Only payTime is kept as extra mall data, stored as the DData's text form.
			mallData.Set("payTime", args.Query("payTime"));

			string transactionId = args.QueryString("hiveiap_transaction_id");
			await UpdateBill(order, transactionId, marketId.ToString(), currency, price, PayState.Success, mallData.ToString());
			return RESULT(ServerCode.Succeed);
		}

		protected override bool CheckSign(DData args)
		{
			return true;
		}

		protected override string GetBillNo(DData args)
		{
			return args.QueryString("billNo");
		}


		protected override string ToRemoteProduct(int appId, string product)
		{
			// For a known app id the remote id is the bundle prefix, a dot, and the converted KO
			// field of the product's config; other app ids use the base mapping.
			if (s_Key2AppId.TryGetValue(appId, out string bundleId))
			{
				ChargeConfig c = ChargeConfigCategory.Instance.GetProduct(product);
				return bundleId + "." + ChargeConfig.ToRemoteProduct(c.KO);
			}

			return base.ToRemoteProduct(appId, product);
		}

		protected override string ToLocalProduct(int appId, string remoteProduct)
		{
			if (s_Key2AppId.TryGetValue(appId, out string bundleId))
			{
				string ppp = bundleId + ".";
				// The bundle prefix is stripped when present, and the config entry is then looked
				// up by its other-store id. An id without the prefix is looked up as it stands.
				string r = remoteProduct.StartsWith(ppp) ? remoteProduct.Substring(ppp.Length) : remoteProduct;

				return ChargeConfig.ToLocalProduct(ChargeConfigCategory.Instance.GetOtherProduct(r).ProductId);
			}

			return base.ToLocalProduct(appId, remoteProduct);
		}

		protected override void SignBillNo(Role role, DData data)
		{
			// The sign joins price, billNo and the app secret with "|" and encodes them with
			// Encrypt64. It must be set before iapPayload is built, so that the encrypted payload
			// that ClientNotify later decrypts carries it.
			string sign = Security.Encrypt64($"{data.Query("price")}|{data.Query("billNo")}|{APP_SECRET}");
			data.Set("sign", sign);
			data.Set("iapPayload", Security.Encrypt64(data.ToString()));
		}

		protected override string RESULT(int code)
		{
			// Any code not listed here falls to the unknown-error body STATE_1000.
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

		#region 验证加钻订单

		public override async ETTask<DData> ClientNotify(Role role, DData args)
		{
			int appId = 0;
			string productId = string.Empty;
			string iapPayloadStr = string.Empty;
			string transactionId = string.Empty;

			// The request carries only the client's bypassInfo; the app secret is sent as the
			// bearer token.
			DData request = new DData("purchase_bypass_info", args.QueryString("bypassInfo"));
			string jdata = await HttpH.PostJsonBearerAsync(App.Options.IsTestMode ? VERIFY_SANDBOX_URL : VERIFY_URL, APP_SECRET, request.ToString());
			if (!string.IsNullOrEmpty(jdata))
			{
				try
				{
					DData response_data = new DData(jdata);
					int result = response_data.QueryInt("result", 0);
					string result_msg = response_data.QueryString("result_msg");
					int state = response_data.QueryInt("hiveiap_purchase_cancel_state", 0);
					// A nonzero result, or a nonzero cancel state, rejects the purchase with
					// "RECHARGE_HIVE_" plus the result. For example, result 3 gives
					// "RECHARGE_HIVE_3", and a cancelled purchase with result 0 gives
					// "RECHARGE_HIVE_0".
					if (result != 0 || state != 0)     //取消订阅
					{
						Trace($"[{Name}] verify fail: {role.Guid} {"ClientNotify"} : {result}-{result_msg}");
						return ResponseUtil.CommonError(GetErrorMsg(result));
					}

					// Any result_msg other than "success" is taken as an order already handled:
					// args are returned and nothing is forwarded.
					if (result_msg != SUCCESS) // 已在处理中订单不再处理
					{
						Trace("[" + Name + "] Shipped, repeated verification:" + jdata.ToString());
						return args;
					}

					iapPayloadStr = response_data.QueryString("hiveiap_iap_payload");
					productId = response_data.QueryString("hiveiap_market_pid");
					appId = response_data.QueryInt("hiveiap_market_id");
					transactionId = response_data.QueryString("hiveiap_transaction_id");
				}
				catch (System.Exception e)
				{
					Trace($"[{Name}] {role.Guid} {"ClientNotify"} e: {jdata}----{e.Message}\n{e.StackTrace}");
					return ResponseUtil.CommonError("Charge_BadProduct");
				}

				// With no payload, nothing is forwarded to NotifyUrl and args are returned
				// unchanged.
				if (string.IsNullOrEmpty(iapPayloadStr))	//去掉hive侧钻石验证，游戏内部发放钻石
				{
					Trace($"[{Name}] verify fail,iapPayloadStr is null :" + jdata.ToString());
					return args;   //商品发放信息为空订阅成功
				}

				try
				{
					// The decrypted payload plus the three verified fields becomes the query of
					// the GET. The reply is a RESULT body, so result_code 0 (STATE_0) counts as
					// success; any other code, such as 1003 for a bad price, becomes
					// "Charge_BadProduct", and an empty reply becomes "Data_Failed".
					DData data = DData.RestoreJson(Security.Decrypt64(iapPayloadStr));
					data.Add("hiveiap_market_pid", productId);
					data.Add("hiveiap_market_id", appId);
					data.Add("hiveiap_transaction_id", transactionId);
					string response = await HttpX.GetAsync(data.BuilHttpUrl(NotifyUrl));

					if (!string.IsNullOrEmpty(response))
					{
						DData rData = new DData(response);
						int result_code = rData.QueryInt("result_code", 0);
						if (result_code != 0)
						{
							Trace($"[{Name}] verify fail：{response}-code:{result_code}");
							return ResponseUtil.CommonError("Charge_BadProduct");
						}
					}
					else
					{
						Trace($"[{Name}] verify fail：{response}");
						return ResponseUtil.CommonError("Data_Failed");
					}
				}
				catch (System.Exception e)
				{
					Trace($"{role.Guid} {"ClientNotify"} e2: {iapPayloadStr}----{e.Message}\n{e.StackTrace}");
					return ResponseUtil.CommonError("Charge_BadProduct");
				}
			}
			return args;
		}

		private static string GetErrorMsg(int code)
		{
			return $"RECHARGE_HIVE_{code}";
		}
		#endregion
	}

}
