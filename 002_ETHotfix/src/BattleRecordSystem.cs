/*
 * Routes battle records by battle type to handler objects: Load instantiates every
 * ABattleRecordHandler subclass by reflection and files it under its Type value. Init, Unload and
 * Clear let every handler add work to one MultiTask and await them together (restore, save and
 * clear respectively). The Record helpers map a battle kind to a BattleType and a group, then call
 * that handler's Insert. BattleRecords holds a capped list of BattleRecord per group, plus a
 * Dirties set that GetForSave uses to export only changed groups. The CMD methods answer record
 * queries and forward a query to another app when the record id belongs to a different AppId.
 */
using System;
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    /// <summary>
    /// Runs when the component awakes and hands off to BattleRecordSystem.Awake, which fills the
    /// handler table.
    /// </summary>
    [ObjectSystem]
    public class BattleRecordAwakeSystem : AwakeSystem<BattleRecordComponent>
    {
        public override void Awake(BattleRecordComponent self)
        {
            BattleRecordSystem.Awake(self);
        }
    }

    /// <summary>
    /// Runs on a code reload, so the handler table is rebuilt from the current handler classes.
    /// </summary>
    [ObjectSystem]
    public class BattleRecordLoadSystem : LoadSystem<BattleRecordComponent>
    {
        public override void Load(BattleRecordComponent self)
        {
            BattleRecordSystem.Load(self);
        }
    }

    public static class BattleRecordSystem
    {
        public static void Awake(this BattleRecordComponent self)
        {
            self.Load();
        }

        public static void Load(this BattleRecordComponent self)
        {
            // Handlers is cleared first so that a reload does not collide with entries from the
            // previous Load. Two handler classes reporting the same Type still collide on Add.
            self.Handlers.Clear();

            Type[] types = Game.EventSystem.GetSubclass(typeof(ABattleRecordHandler));
            foreach (Type type in types)
            {
                // Activator.CreateInstance needs each subclass to have a parameterless
                // constructor.
                ABattleRecordHandler handler = Activator.CreateInstance(type) as ABattleRecordHandler;
                self.Handlers.Add(handler.Type, handler);
            }
        }

        public static async ETTask Init(this BattleRecordComponent self)
        {
            await self.Restore();
        }

        public static async ETTask Unload(this BattleRecordComponent self)
        {
            await self.Save();
        }

        private static async ETTask Restore(this BattleRecordComponent self)
        {
            // Each handler adds its restore work to the shared task, and Run awaits all of it. The
            // using block disposes the MultiTask afterwards.
            using (MultiTask task = MultiTask.Create())
            {
                foreach (KeyValuePair<int, IBattleRecordHandler> value in self.Handlers)
                {
                    value.Value.Restore(task);
                }
                await task.Run();
            }
        }

        private static void Scan(this BattleRecordComponent self)
        {
            // Starts a save without waiting for it to finish.
            self.Save().Coroutine();
        }

        private static async ETTask Save(this BattleRecordComponent self)
        {
            using (MultiTask task = MultiTask.Create())
            {
                foreach (KeyValuePair<int, IBattleRecordHandler> value in self.Handlers)
                {
                    value.Value.Save(task);
                }
                await task.Run();
            }
        }

        public static async ETTask Clear(this BattleRecordComponent self)
        {
            using (MultiTask task = MultiTask.Create())
            {
                foreach (KeyValuePair<int, IBattleRecordHandler> value in self.Handlers)
                {
                    value.Value.Clear(task);
                }
                await task.Run();
            }
        }

        /// <summary>
        /// 获取handler
        /// </summary>
        public static IBattleRecordHandler Get(this BattleRecordComponent self, int type)
        {
            IBattleRecordHandler handler;
            // Returns null for a type with no registered handler; the CMD methods check for this
            // and return CommonError.
            if (self.Handlers.TryGetValue(type, out handler))
            {
                return handler;
            }
            return null;
        }

        /// <summary>
        /// 获取handler
        /// </summary>
        public static IBattleRecordHandler Get(this BattleRecordComponent self, BattleType type)
        {
            return self.Get((int)type);
        }

        /// <summary>
        /// 获取战报记录，若不存在返回null
        /// </summary>
        public static BattleRecords GetRecords(this BattleRecordComponent self, string type, bool addIfNotExist = false)
        {
            BattleRecords records;
            // Without addIfNotExist, a missing type returns null. With it, an empty BattleRecords
            // is created and stored under that type.
            if (self.Records.TryGetValue(type, out records) == false)
            {
                if (addIfNotExist)
                {
                    records = new BattleRecords();
                    self.Records.Add(type, records);
                }
            }
            return records;
        }

        /// <summary>
        /// 记录普通战斗
        /// </summary>
        public static void RecordNormal(this BattleRecordComponent self, Player player, int chapter, int level, DData data, long power)
        {
            // The group is derived from chapter and level by BattleRecordGroup.GetNormal;
            // RecordRaceTower does the same with race and level.
            self.Record(BattleType.Normal, player, BattleRecordGroup.GetNormal(chapter, level), data, power);
        }

        /// <summary>
        /// 记录爬塔战斗
        /// </summary>
        public static void RecordTower(this BattleRecordComponent self, Player player, int level, DData data, long power)
        {
            // Tower battles use the level itself as the group.
            self.Record(BattleType.Tower, player, level, data, power);
        }

        /// <summary>
        /// 记录超凡挑战战斗
        /// </summary>
        public static void RecordRaceTower(this BattleRecordComponent self, Player player, int race, int level, DData data, long power)
        {
            self.Record(BattleType.RaceTower, player, BattleRecordGroup.GetRaceTower(race, level), data, power);
        }

        /// <summary>
        /// 记录试炼之塔战斗
        /// </summary>
        public static void RecordTrialTower(this BattleRecordComponent self, Player player, int level, DData data, long power, BattleType type)
        {
            self.Record(type, player, level, data, power);
        }

        public static void Record(this BattleRecordComponent self, BattleType type, Player player, int group, DData data, long power)
        {
            // The player's Guid identifies whose record this is.
            self.Get(type).Insert(player.Guid, group, data, power);
        }

        /// <summary>
        /// 记录天梯竞技战斗
        /// </summary>
        public static string RecordLadder(this BattleRecordComponent self, string guid, DData data)
        {
            // These modes use group 0 and power 0, and return the string that the handler's Insert
            // produces.
            return self.Record(BattleType.Ladder, guid, 0, data, 0L);
        }

        /// <summary>
        /// 记录军团妖王战斗
        /// </summary>
        public static string RecordLegionBoss(this BattleRecordComponent self, string guid, DData data)
        {
            return self.Record(BattleType.LegionBoss, guid, 0, data, 0L);
        }

        /// <summary>
        /// 记录军团战战斗
        /// </summary>
        public static string RecordLegionWar(this BattleRecordComponent self, string guid, DData data)
        {
            return self.Record(BattleType.LegionWar, guid, 0, data, 0L);
        }

        /// <summary>
        /// 记录领地水晶战斗
        /// </summary>
        public static string RecordCastlePeak(this BattleRecordComponent self, string guid, DData data)
        {
            return self.Record(BattleType.CastlePeak, guid, 0, data, 0L);
        }

        /// <summary>
        /// 记录领地弹劾总统战斗
        /// </summary>
        public static string RecordZoneDan(this BattleRecordComponent self, string guid, DData data)
        {
            return self.Record(BattleType.ZoneDan, guid, 0, data, 0L);
        }

        /// <summary>
        /// 记录领地训练赛战斗
        /// </summary>
        public static string RecordCastleTrainCamp(this BattleRecordComponent self, string guid, DData data)
        {
            return self.Record(BattleType.CastleTrainCamp, guid, 0, data, 0L);
        }
        //记录神域战斗

        public static string RecordGodRegion(this BattleRecordComponent self, string guid, DData data)
        {
            return self.Record(BattleType.GodRegion, guid, 0, data, 0L);
        }

        public static string RecordRallyMatch(this BattleRecordComponent self, string guid, DData data)
        {
            return self.Record(BattleType.RallyMatch, guid, 0, data, 0L);
        }

        public static string RecordAreaGodFall(this BattleRecordComponent self, string guid, DData data)
        {
            return self.Record(BattleType.GodFall, guid, 0, data, 0L);//2.0新增
        }

        public static string RecordZoneCup(this BattleRecordComponent self, string guid, DData data)
        {
            return self.Record(BattleType.ZoneCup, guid, 0, data, 0L);
        }

        public static string Record(this BattleRecordComponent self, BattleType type, string guid, int group, DData data, long power = 0L)
        {
            IBattleRecordHandler handler = self.Get(type);
            return handler.Insert(guid, group, data, power);
        }

        /// <summary>
        /// 添加战报记录
        /// </summary>
        public static void Insert(this BattleRecords self, int group, string id, string guid, long power, long time, int capacity, bool byPower = false)
        {
            // When the list is full, one record is dropped before the new one is added. Without
            // byPower, the oldest is dropped: capacity 3 with [A,B,C] plus D gives [B,C,D]. With
            // byPower, the last element is dropped and the list is then re-sorted by Power.
            // CheckInsert tests against that last element.
            BattleRecord item = BattleRecord.Create(id, guid, time, power);
            List<BattleRecord> list;
            if (!self.Datas.TryGetValue(group, out list))
            {
                // A new group's list is created with the capacity as its initial size and
                // registered before use.
                list = new List<BattleRecord>(capacity);
                self.Datas.Add(group, list);
            }

            if (list.Count >= capacity)
            {
                //移除尾部
                if (byPower)
                {
                    list.RemoveAt(list.Count - 1);
                }
                //移除头部
                else
                {
                    list.RemoveAt(0);
                }
            }

            //加入
            list.Add(item);

            //按战力排序
            if (byPower)
            {
                list.SortQ<BattleRecord>(v => (ulong)v.Power, true);
            }
            // The group is marked dirty so that GetForSave includes it.
            self.Dirties.Add(group);
        }

        /// <summary>
        /// 判断是否可插入
        /// </summary>
        public static bool CheckInsert(this BattleRecords self, int group, long power, int capacity)
        {
            List<BattleRecord> list;
            // Returns true when the group is absent or below capacity. When it is full, it returns
            // true only if power is strictly below the last record's Power: with a last Power of
            // 500, 499 passes and 500 fails.
            if (!self.Datas.TryGetValue(group, out list) || list.Count < capacity) return true;
            return power < list[list.Count - 1].Power;
        }

        /// <summary>
        /// 回复战报数据
        /// </summary>
        public static void Restore(this BattleRecords self, DData data, int capacity)
        {
            // Each key is parsed as an int group and each list is cut to capacity. Restored groups
            // are not marked dirty, so they are not re-saved until changed. A bad key or a
            // duplicate group stops the loop; groups added before that point stay, and the raw
            // data is logged.
            if (data != null)
            {
                try
                {
                    foreach (KeyValuePair<string, object> value in data)
                    {
                        int group = int.Parse(value.Key);
                        List<DData> datas = data.QueryDataList(value.Key);
                        List<BattleRecord> list = new List<BattleRecord>(capacity);
                        foreach (DData item in datas)
                        {
                            list.Add(BattleRecord.Restore(item));
                            if (list.Count >= capacity)
                            {
                                break;
                            }
                        }
                        self.Datas.Add(group, list);
                    }
                }
                catch (Exception)
                {
                    Log.Error(data.ToString());
                }
            }
        }

        /// <summary>
        /// 清除
        /// </summary>
        public static void Clear(this BattleRecords self)
        {
            // Both are cleared, so no stale dirty group can point at a list that no longer exists.
            self.Datas.Clear();
            self.Dirties.Clear();
        }

        /// <summary>
        /// 移除战报
        /// </summary>
        public static void Remove(this BattleRecords self, string guid, Dictionary<int, string> removed)
        {
            foreach (KeyValuePair<int, List<BattleRecord>> item in self.Datas)
            {
                List<BattleRecord> list = item.Value;
                // The loop walks backwards so that RemoveAt does not shift records that have not
                // been checked yet. If several records match in one group, the one with the lowest
                // index is written to removed last.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (list[i].Guid == guid)
                    {
                        string removedId = list[i].ID;
                        list.RemoveAt(i);
                        self.Dirties.Add(item.Key);
                        removed[item.Key] = removedId; // 记录被移除的实际ID
                    }
                }
            }
        }

        public static DData GetForSave(this BattleRecords self)
        {
            // Only dirty groups are exported, and null means there is nothing to save. This method
            // does not clear Dirties.
            if (self.Dirties.Count > 0)
            {
                DData data = new DData();
                foreach (int group in self.Dirties)
                {
                    List<BattleRecord> list = self.Datas[group];
                    List<DData> temp = new List<DData>(list.Count);
                    foreach (BattleRecord item in list)
                    {
                        temp.Add(item.Export());
                    }
                    // Groups are stored under their string form, which Restore parses back with
                    // int.Parse.
                    data.Set(group.ToString(), temp);
                }
                return data;
            }
            return null;
        }

        public static List<DData> ExportToClient(this BattleRecords self, int group)
        {
            List<BattleRecord> list;
            // An unknown group returns null rather than an empty list.
            if (!self.Datas.TryGetValue(group, out list)) return null;

            List<DData> temp = new List<DData>(list.Count);
            foreach (BattleRecord item in list)
            {
                temp.Add(item.ExportToClient());
            }
            return temp;
        }

        public static DData ExportToClient(this BattleRecord self)
        {
            // After the first export, the cached Client object is returned. Its id, guid, time and
            // power stay as first exported, while icon, name and frame are refreshed from
            // FigureComponent on every call. Callers get the same instance each time.
            if (self.Client != null)
            {
                self.Client.Set("icon", SingleComponent<FigureComponent>.Instance.GetIcon(self.Guid));
                self.Client.Set("name", SingleComponent<FigureComponent>.Instance.GetName(self.Guid));
                self.Client.Set("frame", SingleComponent<FigureComponent>.Instance.GetFrame(self.Guid));
                return self.Client;
            }
            // Sized for the seven keys set below.
            DData data = new DData(7);
            data.Set("id", self.ID);
            data.Set("guid", self.Guid);
            data.Set("time", self.Time);
            data.Set("power", self.Power);
            data.Set("icon", SingleComponent<FigureComponent>.Instance.GetIcon(self.Guid));
            data.Set("name", SingleComponent<FigureComponent>.Instance.GetName(self.Guid));
            data.Set("frame", SingleComponent<FigureComponent>.Instance.GetFrame(self.Guid));
            self.Client = data;
            return data;
        }

        /// <summary>
        /// 查询战报 -> 所有模块的战报入口
        /// </summary>
        public static async ETTask<DData> CMD_LOAD_BATTLE_RECORD(this BattleRecordComponent self, DData args)
        {
            // The type and group both come from args; an unknown type returns CommonError.
            IBattleRecordHandler handler = self.Get(args.QueryInt("type"));
            if (handler == null) return ResponseUtil.CommonError();
            return handler.LoadRecords(args.QueryInt("group"));
        }

        /// <summary>
        /// 玩家查询战报数据
        /// </summary>
        public static async ETTask<DData> CMD_QUERY_BATTLE_RECORD(this BattleRecordComponent self, Player player, DData args)
        {
            IBattleRecordHandler handler = self.Get(args.QueryInt("type"));
            if (handler == null)
            {
                return ResponseUtil.CommonError();
            }
            long group=args.QueryLong("group");
            // A group of 0 defaults to the requesting player's ActorId, and the value is written
            // back into args so a forwarded request carries it.
            if (group == 0)
            {
                group = player.ActorId;//默认是玩家自己的，为其他人传Guid
                args.Set("group",group);
            }
            //解析区服信息
            string id = args.QueryString("id");
            // The app id taken from the record id decides where the record lives. A record from
            // another app is forwarded, and its reply is returned as is.
            if (App.AppId != RadixHelper.AppId(id))
            {
                return await Api.Zone.SendDist(id, BattleHelper.G2G_QUERY_BATTLE_LOG, args);
            }

            // The handler's raw bytes are returned to the client under key "b".
            byte[] data = await handler.QueryAsync(group, args.QueryString("id"), args.QueryBoolean("power"));
            return new DData("b",data);
        }

        /// <summary>
        /// 查询战报数据(跨服)
        /// </summary>
        public static async ETTask<DData> CMD_G2G_QUERY_BATTLE_LOG(this BattleRecordComponent self, DData args)
        {
            IBattleRecordHandler handler = self.Get(args.QueryInt("type"));
            if (handler == null) return ResponseUtil.CommonError();
            // Reads the same type, group, id and power keys as the player query, but makes no
            // AppId check, so it never forwards again.
            byte[] re = await handler.QueryAsync(args.QueryLong("group"), args.QueryString("id"), args.QueryBoolean("power"));
            return new DData("b", re);
        }
    }
}
