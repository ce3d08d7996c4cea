/*
 * Handlers name their message type and handle one received message.
 */
using System;

namespace ETModel
{
	public interface IMHandler
	{
		Type GetMessageType();

		void Handle(Session session, int rpcId, object message);
	}
}
