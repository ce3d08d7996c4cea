/*
 * HTTP endpoints under /admin/ on the Monitor that forward to WebAdminComponent. Login passes
 * account, password and the caller's IP. Logout finds the user by Authorization token. api/ runs a
 * named API with the request data.
 */
using System;
using System.Net;
using ETModel;

namespace ETHotfix
{
    [HttpHandler(AppType.Monitor, "/admin/")]
    public class HttpAdminServer : AHttpHandler
    {
        [Get("login")]
        [Post("login")]
        public async ETTask<DData> Login(HttpListenerRequest request, CpuProfiler profiler)
        {
            DData data = GetRequestData(request);
            if(data == null)
            {
                // Missing request data returns AdminResult.Argument without calling Login.
                return AdminResult.Argument;
            }
            return await SingleComponent<WebAdminComponent>.Instance.Login(
                data.QueryString("account"), data.QueryString("password"), request.RemoteEndPoint.Address.ToString());
        }

        [Get("logout")]
        [Post("logout")]
        public DData Logout(HttpListenerRequest request, CpuProfiler profiler)
        {
            // Logout returns success whether or not a token or matching user exists.
            string token = GetToken(request);
            if (!string.IsNullOrEmpty(token))
            {
                AdminUser user = SingleComponent<WebAdminComponent>.Instance.GetUserByToken(token);
                if (user != null)
                {
                    SingleComponent<WebAdminComponent>.Instance.Logout(user);
                }
            }
            return AdminResult.Success();
        }

        [Get("api/")]
        [Post("api/")]
        public async ETTask<DData> Dispatch(string api, HttpListenerRequest request, HttpListenerResponse response, CpuProfiler profiler)
        {
            // Execute receives the component's Agent user, not a user looked up from the request
            // token.
            AdminUser user = SingleComponent<WebAdminComponent>.Instance.Agent;
            return await SingleComponent<WebAdminComponent>.Instance.Execute(user, api, GetRequestData(request));
        }

        protected string GetToken(HttpListenerRequest request)
        {
            string token = request.Headers[HttpRequestHeader.Authorization.ToString()];
            if (string.IsNullOrEmpty(token))
            {
                return null;
            }
            // The prefix match is case-sensitive. "Bearer abc" yields "abc", and any other
            // non-empty value is returned whole.
            if (token.StartsWith("Bearer "))
            {
                return token.Substring("Bearer ".Length);
            }
            return token;
        }
    }
}
