/*
 * Simulates a payment provider for test players. ClientNotify builds a fake provider callback,
 * signs it with BuildSign, waits one second and sends it as an HTTP GET to the notify URL the
 * client supplied. CheckSign then recomputes the same sign, and CheckBill checks the product and
 * price before it records the bill. GetBillNo and CheckSign read the same "billNo", "orderId" and
 * "thirdAmount" keys that ClientNotify writes, so both sides must change together.
 */
using ETModel;

namespace ETHotfix
{
	public class StoreFake : AStore
	{
		public override bool Available { get { return App.SupportFakeStore; } }

		public override string Name { get { return "fake"; } }

		protected override bool SupportClientNotify { get { return true; } }

		public override bool CheckAvailable(Role role)
		{
			// Both the app-wide fake store switch and a player on the Test channel are required;
			// otherwise ClientNotify refuses with "NotOpen".
			return Available && role.Player.ChannelType == GameChannel.Test;
		}

		protected override string GetBillNo(DData args)
		{
			return args.QueryString("billNo");
		}

		protected override bool CheckSign(DData args)
		{
			string billNo = args.QueryString("billNo");
			string orderId = args.QueryString("orderId");
			int price = args.QueryInt("thirdAmount", 0);

			string mySign = BuildSign(billNo, orderId, price, args.QueryString("result"));

			if (mySign != args.QueryString("sign"))
			{
				Trace("Bill {0} bad sign({1}) with args: {2}", billNo, mySign, args);
				return false;
			}

			return true;
		}

		protected override async ETTask<string> CheckBill(OrderLog order, DData args)
		{
			string product = ToLocalProduct(0, args.QueryString("productId"));
			if (product != order.Product)
			{
				Trace("Bill {0} product({1}/{2}) is invalid.", order.BillNo, order.Product, product);
				return RESULT(ServerCode.BadProduct);
			}

			// thirdAmount is parsed as a float and rounded by Convert.ToInt32, so "600.0" gives
			// 600. A missing or non-numeric value throws here instead of returning a result code.
			int price = System.Convert.ToInt32(float.Parse(args.QueryString("thirdAmount")));
			int p = order.GetPrice();
			if (p != price)
			{
				Trace("Bill {0} bad charge price({1}/{2})", order.BillNo, p, price);
				return RESULT(ServerCode.BadPrice);
			}

			string transactionId = args.QueryString("orderId");
			// The bill is recorded whatever the result is, but any value other than "success" is
			// stored as PayState.FakePay.
			int result = (args.QueryString("result") == "success") ? PayState.Success : PayState.FakePay;
			string mallData = args.QueryString("payload");

			await UpdateBill(order, transactionId, "fake", order.Currency, price, result, mallData);
			return RESULT(ServerCode.Succeed);
		}

		public override async ETTask<DData> ClientNotify(Role role, DData args)
		{
			if (!CheckAvailable(role))
			{
				return ResponseUtil.CommonError("NotOpen");
			}

			string billNo = args.QueryString("billNo");
			// A freshly generated id becomes the transaction id that CheckBill later passes to
			// UpdateBill.
			string orderId = RadixHelper.UID(IdGenerater.GenerateId());
			int price = args.QueryInt("price", 0);

			DData data = new DData();
			data.Set("billNo", billNo);
			data.Set("orderId", orderId);
			data.Set("thirdAmount", price);
			data.Set("productId", args.QueryString("itemId"));
			data.Set("result", "success");
			data.Set("extend", GetChargeSever());
			data.Set("sign", BuildSign(billNo, orderId, price, "success")); // 伪造简易签名

			string url = args.QueryString("notifyUrl");
			// A null HTTP reply becomes a "Network_Fail" error; any other reply is parsed as JSON
			// and returned to the client as is.
			await TimerComponent.Instance.WaitAsync(1000);
			string response = await HttpX.GetAsync(data.BuilHttpUrl(url));
			if (response == null)
			{
				return ResponseUtil.CommonError("Network_Fail");
			}

			return DData.RestoreJson(response);
		}

		protected override void SignBillNo(Role role, DData data)
		{
			// Only in stress mode are the bill number and charge server stored on the role's
			// Charge data under "stress" and "notify"; otherwise nothing is changed.
			if (App.Options.IsStressMode)
			{
				string billNo = data.QueryString("billNo");
				role.Charge.SetString("stress", billNo);
				role.Charge.SetString("notify", GetChargeSever());
			}
		}

		/// <summary>
		/// The checksum covers the bill number, order id and price plus a fixed salt, and both
		/// ClientNotify and CheckSign use it the same way.
		/// </summary>
		private string BuildSign(string billNo, string orderId, int price, string result)
		{
			return Security.MakeChecksum(billNo, orderId, price, "fakesign");
		}
	}

}
