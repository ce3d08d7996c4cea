/*
 * Adapts a typed Awake to IAwakeSystem; Type() picks the components it runs on.
 */
using System;

namespace ETModel
{
	public abstract class AwakeSystem<T> : IAwakeSystem
	{
		public Type Type() => typeof(T);

		public void Run(object self) => Awake((T)self);

		public abstract void Awake(T self);
	}
}
