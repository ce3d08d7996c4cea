/*
 * Keeps the map of dist id to DistAlias in DistAliasComponent. Init loads it from Mongo, and
 * SyncRemote pulls it from the Monitor, merging into existing entries. The Async methods write
 * Mongo first, then change the local map, then post the change to all DistServer and GameServer
 * processes in turn. AddDistAlias, DelDistAlias and ClearDistAlias change only the local map and,
 * when running as a GameServer, broadcast the change to connected players.
 */
using System;
using System.Collections.Generic;
using ETModel;
using MongoDB.Driver;

namespace ETHotfix
{
    public static class DistAliasSystem
    {
        /// <summary>
        /// 加载别名
        /// </summary>
        public static async ETTask Init(this DistAliasComponent self)
        {
            // An empty filter matches every stored alias. Loaded entries overwrite same-id keys,
            // and entries already in the map are kept.
            List<DistAlias> aliasList = await Mongo.Admin.FindManyAsync<DistAlias>(Mongo.Filter<DistAlias>().Empty);
            if (aliasList != null && aliasList.Count > 0)
            {
                foreach (var item in aliasList)
                {
                    self.DistAlias[item.Id] = item;
                }
            }
        }

        /// <summary>
        /// 添加区组别名
        /// </summary>
        public static async ETTask<DData> AddDistAliasAsync(this DistAliasComponent self, int distId, string alias)
        {
            if (string.IsNullOrEmpty(alias))
            {
                return AdminResult.Error(4010);
            }
            // Names must be unique across all dists, including the one being set. Setting dist 5
            // to the name it already has returns error 4011.
            var iterator = self.DistAlias.Values.GetEnumerator();
            while (iterator.MoveNext())
            {
                if(alias == iterator.Current.Name)
                {
                    return AdminResult.Error(4011);
                }
            }
            DistAlias item = new DistAlias { Id = distId, Name = alias };
            try
            {
                // Mongo is written before the map, so a failed write returns 1007 with the
                // exception message and leaves memory and other servers unchanged.
                await Mongo.Admin.ReplaceAsync((DistAlias v) => v.Id == distId, item, true);
            }
            catch (Exception e)
            {
                return AdminResult.Error(1007, e.Message);
            }
            self.DistAlias[distId] = item;
            ManagerServerConfig managerServerConfig = App.Config.ManagerServer;
            DData data = new DData("value", item);
            // DistServer processes are posted and awaited before GameServer processes. The post
            // results are not checked, and success is returned either way.
            await WebAdminApi.Post(managerServerConfig.GetServers(AppType.DistServer), AdminOper.AddDistAlias, data);
            await WebAdminApi.Post(managerServerConfig.GetServers(AppType.GameServer), AdminOper.AddDistAlias, data);
            return AdminResult.Success();
        }

        /// <summary>
        /// 删除区组别名
        /// </summary>
        public static async ETTask<DData> DelDistAliasAsync(this DistAliasComponent self, int distId)
        {
            DData result = null;
            try
            {
                await Mongo.Admin.DeleteAsync((DistAlias v) => v.Id == distId);
            }
            catch (Exception e)
            {
                result = AdminResult.Error(1007, e.Message);
            }
            // Peers are notified only when the delete succeeded and the id was present locally. An
            // unknown id still returns success without posting.
            if (result == null && self.DistAlias.Remove(distId))
            {
                ManagerServerConfig managerServerConfig = App.Config.ManagerServer;
                DData data = new DData("value", distId);
                await WebAdminApi.Post(managerServerConfig.GetServers(AppType.DistServer), AdminOper.DelDistAlias, data);
                await WebAdminApi.Post(managerServerConfig.GetServers(AppType.GameServer), AdminOper.DelDistAlias, data);
            }
            return result ?? AdminResult.Success();
        }

        /// <summary>
        /// 清空区组别名
        /// </summary>
        public static async ETTask<DData> ClearDistAliasAsync(this DistAliasComponent self)
        {
            try
            {
                await Mongo.Admin.DeleteManyAsync(Mongo.Filter<DistAlias>().Empty);
            }
            catch (Exception e)
            {
                return AdminResult.Error(1007, e.Message);
            }
            // Memory is cleared only after the Mongo delete succeeds; on failure the method
            // returns 1007 first.
            self.DistAlias.Clear();
            ManagerServerConfig managerServerConfig = App.Config.ManagerServer;
            await WebAdminApi.Post(managerServerConfig.GetServers(AppType.DistServer), AdminOper.ClearDistAlias, new DData());
            await WebAdminApi.Post(managerServerConfig.GetServers(AppType.GameServer), AdminOper.ClearDistAlias, new DData());
            return AdminResult.Success();
        }

