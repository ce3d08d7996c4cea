/*
 * Handles a channel signed on both sides. SignBillNo hashes the notify URL, bill number, a count
 * of 1, product, price and app secret into the sign sent with the order. CheckSign checks
 * callbacks by an MD5 over all non-empty parameters, sorted by key, plus appSecret. CheckBill then
 * checks the product, currency and price, and records the settlement currency and fee.
 */
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	public class StoreYS : AStore
	{
		protected readonly string APP_ID = "YOUR_YS_APP_ID";
		protected readonly string APP_SECRET = "YOUR_YS_APP_SECRET";

		public override string Name { get { return "ys"; } }

		protected override bool SupportClientNotify { get { return true; } }

		protected override async ETTask<string> CheckBill(OrderLog order, DData args)
		{
			// The remote prodId is mapped with app id 0 and must equal the order's product.
			string product = ToLocalProduct(0, args.QueryString("prodId"));
			if (product != order.Product)
			{
				Trace("Bill {0} product({1}/{2}) is invalid.", order.BillNo, order.Product, product);
				return RESULT(ServerCode.BadProduct);
			}

			int price = args.QueryInt("totalFee", 0);
			string currency = args.QueryString("currency");
			int p = order.GetPrice();
			// The currency is not defaulted here, so a callback without one fails this check
			// unless order.Currency is null as well.
			if (currency != order.Currency || p != price)
			{
				Trace("Bill {0} bad charge price({1}/{2}=>{3}/{4})", order.BillNo, order.Currency, p, currency, price);
				return RESULT(ServerCode.BadPrice);
			}

			string transactionId = args.QueryString("orderNo");
			// Any tradeStatus other than "success" is still recorded, as PayState.FakePay.
			int result = args.QueryString("tradeStatus") == "success" ? PayState.Success : PayState.FakePay;

			DData mallData = new DData();
			mallData.Set("tradeType", args.Query("tradeType"));
			mallData.Set("tradeIp", args.Query("tradeIp"));

			// totalFee is what gets checked, but the bill stores tradePlatform as the pay mode and
			// the settlement currency and fee from the callback.
			await UpdateBill(order, transactionId, args.QueryString("tradePlatform"), args.QueryString("settlementCurrency"), args.QueryInt("settlementTotalFee", 0), result, mallData.ToString());

			return RESULT(ServerCode.Succeed);
		}

		protected override bool CheckSign(DData args)
		{
			string sign = args.QueryString("signature");

			// The two keys are removed from the caller's args itself, so later reads of args no
			// longer see them.
			args.Remove("signature");
			args.Remove("signType");

			List<string> kss = args.Keys.ToList();
			kss.Sort();

			// 组合参与签名的参数
			DData p = new DData(kss.Count + 1);
			foreach (string k in kss)
			{
				object v = args.Query(k);
				if (!string.Empty.Equals(v))
				{
					p.Set(k, v);
				}
			}

			p.Set("appSecret", APP_SECRET);

			// 计算签名结果
			string computeSign = Security.MD5(p.ToHttpParam());
			if (computeSign != sign)
			{
				Trace("Bill {0} bad sign({1}) with args: {2}", args.Query("outOrderNo"), computeSign, args);
				return false;
			}

			return true;
		}

		protected override void SignBillNo(Role role, DData data)
		{
			// The fields are set in key order, with appSecret last, using the same secret that
			// CheckSign appends.
			DData need = new DData(6);
			need.Set("notifyUrl", data.Query("notifyUrl"));
			need.Set("outOrderNo", data.Query("billNo"));
			need.Set("prodCount", 1);
			need.Set("prodId", data.Query("product"));
			need.Set("totalFee", data.Query("price"));
			need.Set("appSecret", APP_SECRET);

			string sign = Security.MD5(need.ToHttpParam());
			data.Set("sign", sign);
		}

		protected override string GetBillNo(DData args)
		{
			return args.QueryString("outOrderNo");
		}

		protected override string RESULT(int code)
		{
			if (code != ServerCode.Succeed)
			{
				return "fail";
			}
			return "succ";
		}
	}
}
