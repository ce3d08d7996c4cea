/*
 * Handles payment callbacks for one channel. CheckSign checks an MD5 over five fixed fields plus
 * PAY_KEY, and GetBillNo reads "gameorderid". CheckBill records the provider's orderid with the
 * order's own pay mode, currency and price rather than values from the callback. RESULT answers
 * with the plain text "success" or "error".
 */
using ETModel;

namespace ETHotfix
{
	public class StoreJalleRo : AStore
	{
		public const string PAY_KEY = "YOUR_JALLERO_PAY_KEY";

		public override string Name { get { return "ym"; } }

		protected override async ETTask<string> CheckBill(OrderLog order, DData args)
		{
			string transactionId = args.QueryString("orderid");

			await UpdateBill(order, transactionId, order.PayMode, order.Currency, order.Price, PayState.Success, null);
			return RESULT(ServerCode.Succeed);
		}

		protected override bool CheckSign(DData args)
		{
			string sign = args.QueryString("sign");

			// 组合参与签名的参数
			DData p = new DData(5);
			// The fields are set in alphabetical order of their keys; PAY_KEY is appended to the
			// ToHttpParam text before hashing.
			p.Set("amount", args.Query("amount"));
			p.Set("gameid", args.Query("gameid"));
			p.Set("gameorderid", args.Query("gameorderid"));
			p.Set("orderid", args.Query("orderid"));
			p.Set("uid", args.Query("uid"));

			// 计算签名结果
			string computeSign = Security.MD5(p.ToHttpParam() + PAY_KEY);

			if (computeSign != sign)
			{
				Trace("Bill {0}/{1} bad sign({2}) with args: {3}", args.Query("gameorderid"), args.Query("orderid"), computeSign, args);
				return false;
			}

			return true;
		}

		protected override string GetBillNo(DData args)
		{
			return args.QueryString("gameorderid");
		}

		protected override string RESULT(int code)
		{
			if (code == ServerCode.Succeed)
			{
				return "success";
			}

			return "error";
		}
	}
}
