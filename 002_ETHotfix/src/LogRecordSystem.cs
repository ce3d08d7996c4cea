using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	/// <summary>
	/// A kind of combat log (Type "p1" to "p24"): its entries go to the owner's mailbox of the kind
	/// (MB, in Redis) as written, and come back through Restore for the client.
	/// </summary>
	public abstract class ALogRecordHandler
	{
		private Mailbox m_MB;

		public abstract string Type { get; }

		protected Mailbox MB => m_MB ??= new Mailbox(Type);

		/// <summary>Adds an entry; answers its number in the mailbox.</summary>
		public virtual ETTask<long> WriteAsync(string mailbox, DData data)
		{
			return MB.WriteAsync(mailbox, data.ToString());
		}

		/// <summary>The entries as the client reads them, by number.</summary>
		public virtual async ETTask<DData> Restore(Dictionary<string, string> datas)
		{
			DData res = new DData(datas.Count);
			foreach (KeyValuePair<string, string> kvp in datas)
			{
				res.Set(kvp.Key, DData.FromRedis(kvp.Value));
			}
			await ETTask.CompletedTask;
			return res;
		}

		/// <summary>Drops the entries that no longer count; true when it dropped any.</summary>
		public virtual async ETTask<bool> CleanupAsync(string mailbox)
		{
			await ETTask.CompletedTask;
			return false;
		}

		/// <summary>The mailbox as the client reads it, once its stale entries are dropped.</summary>
		public async ETTask<DData> ReadAsync(string mailbox)
		{
			await CleanupAsync(mailbox);
			return await Restore((await MB.ReadRangeAsync(mailbox, 0)).Datas);
		}
	}

	/// <summary>
	/// The combat-log kinds of the game server, by Type.
	/// </summary>
	public class LogRecordComponent : SingleComponent<LogRecordComponent>
	{
		public Dictionary<string, ALogRecordHandler> Handlers { get; } = new Dictionary<string, ALogRecordHandler>();

		public ALogRecordHandler Get(string type)
		{
			return Handlers.GetValueOrDefault(type ?? "");
		}
	}

	[ObjectSystem]
	public class LogRecordComponentAwakeSystem : AwakeSystem<LogRecordComponent>
	{
		public override void Awake(LogRecordComponent self)
		{
			foreach (Type type in Game.EventSystem.GetSubclass(typeof(ALogRecordHandler)))
			{
				ALogRecordHandler handler = (ALogRecordHandler)Activator.CreateInstance(type);
				self.Handlers.Add(handler.Type, handler);
			}
		}
	}
}
