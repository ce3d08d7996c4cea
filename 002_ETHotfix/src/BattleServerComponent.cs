/*
 * Queues battle simulation requests by priority and runs them up to a concurrency limit, then
 * hands each result to its waiter or posts it back. Enqueue or EnqueueTask files a request under a
 * priority taken from its type. On each tick, Update starts as many requests as the limit allows
 * through RefreshTask, and DequeueBattle picks the next one, letting waiting time raise its
 * priority. DoCheck builds and runs the battle through DoCommon and completes the waiting task.
 * m_BattleQueue, the sorted m_BattleQueuePriorityList and m_BattleQueueCount must stay in step,
 * and per-type counters feed the hourly log written by PrintEx.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ETModel;

namespace ETHotfix
{
	public class BattleServerComponent : SingleComponent<BattleServerComponent>
	{
		/// <summary>挂机本身的提升定为-50优先级,看得到效果的日常活动和练习都在其下只会提升大于等于-10</summary>
		private const int HOOK_BATTLE_PRIORITY = -50;

		public bool InReload { get; private set; }
		public bool InPause { get; set; }

		public bool OpenLimit { get; set; }

		/// <summary>
		/// Target number of battles running at once; Update starts only enough queued tasks to fill
		/// the gap up to this value.
		/// </summary>
		private int m_BattleTaskNum;
		/// <summary>
		/// Count of queued battles started through DoCheck that have not finished yet.
		/// </summary>
		private int m_InBattleTask;

		/// <summary>
		/// Total tasks across all priority queues; every early exit checks it, so it must change
		/// with every enqueue and dequeue.
		/// </summary>
		private int m_BattleQueueCount;
		/// <summary>
		/// Maps a priority value to its FIFO queue; a key is removed as soon as its queue empties.
		/// </summary>
		private Dictionary<int, Queue<BattleServerTask>> m_BattleQueue;
		/// <summary>
		/// Keys of m_BattleQueue in ascending order with no duplicates, so the last element is the
		/// highest priority.
		/// </summary>
		private List<int> m_BattleQueuePriorityList;
		private long m_BattleTaskNo;

		/// <summary>
		/// Priority overrides per battle type; types with no entry get 0.
		/// </summary>
		private Dictionary<int, int> m_BattlePriority;
		/// <summary>
		/// Seconds of waiting that raise a task's effective priority by one; 0 turns aging off.
		/// </summary>
		private int m_BattlePriorityAgingSecond;

		public void Awake()
		{
			m_BattleQueueCount = 0;
			m_BattleQueue = new Dictionary<int, Queue<BattleServerTask>>();
			m_BattleQueuePriorityList = new List<int>();
			m_BattleTaskNo = 0;
			m_BattlePriority = new Dictionary<int, int>();
			InitBattlePriority();
			m_BattlePriorityAgingSecond = 6;

			// At least 12 concurrent battles, and more only on machines with over 14 processors.
			m_BattleTaskNum = Math.Max(12, Environment.ProcessorCount - 2);
			m_InBattleTask = 0;
			m_RecordCount = 0;
			m_SortRecordCount = new Dictionary<int, BattleServerData>();
			InReload = false;
			OpenLimit = true;
			m_Hour = DateMgr.Game.GetHourOfDay();
		}

		protected override void OnDisposed()
		{
			m_BattleQueue = null;
			m_BattleQueuePriorityList = null;
			m_BattlePriority = null;
			base.OnDisposed();
		}

		public void Update()
		{
			if (InPause)
				return;
			// The hourly log runs before the queue checks, so it fires even with nothing queued,
			// and PrintEx sees the hour that just ended because m_Hour is updated after the call.
			var hour = DateMgr.Game.GetHourOfDay();
			if (hour != m_Hour)
			{
				PrintEx(true);
				m_Hour = hour;
			}

			if (SingleEntity<BattleMgr>.Instance == null)
				return;
			if (m_BattleQueue == null)
				return;
			if (m_BattleQueueCount <= 0)
				return;
			int battleCount = SingleEntity<BattleMgr>.Instance.GetBattleCount();
			// Free slots: a limit of 12 with 10 battles running starts 2. When the limit is full
			// but none of this component's own tasks is running, one task is still started so the
			// queue cannot stall.
			int num = m_BattleTaskNum - battleCount;
			if (num <= 0 && m_InBattleTask == 0)
				num = 1;
			if (num > 0)
				RefreshTask(num);
		}

		public void SetBattleLimit(int limit)
		{
			m_BattleTaskNum = limit;
		}

		public void SetBattlePriority(int battleType, int priority)
		{
			if (m_BattlePriority == null)
				m_BattlePriority = new Dictionary<int, int>();

			// Tasks already waiting are re-queued under the new value, but hook battles of the
			// listed types keep -50 because GetBattlePriority checks the hook flag first.
			m_BattlePriority[battleType] = priority;
			RefreshBattlePriority(battleType, priority);
			Log.Info($"设置战斗优先级: [{(BattleType)battleType}] {priority}");
		}

		private int GetBattlePriority(DData data, int battleType)
		{
			if (IsHookBattlePriority(battleType, data))
				return HOOK_BATTLE_PRIORITY;

			if (m_BattlePriority != null && m_BattlePriority.TryGetValue(battleType, out int priority))
				return priority;

			return 0;
		}

		private bool IsHookBattlePriority(int battleType, DData data)
		{
			if (data == null || !data.QueryBoolean("isHook", false))
				return false;

			BattleType type = (BattleType)battleType;
			switch (type)
			{
				case BattleType.Normal:
				case BattleType.Tower:
				case BattleType.SweepDungeonBoss:
				case BattleType.CarnivalDungeonBoss:
					return true;
			}
			return false;
		}

		public void SetBattlePriorityAging(int second)
		{
			// Negative values clamp to 0, which disables aging in both GetBattleEffectivePriority
			// and GetBattleAging.
			m_BattlePriorityAgingSecond = Math.Max(0, second);
			Log.Info($"设置战斗优先级等待提升时间: {m_BattlePriorityAgingSecond}秒");
		}

		private void InitBattlePriority()
		{
			// Both types start below hook battles, so they are picked only when nothing higher is
			// waiting, unless aging lifts them.
			SetDefaultBattlePriority(BattleType.GodFall, -100);
			SetDefaultBattlePriority(BattleType.VoidClash, -90);
		}

		private void SetDefaultBattlePriority(BattleType battleType, int priority)
		{
			m_BattlePriority[(int)battleType] = priority;
		}

		public void Print()
		{
			PrintEx(false);
		}

		void PrintEx(bool isAuto)
		{
			if (m_SortRecordCount == null || m_SortRecordCount.Count <= 0)
				return;

			string refreshStr = string.Empty;
			var values = new List<BattleServerData>(m_SortRecordCount.Values);
			foreach (var item in values)
			{
				// Receives the hour that just ended when called from Update.
				var tempStr = item.RefreshHour(m_Hour);
				if (!string.IsNullOrEmpty(tempStr))
					refreshStr += "\n" + tempStr;
			}
			if (!string.IsNullOrEmpty(refreshStr))
				Log.Info($"{m_Hour}时内战斗记录：{refreshStr}");

			// When hour 23 ends, this dumps the totals and resets the milestone counter that
			// Enqueue uses.
			if (m_Hour == 23)
			{
				string str = string.Empty;
				foreach (var item in values)
				{
					var tempStr = item.Print(isAuto);
					if (!string.IsNullOrEmpty(tempStr))
						str += "\n" + tempStr;
				}
				if (!string.IsNullOrEmpty(str))
					Log.Info("总战斗记录：" + str);
				m_RecordCount = 0;
			}
		}

		int m_Hour;

		/// <summary>累计战斗次数提示用</summary>
		int m_RecordCount;
		Dictionary<int, BattleServerData> m_SortRecordCount;

		public void Enqueue(DData data)
		{
			var type = data.QueryInt("type", 0);
			int priority = GetBattlePriority(data, type);
			// The arrival number is drawn before the count increments, so the first task after an
			// empty queue gets number 1.
			EnqueueBattleTask(new BattleServerTask(data, type, priority, NextBattleTaskNo()));
			m_BattleQueueCount++;
			if (!m_SortRecordCount.ContainsKey(type))
				m_SortRecordCount[type] = new BattleServerData((BattleType)type, m_Hour);
			m_SortRecordCount[type].Add();

			// Logs each time the count rises at least 10 above the last logged count, giving 10,
			// 20 and so on. The mark does not drop when the queue drains; only the hour-23 reset
			// lowers it.
			if (m_BattleQueueCount - m_RecordCount >= 10)
			{
				m_RecordCount = m_BattleQueueCount;
				Log.Info($"总同时战斗数量达到: {m_RecordCount}");
			}
		}

		public async ETTask<DData> EnqueueTask(DData data)
		{
			if (data == null)
				return null;

			if (OpenLimit)
			{
				// With the limit on, the caller resumes only when DoCheck, run later from the
				// queue, calls SetResult on this task in its finally block.
				ETTask<DData> task = ETTask<DData>.Create(false);
				data.Set("WaitTask", task);
				Enqueue(data);
				return await task;
			}
			else
			{
				// With the limit off, the battle runs at once, outside m_InBattleTask and without
				// the Lazy result post.
				return await DoCheck(data, false);
			}
		}

		/// <summary>刷新战斗</summary>
		/// <param name="count">数量 = 0 全部战斗</param>
		public void RefreshTask(int count = 0, bool isReload = false)
		{
			if (m_BattleQueue == null)
				return;

			int num = m_BattleQueueCount;
			if (num <= 0)
				return;
			// The count is clamped to the queue size, and 0 or a negative count means every queued
			// task: a count of 0 with 7 queued starts all 7.
			if (count > num)
				count = num;
			if (count <= 0)
				count = num;

			if (isReload)
				InReload = true;

			int battle = SingleEntity<BattleMgr>.Instance?.GetBattleCount() ?? 0;
			if (isReload && (battle > 0 || count > 0))
				Log.Info($"重载中战斗共计 {battle} + {count}|{m_BattleQueueCount} 场");

			while (count > 0 && m_BattleQueueCount > 0)
			{
				count--;

				var data = DequeueBattle();
				// Each battle is started without awaiting, so the selected battles run
				// concurrently and their results travel through WaitTask or the Lazy post.
				DoCheck(data, true).Coroutine();
			}

			if (isReload)
				InReload = false;
		}

		private DData DequeueBattle()
		{
			// The caller must ensure m_BattleQueueCount is above 0, or the lookup of
			// selectedPriority 0 below has nothing to return.
			int selectedPriority = 0;
			long selectedEffectivePriority = long.MinValue;
			long selectedNo = long.MaxValue;
			long now = DateMgr.Game.GetMillisecond();

			// Walks the priorities from highest down and compares only each queue's head, which is
			// its oldest task.
			for (int i = m_BattleQueuePriorityList.Count - 1; i >= 0; i--)
			{
				int priority = m_BattleQueuePriorityList[i];
				var queue = m_BattleQueue[priority];
				if (queue == null || queue.Count <= 0)
					continue;

				BattleServerTask task = queue.Peek();
				long effectivePriority = GetBattleEffectivePriority(task, now);
				// The higher effective priority wins, and ties go to the earlier arrival number.
				// With 6-second aging, a -50 task waiting 30 s scores -50 + 30000/6000 = -45, so a
				// fresh task at 0 still wins.
				if (effectivePriority > selectedEffectivePriority ||
					(effectivePriority == selectedEffectivePriority && task.No < selectedNo))
				{
					selectedPriority = priority;
					selectedEffectivePriority = effectivePriority;
					selectedNo = task.No;
				}

				// GetBattleAging divides the whole clock, which bounds any task's aging when
				// enqueue times are non-negative. So once the choice beats the next priority plus
				// that bound, no lower queue can overtake it. With aging 0 the bound is 0, and the
				// top non-empty queue wins at once.
				if (i > 0 && selectedEffectivePriority > m_BattleQueuePriorityList[i - 1] + GetBattleAging(now))
					break;
			}

			var selectedQueue = m_BattleQueue[selectedPriority];
			BattleServerTask selectedTask = selectedQueue.Dequeue();
			// Empty queues are dropped from both the dictionary and the sorted list to keep the
			// two in step.
			if (selectedQueue.Count <= 0)
			{
				m_BattleQueue.Remove(selectedPriority);
				RemoveBattleQueuePriority(selectedPriority);
			}
			m_BattleQueueCount--;
			return selectedTask.Data;
		}

		private long GetBattleEffectivePriority(BattleServerTask task, long now)
		{
			long waitTime = Math.Max(0, now - task.EnqueueTime);
			// Integer division counts whole aging steps, so waiting 13 s with 6-second steps adds
			// 2.
			long aging = m_BattlePriorityAgingSecond > 0 ? waitTime / (m_BattlePriorityAgingSecond * 1000L) : 0;
			return task.Priority + aging;
		}

		private long GetBattleAging(long now)
		{
			if (m_BattlePriorityAgingSecond <= 0)
				return 0;

			return now / (m_BattlePriorityAgingSecond * 1000L);
		}

		private long NextBattleTaskNo()
		{
			// Numbers only order the tasks currently queued, so they restart at 1 whenever the
			// queue empties.
			if (m_BattleQueueCount <= 0)
				m_BattleTaskNo = 0;

			return ++m_BattleTaskNo;
		}

		private void EnqueueBattleTask(BattleServerTask task)
		{
			Queue<BattleServerTask> queue = null;
			if (!m_BattleQueue.TryGetValue(task.Priority, out queue))
			{
				queue = new Queue<BattleServerTask>();
				m_BattleQueue[task.Priority] = queue;
				AddBattleQueuePriority(task.Priority);
			}

			queue.Enqueue(task);
		}

		private void AddBattleQueuePriority(int priority)
		{
			// When the value is absent, BinarySearch returns the complement of the insertion
			// point, which keeps the list sorted and free of duplicates.
			int index = m_BattleQueuePriorityList.BinarySearch(priority);
			if (index < 0)
				m_BattleQueuePriorityList.Insert(~index, priority);
		}

		private void RemoveBattleQueuePriority(int priority)
		{
			int index = m_BattleQueuePriorityList.BinarySearch(priority);
			if (index >= 0)
				m_BattleQueuePriorityList.RemoveAt(index);
		}

		private void RefreshBattlePriority(int battleType, int priority)
		{
			if (m_BattleQueue == null || m_BattleQueueCount <= 0)
				return;

			// Drains every queue, recomputes the priorities of the changed type and rebuilds the
			// queues.
			List<BattleServerTask> tasks = new List<BattleServerTask>(m_BattleQueueCount);
			foreach (Queue<BattleServerTask> queue in m_BattleQueue.Values)
			{
				while (queue.Count > 0)
				{
					BattleServerTask task = queue.Dequeue();
					if (task.BattleType == battleType)
						task.Priority = GetBattlePriority(task.Data, battleType);
					tasks.Add(task);
				}
			}

			// Sorting by arrival number restores FIFO order inside each rebuilt queue.
			tasks.Sort((a, b) => a.No.CompareTo(b.No));
			m_BattleQueue.Clear();
			m_BattleQueuePriorityList.Clear();
			foreach (BattleServerTask task in tasks)
				EnqueueBattleTask(task);
		}

		public async ETTask<DData> DoCheck(DData args, bool isTask)
		{
			BattleCheckKind checkKind = (BattleCheckKind)args.QueryInt("checkKind", 0);
			BattleType battleType = (BattleType)args.QueryInt("type", 0);
			BaseBattleField battleField = null;
			long battleId = 0;
			// Present only for requests that came from EnqueueTask with the limit on.
			ETTask<DData> task = args.Query("WaitTask") as ETTask<DData>;
			DData logDb = null;
			try
			{
				if (isTask)
					m_InBattleTask++;
				// battleId stays 0 if building the battle field throws.
				battleField = SingleEntity<BattleMgr>.Instance.BattleProcess.AnalyzeFullData(args, 0, true, true);
				battleId = battleField.BattleId;
				if (args.ContainsKey("TestKey"))
				{
					string str = args.QueryString("TestKey");
					str = $"Benchmark-{battleField.BattleType}-{str}";
					battleField.BattleInfo.Other.SetString("IsTest", str);
					// For a Normal battle, TestKey "run-3" becomes "Benchmark-Normal-run-3", and
					// the text after the last dash gives round 3; text that is not a number gives
					// 0.
					int idx = str.LastIndexOf("-", StringComparison.Ordinal);
					if (idx > 0)
					{
						int.TryParse(str.Substring(idx + 1), out int roundIndex);
						Log.Warning($"第{roundIndex}场战斗开始");
					}
				}
				switch (battleType)
				{
					case BattleType.DailyBoss:
						logDb = await DoDailyBoss(battleField, checkKind, args);
						break;
					case BattleType.LegionBoss:
						logDb = await DoLegionBoss(battleField, checkKind, args);
						break;

					case BattleType.Kuroshio:
					case BattleType.KuroshioJoy:
						logDb = await DoKuroshio(battleField, checkKind, args);
						break;
					case BattleType.CarnivalDungeonBoss:
						logDb = await DoCarnivalDungeonBoss(battleField, checkKind, args);
						break;
					case BattleType.TrialTowerSingle:
					case BattleType.TrialTowerAll:
						logDb = await DoTrialTower(battleField, checkKind, args);
						break;
					case BattleType.ThemeBoss:
						logDb = await DoThemeBoss(battleField, checkKind, args);
						break;
					case BattleType.BossRise:
					case BattleType.BossRelay:
						logDb = await DoBossRise(battleField, checkKind, args);
						break;
					default:
						logDb = await DoCommon(battleField, checkKind, battleField.BattleInfo.Chapter, battleField.BattleInfo.Level);
						break;
				}
			}
			catch (Exception e)
			{
				Log.Info($"[{battleType}-{checkKind}]战斗报错: {e}");
				// The error response still reaches the waiter and the Lazy post through finally.
				logDb = ResponseUtil.CommonError("Battle_Error");
				SingleEntity<BattleMgr>.Instance.RemoveBattle(battleId);
			}
			finally
			{
				// EndAction runs at most once per battle and is cleared afterwards so it cannot
				// run again.
				if(battleField?.BattleInfo is var info && info != null && !info.IsDisposed && info.EndAction != null)
				{
					info.EndAction();
					info.EndAction = null;
				}

				if (isTask)
				{
					m_InBattleTask--;
					// Lazy checks also send the result to the target in dist, besides completing
					// any waiting task.
					if (checkKind == BattleCheckKind.Lazy)
					{
						args.SetData("response", logDb);
						InnerCommand.Post(args.QueryInt("dist", 0), BattleHelper.B2G_BATTLE_RESULT, args);
					}
				}
				// Completing the task last releases the EnqueueTask caller even when the battle
				// failed.
				task?.SetResult(logDb);
			}
			return logDb;
		}

		#region 特殊战斗复写

		/// <summary>每日副本</summary>
		private async ETTask<DData> DoDailyBoss(BaseBattleField battleField, BattleCheckKind checkKind, DData args)
		{
			Action<BaseBattleField, DData> resAction = (temp, logDb) =>
			{
				DData cd = new DData();
				// Step minus one, or 0 when the field is not a daily boss field.
				cd.SetInt("step", (temp as DailyBossBattleField)?.Step - 1 ?? 0);
				cd.SetLong("damage", temp.DamageCount.TotalUnitDamage);
				logDb.SetData("checkData", cd);
			};
			return await DoCommon(battleField, checkKind, 1, 1, resAction);
		}

		/// <summary>专属boss</summary>
		private async ETTask<DData> DoThemeBoss(BaseBattleField battleField, BattleCheckKind checkKind, DData args)
		{
			Action<BaseBattleField, DData> resAction = (temp, logDb) =>
			{
				DData cd = new DData();
				cd.SetInt("step", (temp as ThemeBossBattleField)?.Step - 1 ?? 0);
				cd.SetLong("damage", temp.DamageCount.TotalUnitDamage);
				logDb.SetData("checkData", cd);
			};
			return await DoCommon(battleField, checkKind, 1, 1, resAction);
		}

		/// <summary>军团BOSS</summary>
		private async ETTask<DData> DoLegionBoss(BaseBattleField battleField, BattleCheckKind checkKind, DData args)
		{
			Action<BaseBattleField, DData> resAction = (temp, logDb) =>
			{
				DData cd = new DData();
				cd.SetLong("damage", temp.DamageCount.TotalUnitDamage);
				logDb.SetData("checkData", cd);
			};
			return await DoCommon(battleField, checkKind, 1, 1, resAction);
		}

		/// <summary>黑潮&黑潮欢愉</summary>
		private async ETTask<DData> DoKuroshio(BaseBattleField battleField, BattleCheckKind checkKind, DData args)
		{
			Action<BaseBattleField, DData> resAction = (temp, logDb) =>
			{
				DData cd = new DData();
				cd.SetLong("damage", temp.DamageCount.TotalUnitDamage);
				logDb.SetData("checkData", cd);
			};
			return await DoCommon(battleField, checkKind, 1, 1, resAction);
		}

		private async ETTask<DData> DoCarnivalDungeonBoss(BaseBattleField battleField, BattleCheckKind checkKind, DData args)
		{
			Action<BaseBattleField, DData> resAction = (temp, logDb) =>
			{
				DData cd = new DData();
				cd.SetLong("damage", temp.DamageCount.TotalUnitDamage);
				logDb.SetData("checkData", cd);
			};
			// Passes a fixed chapter instead of the battle's own.
			return await DoCommon(battleField, checkKind, 91000, battleField.BattleInfo.Level, resAction);
		}

		/// <summary>迷失之塔</summary>
		private async ETTask<DData> DoTrialTower(BaseBattleField battleField, BattleCheckKind checkKind, DData args)
		{
			Action<BaseBattleField, DData> resAction = (temp, logDb) =>
			{
				// Casts the outer field, not the callback argument; the enemy team cache is added
				// only on a loss.
				TrialTowerSingleBattleField myBattleField = battleField as TrialTowerSingleBattleField;
				DData trialTower = new DData(
					"PvpEnmeyWave", myBattleField.PvpEnmeyWave,
					"PvpMyMaxWave", myBattleField.PvpMyMaxWave,
					"PvpMyWave", myBattleField.PvpMyWave,
					"teamcache", myBattleField.GetTeamCache(),
					"eteamcache", battleField.IsWin ? null : myBattleField.GetTeamCache(true),
					"Shape", myBattleField.PlayerTeam.Shape
				);
				logDb.SetData("trialTower", trialTower);
			};
			return await DoCommon(battleField, checkKind, battleField.BattleInfo.Chapter, battleField.BattleInfo.Level, resAction);
		}

		/// <summary>boss拔高、boss接力</summary>
		private async ETTask<DData> DoBossRise(BaseBattleField battleField, BattleCheckKind checkKind, DData args)
		{
			Action<BaseBattleField, DData> resAction = (temp, logDb) =>
			{
				DData cd = new DData();
				cd.SetLong("damage", temp.DamageCount.GetTotalUnitDamage());
				logDb.SetData("checkData", cd);
			};
			return await DoCommon(battleField, checkKind, 1, 1, resAction);
		}

		#endregion

		#region 公共部分

		private async ETTask<DData> DoCommon(BaseBattleField battleField, BattleCheckKind checkKind,
			int chapter = 1, int lv = 1, Action<BaseBattleField, DData> resAction = null)
		{
			DData logDb = null;
			int battleType = (int)battleField.BattleType;
			long startTime = DateMgr.Game.GetMillisecond();
			// The chapter passed in overwrites the battle info before the run starts.
			battleField.BattleInfo.Chapter = chapter;
			bool isSucc = await BattleHelper.RunBattle(battleField, lv, temp =>
			{
				// Each finished battle leaves its type's live count and records its duration in
				// seconds.
				if (m_SortRecordCount != null && m_SortRecordCount.TryGetValue(battleType, out var data))
				{
					data.Remove();
					long time = DateMgr.Game.GetMillisecond() - startTime;
					data.RefreshTime(time / 1000f);
				}

				// Timeout is checked before disposal; either one replaces the log with an error
				// and skips resAction.
				if (temp?.BattleInfo?.IsTimeOut == true)
				{
					logDb = ResponseUtil.CommonError("Battle_TimeOut");
					return;
				}
				if (temp.IsDisposed == true)
				{
					logDb = ResponseUtil.CommonError("Battle_Error");
					return;
				}
				logDb = temp.BattleInfo.GetFullLog();
				logDb.SetBoolean("iswin", temp.State == BattleState.WinOver);
				logDb.SetLong("sbv", BattleMgr.FVersion);//版本
				if (checkKind == BattleCheckKind.Battle)
					logDb.SetLong("cbv", BattleMgr.FVersion);//当前版本

				// Runs before the Battle-kind wrapping, so the extra check data lands in the inner
				// log.
				resAction?.Invoke(temp, logDb);

				if (checkKind == BattleCheckKind.Battle)
				{
					// Battle kind wraps the full log under logDb next to the quick result export,
					// so checklv ends up on the outer object.
					logDb = new DData("logDb", logDb);
					logDb.SetData("resultDb", temp.ExportQuickData(true));
				}
				logDb.SetInt("checklv", lv);
			});
			// A failed run overrides whatever the callback produced.
			if (isSucc == false)
				logDb = ResponseUtil.CommonError("Battle_Error");
			return logDb;
		}

		#endregion
	}
}
