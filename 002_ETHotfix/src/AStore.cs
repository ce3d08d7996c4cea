using System;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A payment platform. A role makes an order for a product (CreateOrder); the platform calls
	/// the Charge server back at NotifyUrl (OrderIn), and the store checks the call and the bill and
	/// saves the payment (UpdateBill), after which the role's game server delivers the product.
	/// </summary>
	public abstract class AStore
	{
		/// <summary>The store's key: its callback path and the order's first PayMode.</summary>
		public abstract string Name { get; }

		public virtual bool Available => true;

		public virtual bool CheckAvailable(Role role)
		{
			return Available;
		}

		/// <summary>Whether the client tells the server of a purchase itself: its orders carry the notifyUrl.</summary>
		protected virtual bool SupportClientNotify => false;

		/// <summary>The products the store's mall sells; null when it has none.</summary>
		public virtual EmallConfigCategory MallCategory => null;

		public virtual List<DData> GetMallProducts(Role role, DData args)
		{
			return MallCategory?.Values.Where(c => c.IsVisible(role)).Select(c => new DData("product_id", c.ProductId, "price", c.PriceCents)).ToList();
		}

		public virtual async ETTask<DData> ClientNotify(Role role, DData args)
		{
			return ResponseUtil.CommonError("NotOpen");
		}

		protected abstract bool CheckSign(DData args);

		protected abstract string GetBillNo(DData args);

		/// <summary>
		/// Checks the paid bill against the order, saves it with UpdateBill, and answers RESULT.
		/// </summary>
		protected abstract ETTask<string> CheckBill(OrderLog order, DData args);

		/// <summary>
		/// The platform's answer for a result (ServerCode).
		/// </summary>
		protected virtual string RESULT(int code)
		{
			return new DData("code", code).ToString();
		}

		/// <summary>
		/// Adds the store's fields to a new order's data.
		/// </summary>
		protected virtual void SignBillNo(Role role, DData data)
		{
		}

		/// <summary>The price in cents the store's callback must carry for the order.</summary>
		protected virtual int OrderPrice(OrderLog order)
		{
			return order.GetPrice();
		}

		protected virtual string ToRemoteProduct(int appId, string product)
		{
			return ChargeConfig.ToRemoteProduct(product);
		}

		protected virtual string ToLocalProduct(int appId, string remoteProduct)
		{
			return ChargeConfig.ToLocalProduct(remoteProduct);
		}

		/// <summary>The Charge server's HTTP address.</summary>
		protected string GetChargeSever()
		{
			return App.StartConfigs.FirstOrDefault(c => AppTypeHelper.Is(c.AppType, AppType.Charge))?.HttpAddress;
		}

		/// <summary>Where the platform calls back for this store.</summary>
		protected string NotifyUrl => $"{GetChargeSever()}charge/{Name}";

		/// <summary>
		/// Logs a line of the store's orders: a format and its values, or a line as it is.
		/// </summary>
		protected void Trace(string format, params object[] args)
		{
			Log.Info($"[{Name}] " + (args.Length == 0 ? format : string.Format(format, args)));
		}

		/// <summary>
		/// A new order of the role for a product (args: product, the local id; appId, the client's
		/// app for the remote product id): saved unpaid, and answered with what the client passes
		/// to the platform.
		/// </summary>
		public async ETTask<DData> CreateOrder(Role role, DData args)
		{
			if (!CheckAvailable(role))
			{
				return ResponseUtil.CommonError("NotOpen");
			}
			string product = args.QueryString("product");
			ChargeConfig config = ChargeConfigCategory.Instance.GetProduct(product);
			if (config == null)
			{
				return ResponseUtil.CommonError("Charge_BadProduct");
			}
			OrderLog order = new OrderLog
			{
				BillNo = IdGenerater.GenerateId().UID(),
				RoleGuid = role.Guid,
				AppId = App.AppId,
				Product = product,
				Currency = config.Currency,
				Price = config.Price,
				DealPrice = MallCategory?.GetProduct(product)?.PriceCents ?? 0,
				PayMode = Name,
				CreateTime = DateMgr.Game.Now,
			};
			await Mongo.Log.ReplaceAsync(o => o.BillNo == order.BillNo, order, true);
			DData data = new DData("billNo", order.BillNo, "price", OrderPrice(order), "product", ToRemoteProduct(args.QueryInt("appId"), product), "currency", order.Currency);
			if (SupportClientNotify)
			{
				data.Set("notifyUrl", NotifyUrl);
			}
			SignBillNo(role, data);
			Trace("Bill {0} of role {1}: {2} for {3} {4}", order.BillNo, role.Guid, product, order.Price, order.Currency);
			return data;
		}

		/// <summary>
		/// The platform's callback: the signature, the bill number and the order are checked; a
		/// paid order is answered as a success and not delivered again; another store's order is refused.
		/// </summary>
		public async ETTask<string> OrderIn(DData args)
		{
			try
			{
				if (!CheckSign(args))
				{
					return RESULT(ServerCode.FakeSign);
				}
				string billNo = GetBillNo(args);
				if (string.IsNullOrEmpty(billNo))
				{
					return RESULT(ServerCode.InvalidateParam);
				}
				OrderLog order = await Mongo.Log.FindAsync<OrderLog>(o => o.BillNo == billNo);
				if (order == null)
				{
					Trace("Bill {0} is not found", billNo);
					return RESULT(ServerCode.BadBillNo);
				}
				if (order.State == PayState.Success)
				{
					Trace("Bill {0} is paid already", billNo);
					return RESULT(ServerCode.Succeed);
				}
				if (order.PayMode != Name)
				{
					Trace("Bill {0} is an order of {1}", billNo, order.PayMode);
					return RESULT(ServerCode.BadBillNo);
				}
				return await CheckBill(order, args);
			}
			catch (Exception e)
			{
				Trace($"callback {args} failed: {e}");
				return RESULT(ServerCode.BadData);
			}
		}

		/// <summary>
		/// Saves what the platform reported; a paid order goes to the role's game server, which
		/// delivers it now if the role is online, else at its next entry.
		/// </summary>
		protected async ETTask UpdateBill(OrderLog order, string transactionId, string payMode, string currency, int price, int payState, string mallData)
		{
			order.TransactionId = transactionId;
			order.PayMode = payMode;
			order.PaidCurrency = currency;
			order.PaidPrice = price;
			order.State = payState;
			order.MallData = mallData;
			order.PayTime = DateMgr.Game.Now;
			await Mongo.Log.ReplaceAsync(o => o.BillNo == order.BillNo, order, true);
			Trace("Bill {0} {1}: {2} {3} by {4} ({5})", order.BillNo, payState == PayState.Success ? "paid" : "not paid", price, currency, payMode, transactionId);
			StartConfig game = App.StartConfigs.FirstOrDefault(c => c.AppId == order.AppId);
			if (payState == PayState.Success && game != null)
			{
				await InnerCommand.Send(System.Net.IPEndPoint.Parse(game.InnerAddress), ChargeSystem.C2G_DELIVER, new DData("guid", order.RoleGuid));
			}
		}
	}
}
