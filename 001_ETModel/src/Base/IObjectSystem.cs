/*
 * Type names the object type a system's Run is handed.
 */
using System;

namespace ETModel
{
	public interface IObjectSystem
	{
		Type Type();
	}
}
