using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// Makes an order in a store (args: store, product, appId); answers what the client passes to
	/// the platform (billNo, price, product, currency and the store's fields).
	/// </summary>
	public class CMD_CHARGE_ORDER : RoleCommand
	{
		public override ushort GetMsgID() => 3001;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			AStore store = SingleComponent<StoreComponent>.Instance.Get(args.QueryString("store"));
			if (store == null)
			{
				return ResponseUtil.CommonError("NotOpen");
			}
			DData order = await store.CreateOrder(player.Role, args);
			if (!order.ContainsKey("code"))
			{
				order.SetInt("code", 0);
			}
			return order;
		}
	}

	/// <summary>
	/// The client reports a purchase its platform made (args: store and the store's fields).
	/// </summary>
	public class CMD_CHARGE_NOTIFY : RoleCommand
	{
		public override ushort GetMsgID() => 3002;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			AStore store = SingleComponent<StoreComponent>.Instance.Get(args.QueryString("store"));
			return store == null ? ResponseUtil.CommonError("NotOpen") : await store.ClientNotify(player.Role, args);
		}
	}

	/// <summary>
	/// The products of a store's mall the role may see (args: store); answered under "products".
	/// </summary>
	public class CMD_CHARGE_MALL : RoleCommand
	{
		public override ushort GetMsgID() => 3003;

		public override async ETTask<DData> ProcessCommand(Player player, DData args)
		{
			AStore store = SingleComponent<StoreComponent>.Instance.Get(args.QueryString("store"));
			if (store == null)
			{
				return ResponseUtil.CommonError("NotOpen");
			}
			DData result = ResponseUtil.Success;
			result.Set("products", store.GetMallProducts(player.Role, args));
			return result;
		}
	}
}
