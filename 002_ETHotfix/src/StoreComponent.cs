using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// The stores by Name: one of each AStore class. Created on the Charge and game servers.
	/// </summary>
	public class StoreComponent : SingleComponent<StoreComponent>
	{
		public Dictionary<string, AStore> Stores { get; } = new Dictionary<string, AStore>();

		/// <summary>
		/// The store of the name while it is available; null otherwise.
		/// </summary>
		public AStore Get(string name)
		{
			return Stores.TryGetValue(name ?? "", out AStore store) && store.Available ? store : null;
		}
	}

	[ObjectSystem]
	public class StoreComponentAwakeSystem : AwakeSystem<StoreComponent>
	{
		public override void Awake(StoreComponent self)
		{
			foreach (Type type in Game.EventSystem.GetSubclass(typeof(AStore)))
			{
				AStore store = (AStore)Activator.CreateInstance(type);
				self.Stores[store.Name] = store;
			}
			if (AppTypeHelper.Is(App.AppType, AppType.GameServer))
			{
				InnerCommand.Register(ChargeSystem.C2G_DELIVER, ChargeSystem.OnDeliver);
			}
		}
	}

	/// <summary>
	/// The payment platforms' callbacks: /charge/{store name}, answered with the store's RESULT.
	/// </summary>
	[HttpHandler(AppType.Charge, "/charge/")]
	public class ChargeHttpHandler : AHttpHandler
	{
		[Get("")]
		[Post("")]
		public async ETTask<string> OrderIn(System.Net.HttpListenerRequest request, string name)
		{
			AStore store = SingleComponent<StoreComponent>.Instance.Get(name);
			if (store == null)
			{
				return $"no store {name}";
			}
			return await store.OrderIn(GetRequestData(request) ?? new DData());
		}
	}
}
