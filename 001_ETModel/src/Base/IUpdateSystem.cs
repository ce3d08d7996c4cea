/*
 * UpdateSystem<T> implements it, casting Run's object to T and calling Update.
 */
using System;

namespace ETModel
{
	public interface IUpdateSystem : IObjectSystem
	{
		void Run(object self);
	}
}
