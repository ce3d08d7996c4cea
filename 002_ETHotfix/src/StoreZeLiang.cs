/*
 * Handles callbacks whose signing string is built by hand. CheckSign removes sign and fmt_chk from
 * args and joins the sorted key=value pairs with '&', URL-encoding the values unless fmt_chk
 * equals API_MAGIC. It then appends API_SIGN_KEY and compares the MD5 without regard to case.
 * CheckBill checks the amount and currency and records order_no with pay_time. RESULT returns JSON
 * bodies, where success is code 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	public class StoreZeLiang : AStore
	{
		private const string API_SIGN_KEY = "YOUR_ZELIANG_SIGN_KEY";
		private const string API_MAGIC = "a%2Bb+c";

		/// <summary>
		/// The success body carries code 1, while the failure bodies use codes 1000 and up.
		/// </summary>
		protected readonly string STATE_0 = new DData("code", 1, "msg", "success").ToString();
		protected readonly string STATE_1000 = new DData("code", 1000, "msg", "未知错误").ToString();
		protected readonly string STATE_1001 = new DData("code", 1001, "msg", "验签失败").ToString();
		protected readonly string STATE_1002 = new DData("code", 1002, "msg", "参数异常").ToString();
		protected readonly string STATE_1003 = new DData("code", 1003, "msg", "金额错误").ToString();
		protected readonly string STATE_1005 = new DData("code", 1005, "msg", "游戏错误").ToString();
		protected readonly string STATE_1007 = new DData("code", 1007, "msg", "订单不存在").ToString();

		public override string Name { get { return "zl"; } }

		protected override async ETTask<string> CheckBill(OrderLog order, DData args)
		{
			int price = args.QueryInt("amount", 0);
			string currency = args.QueryString("currency") ?? order.Currency;
			int p = order.GetPrice();
			if (currency != order.Currency || p != price)
			{
				Trace("Bill {0} bad charge price({1}/{2}=>{3}/{4})", order.BillNo, order.Currency, p, currency, price);
				return RESULT(ServerCode.BadPrice);
			}

			string transactionId = args.QueryString("order_no");

			DData mallData = new DData();
			mallData.Set("payTime", args.Query("pay_time"));

			await UpdateBill(order, transactionId, order.PayMode, currency, price, PayState.Success, mallData.ToString());
			return RESULT(ServerCode.Succeed);
		}

		protected override bool CheckSign(DData args)
		{
			string sign = args.QueryString("sign");

			// 取到fmt_chk，用于后续判断签名，判断成功后，应取消该参数不参与签名
			string fmtChk = args.QueryString("fmt_chk");
			args.Remove("sign");
			args.Remove("fmt_chk");

			// 保证参数的字典顺序
			List<string> kss = args.Keys.ToList();
			kss.Sort();

			// If fmt_chk equals API_MAGIC, the values go into the string as received. Any other
			// value, or none, makes each value pass through WebUtility.UrlEncode, so "a b" becomes
			// "a+b".
			var needEscape = fmtChk != API_MAGIC;
			var b = Serializer.Text.Temp;

			// 组合参与签名的参数
			foreach (string k in kss)
			{
				string v = args.QueryString(k);
				if (needEscape)
				{
					v = System.Net.WebUtility.UrlEncode(v);
				}
				// Each pair ends with '&', so the key follows the last '&' directly, as in
				// "a=1&b=2&" followed by the key.
				b.Append(k).Append('=').Append(v).Append('&');
			}

			// 加入公私钥进行MD5签名
			b.Append(API_SIGN_KEY);

			// 计算签名结果
			string computeSign = Security.MD5(b.ToString());

			// The match ignores case, so an upper-case hex sign from the provider equals the
			// lower- or upper-case hash computed here.
			if (!string.Equals(computeSign,sign, StringComparison.OrdinalIgnoreCase))
			{
				Trace("Bill {0}/{1} bad sign({2}) with args: {3}", args.Query("cp_order_no"), args.Query("order_no"), computeSign, args);
				return false;
			}

			return true;
		}

		protected override string GetBillNo(DData args)
		{
			return args.QueryString("cp_order_no");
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
