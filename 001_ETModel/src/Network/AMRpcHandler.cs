using System;

namespace ETModel
{
	/// <summary>
	/// Handles a request: Run fills the response and calls reply, which sends it back with the
	/// request's rpc id. An exception answers error 1 with its message.
	/// </summary>
	public abstract class AMRpcHandler<TRequest, TResponse> : IMHandler where TResponse : IResponse, new()
	{
		public Type GetMessageType() => typeof(TRequest);

		public void Handle(Session session, int rpcId, object message)
		{
			HandleAsync(session, rpcId, (TRequest)message).Coroutine();
		}

		private async ETVoid HandleAsync(Session session, int rpcId, TRequest request)
		{
			TResponse response = new TResponse();
			bool replied = false;
			void Reply()
			{
				if (replied || session.IsDisposed)
				{
					return;
				}
				replied = true;
				session.Reply(rpcId, response);
			}
			try
			{
				await Run(session, request, response, Reply);
			}
			catch (Exception e)
			{
				Log.Error(e);
				response.Error = 1;
				response.Message = e.Message;
				Reply();
			}
		}

		protected abstract ETTask Run(Session session, TRequest request, TResponse response, Action reply);
	}
}
