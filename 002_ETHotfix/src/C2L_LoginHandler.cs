/*
 * Handles client login requests on Login servers. It runs a fixed chain of checks, and the first
 * failure writes a message key, replies and stops. The checks run in this order: empty account,
 * blacklisted account, server not in normal state, client version, blacklisted IP, then a
 * CheckState(1) failure that only whitelisted IPs or accounts may pass. Requests that pass are
 * handed to LoginServerComponent's Login or Reconnect together with response and reply; this
 * method itself does not call reply on that path.
 */
using System;
using System.Net;
using ETModel;

namespace ETHotfix
{
    [MessageHandler(AppType.Login)]
    public class C2L_LoginHandler : AMRpcHandler<C2L_Login, L2C_Login>
    {
        protected override async ETTask Run(Session session, C2L_Login request, L2C_Login response, Action reply)
        {
            if (string.IsNullOrEmpty(request.Account))
            {
                response.Message = "Data_Error";
                reply();
                return;
            }
            // 检查账号是否允许登陆
            if (WhiteListSystem.IsBlackUser(SingleComponent<WhiteListComponent>.Instance, request.Account))
            {
                // Blocked accounts are the only rejection here that also sets a numeric Error; the
                // others set only Message.
                response.Error = 210003;
                response.Message = "User_Login_Blocked";
                reply();
                return;
            }
            // 检查服务器是否可以登陆
            if (!SingleComponent<ServerStateComponent>.Instance.IsNormal)
            {
                response.Message = "Server_Maintain";
                reply();
                return;
            }
            // 检查客户端版本是否可以登陆
            if (!VersionComponentSystem.CheckLogin(SingleComponent<VersionComponent>.Instance, request.Version, request.Client))
            {
                response.Message = "Server_Version_Update";
                reply();
                return;
            }
            // 检查IP 是否允许登陆
            IPAddress address = session.RemoteAddress.Address;
            // The IP check uses the address from the session's remote endpoint, not anything in
            // the request.
            if (WhiteListSystem.IsBlackIP(SingleComponent<WhiteListComponent>.Instance, address))
            {
                response.Message = "User_Ip_Blocked";
                reply();
                return;
            }
            // 检查服务器状态是否是维护
            if (!SingleComponent<ServerStateComponent>.Instance.CheckState(1))
            {
                // 移除白名单IP & 白名单账号
                if (!WhiteListSystem.IsWhiteIP(SingleComponent<WhiteListComponent>.Instance, address) &&
                    !WhiteListSystem.IsWhiteUser(SingleComponent<WhiteListComponent>.Instance, request.Account))
                {
                    // The reply text comes from ServerStateComponent's maintenance tips rather
                    // than a fixed key.
                    response.Message = ServerStateComponentSystem.GetMaintainTips(SingleComponent<ServerStateComponent>.Instance);
                    reply();
                    return;
                }
            }

            Tracer.Login.Trace(request.Account, "Start login({0}) from {1} to {2}", request.Reconnect, session.RemoteAddress, request.DistId);
            // The id is captured now so the lambdas below can later compare it with the session's
            // current InstanceId after awaits. The login code can then tell whether this session
            // still has the id it had when the request arrived.
            long sessionInstanceId = session.InstanceId;
            // The client's extra data arrives as protobuf bytes and is turned into DData for both
            // the reconnect and the fresh-login path.
            DData data = DData.FromProtoBytes(request.Data);
            if (request.Reconnect)
            {
                Tracer.Login.BeginSample(request.Account);
                // Reconnect and Login receive the same arguments, and each is bracketed by Begin
                // and EndSample for this account.
                await SingleComponent<LoginServerComponent>.Instance.Reconnect(request.Account, request.DistId, data, response, reply, () => { return session.InstanceId == sessionInstanceId; });
                Tracer.Login.EndSample(request.Account);
            }
            else
            {
                Tracer.Login.BeginSample(request.Account);
                await SingleComponent<LoginServerComponent>.Instance.Login(request.Account, request.DistId, data, response, reply, () => { return session.InstanceId == sessionInstanceId; });
                Tracer.Login.EndSample(request.Account);
            }
            // Message and Error are read after the login call returns, so this traces whatever the
            // login code wrote into the response.
            Tracer.Login.Trace(request.Account, "Login({0}) to {1} with result {2}({3})", request.Reconnect, request.DistId, response.Message, response.Error);
        }
    }
}