        /// <summary>
        /// 收到此命令后，返回所有的别名
        /// </summary>
        public static async ETTask<DData> CMD_A2M_LOAD_DIST_ALIAS(this DistAliasComponent self, DData args)
        {
            DData dataBack = new DData();
            // All aliases are returned under "p1", the key SyncRemote reads.
            dataBack.Set("p1", self.DistAlias.Values);
            return dataBack;
        }

        /// <summary>
        /// 添加别名
        /// </summary>
        public static void AddDistAlias(this DistAliasComponent self, DistAlias alias)
        {
            // The alias is keyed by its own Id, so an existing entry for that dist is replaced.
            self.DistAlias[alias.Id] = alias;
            // 广播给连接游戏服的玩家
            if (AppTypeHelper.Is(App.AppType, AppType.GameServer))
            {
                SingleComponent<PlayerComponent>.Instance.Broadcast(519, new DData{
                    { "id", alias.Id },
                    { "name", alias.Name }
                });
            }
        }

        /// <summary>
        /// 删除别名
        /// </summary>
        public static void DelDistAlias(this DistAliasComponent self, int distId)
        {
            self.DistAlias.Remove(distId);
            // 广播给连接游戏服的玩家
            if (AppTypeHelper.Is(App.AppType, AppType.GameServer))
            {
                SingleComponent<PlayerComponent>.Instance.Broadcast(520, new DData{
                    { "id", distId }
                });
            }
        }

        /// <summary>
        /// 清空别名
        /// </summary>
        public static void ClearDistAlias(this DistAliasComponent self)
        {
            self.DistAlias.Clear();
            // 广播给连接游戏服的玩家
            if (AppTypeHelper.Is(App.AppType, AppType.GameServer))
            {
                SingleComponent<PlayerComponent>.Instance.Broadcast(521, new DData());
            }
        }

        public static List<DData> GetDistAliasList(this DistAliasComponent self)
        {
            // Each alias is copied into a small DData with only id and name.
            List<DData> result = new List<DData>(self.DistAlias.Count);
            foreach (var item in self.DistAlias.Values)
            {
                result.Add(new DData { 
                    {"id", item.Id},
                    {"name", item.Name}
                });
            }
            return result;
        }

        public static void LoadDistAlias(this DistAliasComponent self, Role role)
        {
            // The whole map is sent to one role as id to name, so a role can load every alias at
            // once.
            Dictionary<int, string> alias = new Dictionary<int, string>();
            foreach (var item in self.DistAlias.Values)
            {
                alias[item.Id] = item.Name;
            }
            role.SendMessage(522, new DData{
                {"alias", alias }
            });
        }

        /// <summary>
        /// 从Monitor服务器同步区别名
        /// </summary>
        public static async ETTask SyncRemote(this DistAliasComponent self)
        {
            Log.Event("开始同步CMD_A2M_LOAD_DIST_ALIAS指令");
            DData back;
            // The loop retries every 1000 ms with no limit, so this method completes only once the
            // Monitor returns a successful reply.
            while (true)
            {
                back = await InnerCommand.Send(AppType.Monitor, DistAliasComponentAwakeSystem.A2M_LOAD_DIST_ALIAS, DData.Empty);
                if (!ErrType.IsSuccess(back))
                {
                    Log.EventRed("同步CMD_A2M_LOAD_DIST_ALIAS指令失败，重试中。。。");
                    await TimerComponent.Instance.WaitAsync(1000);
                    continue;
                }
                break;
            }
            // Returned aliases are merged into the map, so existing entries with other ids remain.
            List<DistAlias> aliasList = back.QueryList<DistAlias>("p1");
            if (aliasList != null)
            {
                foreach (var item in aliasList)
                {
                    self.DistAlias[item.Id] = item;
                }
            }
            Log.Event("完成同步CMD_A2M_LOAD_DIST_ALIAS指令");
        }
    }
}
