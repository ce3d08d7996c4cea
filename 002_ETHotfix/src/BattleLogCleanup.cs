/*
 * Loops until the component is disposed: it waits the delay from GetDelayToNextDaySeconds,
 * converted to milliseconds, then runs CleanupExpiredLogs. Awake starts the component's Init
 * without awaiting it.
 */
using ETModel;

namespace ETHotfix
{
	public static partial class BattleLogDataSystem
	{
		/// <summary>
		/// Runs the cleanup each day at 04:15 while the component lives.
		/// </summary>
		private static void StartCleanupScanner(BattleLogDataComponent self)
		{
			async ETVoid Scan()
			{
				while (!self.IsDisposed)
				{
					await SingleComponent<TimerComponent>.Instance.WaitAsync(GetDelayToNextDaySeconds() * 1000L);
					// The wait can end after disposal, so the state is checked again before
					// cleaning.
					if (!self.IsDisposed)
					{
						self.CleanupExpiredLogs();
					}
				}
			}
			Scan().Coroutine();
		}
	}

	[ObjectSystem]
	public class BattleLogDataComponentAwakeSystem : AwakeSystem<BattleLogDataComponent>
	{
		public override void Awake(BattleLogDataComponent self)
		{
			self.Init().Coroutine();
		}
	}
}
