/*
 * Load builds a table from message type to one handler instance, taken from every concrete
 * [MessageHandler] type whose roles include this process's App.AppType. Handle looks up the
 * received message's runtime type and passes it on with the session and rpc id, or logs a warning
 * and drops it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ETModel
{
	/// <summary>
	/// Hands each received message to the [MessageHandler] of its type that this process's roles
	/// register.
	/// </summary>
	public class MessageDispatcherComponent : SingleComponent<MessageDispatcherComponent>
	{
		private readonly Dictionary<Type, IMHandler> m_Handlers = new Dictionary<Type, IMHandler>();

		public void Load()
		{
			// Clearing first lets Load run again and rebuild the table.
			m_Handlers.Clear();
			foreach (Type type in Game.EventSystem.Types)
			{
				MessageHandlerAttribute attribute = type.GetCustomAttribute<MessageHandlerAttribute>(false);
				if (attribute == null || type.IsAbstract || !AppTypeHelper.Is(App.AppType, attribute.AppType))
				{
					continue;
				}
				IMHandler handler = (IMHandler)Activator.CreateInstance(type);
				// Add throws on a second handler for the same message type, which stops the load.
				m_Handlers.Add(handler.GetMessageType(), handler);
			}
		}

		public void Handle(Session session, int rpcId, object message)
		{
			if (!m_Handlers.TryGetValue(message.GetType(), out IMHandler handler))
			{
				Log.Warning($"no handler for {message.GetType().Name} from {session.RemoteAddress}");
				return;
			}
			handler.Handle(session, rpcId, message);
		}
	}
}
