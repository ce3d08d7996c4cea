using System.Collections.Generic;
using System.Linq;
using ETModel;
using MongoDB.Driver;

namespace ETHotfix
{
	/// <summary>
	/// Gives the role what its paid orders bought, on its game server: when the Charge server
	/// reports a payment (inner command 1020) while it is online, or when it enters.
	/// </summary>
	public static class ChargeSystem
	{
		public const int C2G_DELIVER = 1020;

		public static async ETTask<DData> OnDeliver(DData args)
		{
			long guid = args.QueryLong("guid");
			Player player = SingleComponent<PlayerComponent>.Instance?.Players.Values.FirstOrDefault(p => p.Role.Guid == guid);
			if (player != null)
			{
				Deliver(player.Role).Coroutine();
			}
			return new DData("code", 0);
		}

		/// <summary>
		/// Each paid order not yet delivered: its product's bonuses, the money charged, and the
		/// charge events 10002 and 10009 (role, price).
		/// </summary>
		public static async ETTask Deliver(Role role)
		{
			List<OrderLog> orders = await Mongo.Log.FindManyAsync(Builders<OrderLog>.Filter.Where(o => o.RoleGuid == role.Guid && o.State == PayState.Success && o.Delivered == false));
			foreach (OrderLog order in orders)
			{
				order.Delivered = true;
				await Mongo.Log.ReplaceAsync(o => o.BillNo == order.BillNo, order, true);
				ChargeConfig config = ChargeConfigCategory.Instance.GetProduct(order.Product);
				foreach (BonusInfo bonus in config?.GetBonusInfos() ?? new List<BonusInfo>())
				{
					role.GiveBonus(bonus.ClassId, bonus.Amount, $"charge {order.BillNo}");
				}
				role.Charge.RealCharged += order.GetPrice();
				Game.EventSystem.Run(10002, role, order.GetPrice());
				Game.EventSystem.Run(10009, role, order.GetPrice());
				Log.Info($"role {role.Guid} gets bill {order.BillNo} ({order.Product})");
			}
			if (orders.Count > 0 && role.Player != null)
			{
				await SingleComponent<PlayerComponent>.Instance.Save(role.Player);
			}
		}
	}

	/// <summary>
	/// A role that enters gets what it paid for while it was away.
	/// </summary>
	[AsyncEvent]
	public class EnterWorld_Charge : AAsyncEvent<AsyncEvent.EnterWorld>
	{
		protected override async ETTask Run(AsyncEvent.EnterWorld arg)
		{
			await ChargeSystem.Deliver(arg.Role);
		}
	}
}
