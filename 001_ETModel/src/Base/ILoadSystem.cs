/*
 * LoadSystem<T> implements it, casting Run's object to T and calling Load.
 */
using System;

namespace ETModel
{
	public interface ILoadSystem : IObjectSystem
	{
		void Run(object self);
	}
}
