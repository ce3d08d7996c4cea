/*
 * Lets the event system find async handlers by event type and run them untyped.
 */
using System;

namespace ETModel
{
	public interface IAsyncEvent
	{
		Type GetEventType();

		ETTask Handle(object arg);
	}
}
