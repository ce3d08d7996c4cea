using MongoDB.Bson;
using MongoDB.Bson.IO;
using ETModel;

namespace ETHotfix
{
	[ObjectSystem]
	public class PlayerComponentAwakeSystem : AwakeSystem<PlayerComponent>
	{
		public override void Awake(PlayerComponent self)
		{
			Game.EventSystem.Register<Player>(EventIdType.PlayerOffline, player => self.Leave(player).Coroutine());
			InnerCommand.Register(BattleHelper.B2G_BATTLE_RESULT, BattleResultSystem.OnBattleResult);
		}
	}

	/// <summary>
	/// Brings roles online from the Role database (creating a role on its first entry), binds
	/// them to their client's session and saves them.
	/// </summary>
	public static class PlayerComponentSystem
	{
		public static async ETTask<Player> Enter(this PlayerComponent self, string account, Session session)
		{
			if (!self.Players.TryGetValue(account, out Player player))
			{
				RoleDocument document = await Mongo.Role.FindAsync<RoleDocument>(d => d.Account == account);
				if (self.Players.TryGetValue(account, out player))
				{
					return Bind(player, session);
				}
				Role role = document == null
						? new Role(IdGenerater.GenerateId(), account, new DData())
						: new Role(document.Id, account, new DData(document.Data.ToJson(new JsonWriterSettings { OutputMode = JsonOutputMode.RelaxedExtendedJson })));
				player = new Player { Role = role };
				role.Player = player;
				self.Players.Add(account, player);
				if (document == null)
				{
					await self.Save(player);
				}
			}
			return Bind(player, session);
		}

		/// <summary>
		/// The session now serves the player; a session it had before is closed.
		/// </summary>
		private static Player Bind(Player player, Session session)
		{
			Session old = player.Session;
			player.Session = session;
			session.AddComponent<SessionPlayerComponent>().Player = player;
			if (old != null && old != session)
			{
				old.Dispose();
			}
			return player;
		}

		public static async ETTask Save(this PlayerComponent self, Player player)
		{
			Role role = player.Role;
			role.ClearDirty();
			RoleDocument document = new RoleDocument { Id = role.Guid, Account = role.Account, Data = BsonDocument.Parse(role.DB.ToString()) };
			await Mongo.Role.ReplaceAsync<RoleDocument>(d => d.Id == role.Guid, document, true);
		}

		/// <summary>
		/// The player's session closed: it is saved and goes offline.
		/// </summary>
		public static async ETTask Leave(this PlayerComponent self, Player player)
		{
			player.Session = null;
			self.Players.Remove(player.Account);
			player.Role.Player = null;
			player.Role.Figure.LastOfflineTime = DateMgr.Game.Now;
			await self.Save(player);
		}
	}
}
