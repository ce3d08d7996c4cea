/*
 * A system contract whose Run is handed an object of its Type.
 */
using System;

namespace ETModel
{
	public interface IAwakeSystem : IObjectSystem
	{
		void Run(object self);
	}
}
