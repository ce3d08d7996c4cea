/*
 * Keeps battle logs in two stores: an in-memory container of entries on the component, and a Mongo
 * Log collection of BattleLogRecord documents whose log and extra data are saved as bytes. Init
 * creates the Data object, starts the cleanup scanner and then awaits a purge of expired Mongo
 * records. Add, AddOrReplace, Get, GetLog, Remove and ClearAll work only on the container; the
 * Async methods work only on Mongo and catch their own exceptions, logging them and returning
 * null, false or -1. Retention is one day, measured against the game-clock Time for local entries
 * and against the UTC CreateAt for Mongo records.
 */
using MongoDB.Driver;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ETHotfix
{
    public static partial class BattleLogDataSystem
    {
        // 战败记录保留天数
        private const int RetentionDays = 1;

        // 每日 04:15 触发自动清理（15300秒=4小时15分）
        private const int CleanupTriggerOffsetSeconds = 15300;

        /// <summary>
        /// The startup purge is awaited, so Init finishes only after it has run or failed. A
        /// failure is logged and does not throw, because CleanupExpiredLogsAsync catches its own
        /// exceptions.
        /// </summary>
        public static async ETModel.ETTask Init(this ETModel.BattleLogDataComponent self)
        {
            // 不再直接从本地 DB 加载全量日志（数据已迁移到 Mongo）
            self.Data = await ETModel.GameplayDomain.Create<ETModel.BattleLogData>();

            // 启动自动清理定时器
            StartCleanupScanner(self);

            // 启动时先清理一次过期库的记录（走 Mongo）
            await CleanupExpiredLogsAsync(self);
        }

        #region 自动清理

        /// <summary>
        /// 清理过期的日志记录（保留最近 RetentionDays 天内的数据）
        /// 异步走 Mongo，实际操作在 CleanupExpiredLogsAsync 里。
        /// </summary>
        public static void CleanupExpiredLogs(this ETModel.BattleLogDataComponent self)
        {
            // 本地实体也一并清理，保持与 Mongo 口径一致
            CleanupExpiredLogsAsync(self).Coroutine();

            // 兜底：清理本地可能残留的旧数据
            if (self.Container == null || self.Container.Count <= 0)
            {
                // The Mongo purge has already been started above, so returning early here still
                // lets it run.
                return;
            }

            // 只删除 RetentionDays 天之前的数据
            int retentionDays = RetentionDays;
            // Local entries are judged by game-clock seconds. With a day of 86,400 seconds and now
            // = 1,000,000, the cutoff is 913,600: an entry at 913,600 is removed and one at
            // 913,601 is kept.
            int now = ETModel.DateMgr.Game.Now;
            int cutoff = now - retentionDays * TimeUtils.OneDaySecond;
            // Indexes are collected first and removed in a second loop, so the container is not
            // changed while its Values are being enumerated.
            List<string> removeList = new List<string>();
            foreach (ETModel.BattleLogDataEntity entity in self.Container.Values)
            {
                // Entries with Time 0 or less are never treated as expired, so entries without a
                // timestamp are kept.
                if (entity.Time > 0 && entity.Time <= cutoff)
                {
                    removeList.Add(entity.Index);
                }
            }

            for (int i = 0; i < removeList.Count; i++)
            {
                self.Container.Remove(removeList[i]);
            }

            if (removeList.Count > 0)
            {
                ETModel.Log.Info($"[BattleLogData]自动清理过期记录 {removeList.Count} 条，保留天数: {retentionDays}");
            }
        }
        
        /// <summary>
        /// 记录被替换时的回调
        /// </summary>
        public static void OnReplace(this ETModel.BattleLogDataEntity self)
        {
        }
        #endregion

        public static ETModel.BattleLogDataEntity AddLog(this ETModel.BattleLogDataComponent self, ETModel.DData log, string index = "")
        {
            return null;
        }

        /// <summary>
        /// 实时战斗记录添加
        /// </summary>
        public static ETModel.BattleLogDataEntity Add(this ETModel.BattleLogDataComponent self, ETModel.DData data, string index = "")
        {
            // An empty index is replaced by a fresh generated id, so each call without an index
            // creates a new entry.
            if (string.IsNullOrEmpty(index)) index = ETModel.RadixHelper.UID(ETModel.IdGenerater.GenerateId());
            // On a duplicate index, an error is logged and the existing entity is returned
            // unchanged; the data passed in is dropped.
            if (self.Container.Contains(index))
            {
                ETModel.Log.Error("[BattleLogData]实时战斗记录已经包含了ID[" + index + "]，请勿重复添加，如需覆盖使用 AddOrReplace ！！");
                return self.Get(index);
            }
            else
            {
                // The entry is created with an empty DData, and then Log and Time are set. This
                // Time is the game-clock value that CleanupExpiredLogs compares with its cutoff.
                ETModel.BattleLogDataEntity entity = self.Container.New(index, new ETModel.DData()) as ETModel.BattleLogDataEntity;
                entity.Log = data;
                entity.Time = ETModel.DateMgr.Game.Now;
                return entity;
            }
        }

        /// <summary>
        /// 添加或者替换
        /// </summary>
        public static ETModel.BattleLogDataEntity AddOrReplace(this ETModel.BattleLogDataComponent self, ETModel.DData data, string index = "")
        {
            if (string.IsNullOrEmpty(index)) index = ETModel.RadixHelper.UID(ETModel.IdGenerater.GenerateId());
            // Whether the index existed is recorded before any entry is created, so OnReplace runs
            // only for entries that were already there, and only after their Log and Time are
            // overwritten.
            bool replace = self.Container.Contains(index);
            ETModel.BattleLogDataEntity entity;
            if (replace)
            {
                entity = self.Get(index);
            }
            else
            {
                entity = self.Container.New(index, new ETModel.DData()) as ETModel.BattleLogDataEntity;
            }
            entity.Log = data;
            entity.Time = ETModel.DateMgr.Game.Now;

            if (replace)
            {
                entity.OnReplace();
            }
            return entity;
        }

        /// <summary>
        /// 获取实例
        /// </summary>
        public static ETModel.BattleLogDataEntity Get(this ETModel.BattleLogDataComponent self, string index)
        {
            // The "as" cast yields null when the query result is not a BattleLogDataEntity,
            // including when it is null.
            return self.Container.Query(index) as ETModel.BattleLogDataEntity;
        }

        /// <summary>
        /// 获取实时战斗记录 log
        /// </summary>
        public static ETModel.DData GetLog(this ETModel.BattleLogDataComponent self, string index)
        {
            ETModel.BattleLogDataEntity entity = self.Container.Query(index) as ETModel.BattleLogDataEntity;
            if (entity != null) return entity.Log;
            else return null;
        }

        /// <summary>
        /// Each index maps to one slot in the result, in the same order; a missing index gives a
        /// null slot rather than shortening the list.
        /// </summary>
        public static List<ETModel.DData> GetLogs(this ETModel.BattleLogDataComponent self, List<string> list)
        {
            // A null or empty input returns null, not an empty list.
            if (list == null || list.Count <= 0)
                return null;

            List<ETModel.DData> re = new List<ETModel.DData>();
            for (int i = 0; i < list.Count; i++)
            {
                ETModel.DData log = self.GetLog(list[i]);
                re.Add(log);
            }
            return re;
        }

        /// <summary>
        /// 移除本地记录
        /// </summary>
        public static void Remove(this ETModel.BattleLogDataComponent self, string index)
        {
            if (string.IsNullOrEmpty(index)) return;
            self.Container.Remove(index);
        }

        /// <summary>
        /// 清理所有记录
        /// </summary>
        public static void ClearAll(this ETModel.BattleLogDataComponent self)
        {
            // The count is read before Clear so the log line can report how many entries were
            // dropped.
            if (self.Container == null || self.Container.Count <= 0)
            {
                return;
            }
            int count = self.Container.Count;
            self.Container.Clear();
            ETModel.Log.Info($"[BattleLogData]已清除全部记录 {count} 条");
        }

        #region Mongo 版（走 Mongo.Log）

        /// <summary>
        /// 到下一个「每日 04:15」需要等待的秒数
        /// </summary>
        private static int GetDelayToNextDaySeconds()
        {
            // The wait is computed from the game clock's day start plus the 15,300-second offset.
            int now = ETModel.DateMgr.Game.Now;
            // 计算当天的清理触发时间：当日0点 + 清理时刻偏移
            long todayTriggerTime = ETModel.DateMgr.Game.GetDayStartTime(now) + CleanupTriggerOffsetSeconds;
            // Worked example with day start D: at now = D+10,000 the delay is 5,300. At now =
            // D+20,000 the trigger has passed, so the delay is D+15,300+86,400−(D+20,000) =
            // 81,700. Exactly at the trigger, the comparison is false, so the next run is a full
            // day away rather than 0 seconds.
            int delay = todayTriggerTime > now
                ? (int)(todayTriggerTime - now)
                : (int)(todayTriggerTime + TimeUtils.OneDaySecond - now); // 今天已过，排到明天 04:15

            // 保底：不会排成0秒（避免重复触发）
            if (delay <= 0) return 60;
            return delay;
        }

        /// <summary>写入 BattleLog Mongo</summary>
        public static async ETModel.ETTask<string> AddLogAsync(this ETModel.BattleLogDataComponent self, ETModel.DData log, string index = "", ETModel.DData other = null)
        {
            // A null log is rejected with an error and nothing is written.
            if (log == null)
            {
                ETModel.Log.Error("[BattleLogData]AddLogAsync: log 为空");
                return null;
            }

            if (string.IsNullOrEmpty(index))
                index = ETModel.RadixHelper.UID(ETModel.IdGenerater.GenerateId());

            // 落库前剔除 stat 字段，减少体积。
            ETModel.DData logForClient = new ETModel.DData();
            // "stat" is removed from the separate DData filled by CopyDeeply, not from the
            // caller's log object.
            logForClient.CopyDeeply(log, true);
            logForClient.Remove("stat");

            // Time is game-clock seconds, returned later as "time" by GetEntityDataAsync. CreateAt
            // is UTC wall-clock time and is what CleanupExpiredLogsAsync compares against.
            ETModel.BattleLogRecord rec = new ETModel.BattleLogRecord
            {
                Id = index,
                Time = ETModel.DateMgr.Game.Now,
                CreateAt = DateTime.UtcNow,
                Log = logForClient.ToBytes(),
                Other = other != null ? other.ToBytes() : null
            };

            try
            {
                // 幂等 upsert：同一 index 重复写入会覆盖
                await ETModel.Mongo.Log.ReplaceAsync(v => v.Id == index, rec, true);
                // The index is returned so the caller can read the record back later; null means
                // the write did not succeed.
                return index;
            }
            catch (Exception e)
            {
                ETModel.Log.Error($"[BattleLogData]写入 Mongo 失败 index={index}: {e}");
                return null;
            }
        }

        /// <summary>从 Mongo 读取某条战斗记录</summary>
        public static async ETModel.ETTask<ETModel.BattleLogRecord> GetRecordAsync(this ETModel.BattleLogDataComponent self, string index)
        {
            // An empty index returns null without querying Mongo.
            if (string.IsNullOrEmpty(index)) return null;
            try
            {
                return await ETModel.Mongo.Log.FindAsync<ETModel.BattleLogRecord>(v => v.Id == index);
            }
            catch (Exception e)
            {
                ETModel.Log.Error($"[BattleLogData]读取 Mongo 失败 index={index}: {e}");
                return null;
            }
        }

        /// <summary>
        /// 按 Mongo 口径重建“原本本地实体”的 DData 结构（键名：log/Other/time）
        /// </summary>
        public static async ETModel.ETTask<ETModel.DData> GetEntityDataAsync(this ETModel.BattleLogDataComponent self, string index)
        {
            // Absent or empty byte fields are left out, so readers must allow for missing "log" or
            // "Other" keys. "time" is set whenever a record is found.
            ETModel.BattleLogRecord rec = await self.GetRecordAsync(index);
            if (rec == null) return null;
            ETModel.DData d = new ETModel.DData();
            if (rec.Log != null && rec.Log.Length > 0)
                d.SetData("log", ETModel.DData.FromBytes(rec.Log));
            if (rec.Other != null && rec.Other.Length > 0)
                d.SetData("Other", ETModel.DData.FromBytes(rec.Other));
            d.SetInt("time", rec.Time);
            return d;
        }

        /// <summary>只取 log 字段（语义等同于 GetLog(index)）</summary>
        public static async ETModel.ETTask<ETModel.DData> GetLogAsync(this ETModel.BattleLogDataComponent self, string index)
        {
            ETModel.BattleLogRecord rec = await self.GetRecordAsync(index);
            // A missing record and a record with an empty log both return null.
            if (rec == null || rec.Log == null || rec.Log.Length == 0) return null;
            return ETModel.DData.FromBytes(rec.Log);
        }

        /// <summary>
        /// 批量读取战斗记录
        /// 返回顺序与调用方传入的 index 列表保持一致；缺失的记录以 null 占位。
        /// </summary>
        public static async ETModel.ETTask<List<ETModel.DData>> GetLogsAsync(this ETModel.BattleLogDataComponent self, List<string> indexes)
        {
            if (indexes == null || indexes.Count <= 0) return null;

            try
            {
                // 一次 Find + Filter.In 拿回所有已存在的记录，避免 N 次 RTT
                List<ETModel.BattleLogRecord> docs = await ETModel.Mongo.Log.FindManyAsync<ETModel.BattleLogRecord>(
                    MongoDB.Driver.Builders<ETModel.BattleLogRecord>.Filter.In(v => v.Id, indexes), null, null, 500, 0);

                // 建立 id → 记录 索引
                Dictionary<string, ETModel.BattleLogRecord> map = new Dictionary<string, ETModel.BattleLogRecord>(docs?.Count ?? 0);
                if (docs != null)
                {
                    for (int i = 0; i < docs.Count; i++)
                        map[docs[i].Id] = docs[i];
                }

                // The result has exactly indexes.Count slots in input order; an index repeated in
                // the input gets the same record in each slot.
                List<ETModel.DData> list = new List<ETModel.DData>(indexes.Count);
                for (int i = 0; i < indexes.Count; i++)
                {
                    ETModel.BattleLogRecord rec;
                    // TryGetValue leaves rec null when the id was not found, so that slot gets a
                    // null placeholder.
                    map.TryGetValue(indexes[i], out rec);
                    if (rec == null || rec.Log == null || rec.Log.Length == 0)
                        list.Add(null);
                    else
                        list.Add(ETModel.DData.FromBytes(rec.Log));
                }
                return list;
            }
            catch (Exception e)
            {
                // Any failure returns null for the whole batch, not a partial list.
                ETModel.Log.Error($"[BattleLogData]批量读取 Mongo 失败：{e}");
                return null;
            }
        }

        /// <summary>
        /// 删除 Mongo 中的指定战斗记录
        /// </summary>
        public static async ETModel.ETTask<bool> RemoveAsync(this ETModel.BattleLogDataComponent self, string index)
        {
            if (string.IsNullOrEmpty(index)) return false;
            try
            {
                long deleted = await ETModel.Mongo.Log.DeleteAsync<ETModel.BattleLogRecord>(v => v.Id == index);
                // True only if at least one document was deleted; a missing record also returns
                // false, just like an error.
                return deleted > 0;
            }
            catch (Exception e)
            {
                ETModel.Log.Error($"[BattleLogData]删除 Mongo 失败 index={index}: {e}");
                return false;
            }
        }

        /// <summary>清理 Mongo 中所有战斗记录（运维用）</summary>
        public static async ETModel.ETTask<long> ClearAllAsync(this ETModel.BattleLogDataComponent self)
        {
            try
            {
                // 万能过滤器：空过滤 = 删全部
                return await ETModel.Mongo.Log.DeleteManyAsync<ETModel.BattleLogRecord>(MongoDB.Driver.Builders<ETModel.BattleLogRecord>.Filter.Empty);
            }
            catch (Exception e)
            {
                ETModel.Log.Error($"[BattleLogData]清理 Mongo 全部日志失败: {e}");
                return -1;
            }
        }

        /// <summary>
        /// 清理 Mongo 中 createAt 早于 RetentionDays 天的记录
        /// </summary>
        public static async ETModel.ETTask<long> CleanupExpiredLogsAsync(this ETModel.BattleLogDataComponent self)
        {
            try
            {
                // The threshold is one day before the current UTC time. Lte includes a record
                // exactly at the threshold. The -1 returned on error keeps failure distinct from
                // "nothing to delete" (0).
                DateTime threshold = DateTime.UtcNow.AddDays(-RetentionDays);
                var filter = MongoDB.Driver.Builders<ETModel.BattleLogRecord>.Filter.Lte(v => v.CreateAt, threshold);
                long deleted = await ETModel.Mongo.Log.DeleteManyAsync(filter);
                if (deleted > 0)
                {
                    ETModel.Log.Info($"[BattleLogData]自动清理过期 Mongo 记录 {deleted} 条，保留天数: {RetentionDays}");
                }
                return deleted;
            }
            catch (Exception e)
            {
                ETModel.Log.Error($"[BattleLogData]清理过期 Mongo 记录失败: {e}");
                return -1;
            }
        }
    }
        #endregion
}
