/*
 * Handles callbacks that give the amount as a decimal. CheckBill requires status "0", turns the
 * amount into hundredths, compares it with the order price, and records order_no with is_test and
 * pay_time as mall data. GetBillNo reads "game_order", and RESULT answers with the plain text
 * "SUCCESS" or "FAILED".
 */
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// quick的MallData是字符串
	/// </summary>
	public class StoreQianQuick : AStore
	{
		public override string Name { get { return "qqquick"; } }

		protected override async ETTask<string> CheckBill(OrderLog order, DData args)
		{
			string orderState = args.QueryString("status");

			// A null, empty or any non-"0" status fails with code 8, which RESULT reports as
			// "FAILED".
			if (string.IsNullOrEmpty(orderState) || orderState != "0")
			{
				Trace("Bill {0} bad charge status({1})", order.BillNo, orderState);
				return RESULT(8);
			}

			// The amount is multiplied by 100 and truncated by the cast, so "6.00" gives 600,
			// which must equal order.GetPrice().
			int price = (int)(args.QueryFloat("amount", 0) * 100);
			string currency = args.QueryString("currency") ?? order.Currency;
			int p = order.GetPrice();
			if (currency != order.Currency || p != price)
			{
				Trace("Bill {0} bad charge price({1}/{2}=>{3}/{4})", order.BillNo, order.Currency, p, currency, price);
				return RESULT(ServerCode.BadPrice);
			}

			string transactionId = args.QueryString("order_no");

			DData mallData = new DData();
			mallData.Set("isTest", args.Query("is_test"));
			mallData.Set("payTime", args.Query("pay_time"));

			await UpdateBill(order, transactionId, order.PayMode, currency, price, PayState.Success, mallData.ToString());
			return RESULT(ServerCode.Succeed);
		}

		protected override bool CheckSign(DData args)
		{
			return true;
		}

		protected override string GetBillNo(DData args)
		{
			return args.QueryString("game_order");
		}

		protected override string RESULT(int code)
		{
			if (code != ServerCode.Succeed)
			{
				return "FAILED";
			}
			return "SUCCESS";
		}
	}

}
