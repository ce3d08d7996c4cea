using System.Collections.Generic;
using ETModel;

namespace ETHotfix
{
	public static class WebAdminApi
	{
		/// <summary>
		/// Sends an operation (inner command 1005) to each server in turn; a failure is logged.
		/// </summary>
		public static async ETTask Post(List<AServerConfig> servers, AdminOper oper, DData args)
		{
			DData operArgs = new DData("version", IdGenerater.GenerateId(), "oper", (int)oper, "args", args);
			foreach (AServerConfig server in servers)
			{
				DData result = await InnerCommand.Send(server.InnerIPPort, AdminApiComponent.M2A_ADMIN_OPER, operArgs);
				if (!ErrType.IsSuccess(result))
				{
					Log.Warning($"{oper} to server {server.AppIdStr}: {ErrType.GetErrorDesc(result)}");
				}
			}
		}
	}
}
