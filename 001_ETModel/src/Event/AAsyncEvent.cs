using System;

namespace ETModel
{
	/// <summary>
	/// A handler of the async event T; EventSystem.PublishAsync runs it.
	/// </summary>
	public abstract class AAsyncEvent<T> : IAsyncEvent
	{
		public Type GetEventType() => typeof(T);

		public ETTask Handle(object arg) => Run((T)arg);

		protected abstract ETTask Run(T arg);
	}
}
