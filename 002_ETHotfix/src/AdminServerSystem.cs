/*
 * Sends admin operations (reload, set state, shut down) from this process to other servers and to
 * dist game servers, and returns the outcome as text. The public methods choose targets by app id,
 * app type, dist id or all. They route to the private Send and SendDists overloads, which wrap the
 * operation with BuildOperArgs and deliver it through InnerCommand. The fan-out overloads start
 * one SendOper coroutine per target, and all of them share one DData result and one ETTask. The
 * task completes when the result holds one entry per target. Reload, ReloadDist, SetDistState,
 * Shutdown and ShutdownDist treat an id of zero or less as all targets.
 */
using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
    public static class AdminServerSystem
    {
        /// <summary>
        /// Each call stores a new id from IdGenerater under "version". A fan-out builds the wrapper
        /// once and sends the same object to every target. A null args is stored as it is.
        /// </summary>
        static DData BuildOperArgs(AdminOper oper, DData args)
        {
            DData operArgs = new DData(3);
            operArgs.Set("version", IdGenerater.GenerateId());
            operArgs.Set("oper", (int)oper);
            operArgs.Set("args", args);
            return operArgs;
        }

        static async ETTask<string> Send(this AdminServerComponent self, int appId, AdminOper oper, DData args = null)
        {
            // An unknown app id sends nothing and returns text naming the invalid AppId, not null.
            AServerConfig serverConfig = App.Config.ManagerServer.Get(appId);
            if (serverConfig == null)
            {
                Log.Warning($"Can't find config of AppId({appId})");
                return $"无效的AppId({appId})";
            }
            return await self.Send(serverConfig, oper, args);
        }

        static async ETTask<string> Send(this AdminServerComponent self, AServerConfig config, AdminOper oper, DData args = null)
        {
            DData operArgs = BuildOperArgs(oper, args);
            // The result is null when the remote call succeeds, otherwise the error description
            // from SendOper.
            return await SendOper(config.InnerIPPort, operArgs);
        }

        static async ETTask<string> Send(this AdminServerComponent self, AppType appType, AdminOper oper, DData args = null)
        {
            List<AServerConfig> list = App.Config.ManagerServer.GetServers(appType);
            // A missing or empty list sends nothing and returns null.
            if (list == null || list.Count == 0)
            {
                Log.Warning($"Can't find config of AppType({appType})");
                return null;
            }
            return await self.Send(list, oper, args);
        }

        static async ETTask<string> Send(this AdminServerComponent self, IList<AServerConfig> list, AdminOper oper, DData args = null)
        {
            DData operArgs = BuildOperArgs(oper, args);
            // This one task is shared by every SendOper coroutine started below; whichever one
            // fills the last slot of result completes it.
            ETTask task = ETTask.Create(true);
            int count = list.Count;
            // The result maps each target's AppIdStr to null (success) or an error description.
            // For example, with three servers where one fails, it ends with three keys, one of
            // them holding text.
            DData result = new DData(count);
            foreach (var item in list)
            {
                SendOper(item, operArgs, task, result, count).Coroutine();
            }
            // The guard is needed because with zero targets no coroutine would ever complete the
            // task, and awaiting it would never return.
            if (count > 0)
                await task;
            return result.ToString();
        }

        static async ETTask<string> SendDist(this AdminServerComponent self, int distId, AdminOper oper, DData args = null)
        {
            // GameServerConfig is passed to the AServerConfig overload, so a dist is addressed
            // like any single server through its InnerIPPort.
            GameServerConfig config = App.Config.ManagerServer.GetDist(distId);
            if (config == null)
            {
                Log.Warning($"Can't find config of dist({distId})");
                return $"无效的区组({distId})";
            }
            return await self.Send(config, oper, args);
        }

        static ETTask<string> SendDists(this AdminServerComponent self, AdminOper oper, DData args = null)
        {
            List<GameServerConfig> list = App.Config.ManagerServer.GetAllDists();
            return self.SendDists(list, oper, args);
        }

        /// <summary>
        /// A caller may pass a pre-filled result. If it already has at least count entries, nothing
        /// is sent and its current text is returned. With an empty list, count is 0, the condition
        /// 0 &lt; 0 fails, and the task is never awaited.
        /// </summary>
        static async ETTask<string> SendDists(this AdminServerComponent self, IList<GameServerConfig> list, AdminOper oper, DData args = null, DData result = null)
        {
            int count = list.Count;
            if (result == null)
            {
                result = new DData(count);
            }
            if (result.Count < count)
            {
                DData operArgs = BuildOperArgs(oper, args);
                ETTask task = ETTask.Create(true);
                foreach (var item in list)
                {
                    // The dist overload of SendOper keys results by DistIdStr, so the ids must be
                    // distinct for Count to reach count and release the task.
                    SendOper(item, operArgs, task, result, count).Coroutine();
                }
                await task;
            }
            return result.ToString();
        }

        static async ETTask<string> SendOper(System.Net.IPEndPoint iPEndPoint, DData args)
        {
            // Failure is judged by ErrType on the reply DData, and only the error description
            // travels back to the caller.
            DData result = await InnerCommand.Send(iPEndPoint, AdminApiComponent.M2A_ADMIN_OPER, args);
            if (!ErrType.IsSuccess(result))
            {
                return ErrType.GetErrorDesc(result);
            }
            return null;
        }

        static async ETVoid SendOper(AServerConfig config, DData args, ETTask task, DData result, int count)
        {
            // The key is set after the remote reply arrives. The >= check then completes the
            // shared task once every target has reported. A repeated AppIdStr overwrites its key,
            // so Count would stay below count.
            result.Set(config.AppIdStr, await SendOper(config.InnerIPPort, args));
            if (result.Count >= count)
            {
                task.SetResult();
            }
        }

        static async ETVoid SendOper(GameServerConfig config, DData args, ETTask task, DData result, int count)
        {
            // The same completion rule applies as for the server overload, with DistIdStr as the
            // key.
            result.Set(config.DistIdStr, await SendOper(config.InnerIPPort, args));
            if (result.Count >= count)
            {
                task.SetResult();
            }
        }

        /// <summary>
        /// 重新加载服务器配置（appId 为 0 时重新加载所有服务器）
        /// </summary>
        public static ETTask<string> Reload(this AdminServerComponent self, int appId)
        {
            if (appId <= 0)
            {
                return self.Reload();
            }
            else
            {
                return self.Send(appId, AdminOper.Reload);
            }
        }

        /// <summary>
        /// 重新加载同类型服务器配置
        /// </summary>
        public static ETTask<string> Reload(this AdminServerComponent self, AppType appType)
        {
            return self.Send(appType, AdminOper.Reload);
        }

        /// <summary>
        /// 重新加载所有的服务器配置
        /// </summary>
        public static async ETTask<string> Reload(this AdminServerComponent self)
        {
            // GetAll(false) supplies the server list; its flag is passed through unchanged.
            List<AServerConfig> list = App.Config.ManagerServer.GetAll(false);
            string result = await self.Send(list, AdminOper.Reload);
            // The local ServerStateComponent reloads only after every remote server has replied,
            // and the remote result text is returned.
            await ServerStateComponentSystem.Reload(SingleComponent<ServerStateComponent>.Instance);
            return result;
        }

        /// <summary>
        /// 重新加载区组配置
        /// </summary>
        public static ETTask<string> ReloadDist(this AdminServerComponent self, int distId)
        {
            if (distId <= 0)
            {
                return self.ReloadDist();
            }
            else
            {
                return self.SendDist(distId, AdminOper.Reload);
            }
        }

        /// <summary>
        /// 重新加载所有的区组配置
        /// </summary>
        public static ETTask<string> ReloadDist(this AdminServerComponent self)
        {
            return self.SendDists(AdminOper.Reload);
        }

        /// <summary>
        /// 设置服务器状态
        /// </summary>
        public static ETTask<string> SetState(this AdminServerComponent self, int appId, int state)
        {
            // The state value is sent as-is under "state", with no range check here.
            DData args = new DData(1);
            args.Set("state", state);
            return self.Send(appId, AdminOper.SetState, args);
        }

        /// <summary>
        /// 设置同类型服务器状态
        /// </summary>
        public static ETTask<string> SetState(this AdminServerComponent self, AppType appType, int state)
        {
            DData args = new DData(1);
            args.Set("state", state);
            return self.Send(appType, AdminOper.SetState, args);
        }

        /// <summary>
        /// 设置区组状态
        /// </summary>
        public static ETTask<string> SetDistState(this AdminServerComponent self, int distId, int state)
        {
            DData args = new DData(1);
            args.Set("state", state);
            // The args built above are used only for a single dist; the all-dists overload builds
            // its own.
            if (distId <= 0)
            {
                return self.SetDistState(state);
            }
            else
            {
                return self.SendDist(distId, AdminOper.SetState, args);
            }
        }

        /// <summary>
        /// 设置所有区组状态
        /// </summary>
        public static ETTask<string> SetDistState(this AdminServerComponent self, int state)
        {
            DData args = new DData(1);
            args.Set("state", state);
            return self.SendDists(AdminOper.SetState, args);
        }

        /// <summary>
        /// 关闭服务器
        /// </summary>
        public static ETTask<string> Shutdown(this AdminServerComponent self, int appId)
        {
            if (appId <= 0)
            {
                return self.Shutdown();
            }
            else
            {
                return self.Send(appId, AdminOper.Shutdown);
            }
        }

        /// <summary>
        /// 关闭同类型的服务器
        /// </summary>
        public static ETTask<string> Shutdown(this AdminServerComponent self, AppType appType)
        {
            return self.Send(appType, AdminOper.Shutdown);
        }

        /// <summary>
        /// 关闭所有的服务器
        /// </summary>
        public static async ETTask<string> Shutdown(this AdminServerComponent self)
        {
            // When this process is ManagerAll, nothing is sent and null is returned.
            if (App.AppType == AppType.ManagerAll)
            {
                return null;
            }
            List<AServerConfig> list = App.Config.ManagerServer.GetAll(false);
            Log.Info("设置服务器状态。");
            // State 2 is pushed to every server before any shutdown begins, and this call's result
            // text is discarded.
            await self.Send(list, AdminOper.SetState, new DData("state", 2));
            Log.Info("开始关闭服务器。");
            // 2、关闭所有服务器
            await self.Shutdown(AppType.GameServer);
            Log.Info("GameServer全部关闭。");
            await self.Shutdown(AppType.Login);
            Log.Info("LoginServer全部关闭。");
            await self.Shutdown(AppType.Cross);
            Log.Info("CrossServer全部关闭");
            await self.Shutdown(AppType.Region);
            Log.Info("RegionServer全部关闭");
            await self.Shutdown(AppType.Battle);
            Log.Info("BattleServer全部关闭");
            await self.Shutdown(AppType.Charge);
            Log.Info("ChargeServer全部关闭。");
            await self.Shutdown(AppType.Proxy);
            Log.Info("ProxyServer全部关闭。");
            await self.Shutdown(AppType.Account);
            Log.Info("AccountServer全部关闭。");
            // 1、关闭区服列表服
            await self.Shutdown(AppType.DistServer);
            Log.Info("DistServer全部关闭。");
            // 3、关闭中心服
            await self.Shutdown(AppType.Center);
            Log.Info("CenterServer全部关闭。");
            // Mongo is the last type shut down, after every other type has replied.
            await self.Shutdown(AppType.Mongo);
            Log.Info("MongoServer全部关闭。");
            return null;
        }

        /// <summary>
        /// 关闭区组服务器
        /// </summary>
        public static ETTask<string> ShutdownDist(this AdminServerComponent self, int distId)
        {
            if (distId <= 0)
            {
                return self.ShutdownDist();
            }
            else
            {
                // An unknown dist id returns the invalid-dist text from SendDist instead of
                // sending.
                return self.SendDist(distId, AdminOper.Shutdown);
            }
        }

        /// <summary>
        /// 关闭所有区组服务器
        /// </summary>
        public static ETTask<string> ShutdownDist(this AdminServerComponent self)
        {
            return self.SendDists(AdminOper.Shutdown);
        }
    }
}
