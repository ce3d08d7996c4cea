using System.Runtime.CompilerServices;

namespace ETModel
{
	/// <summary>
	/// The return type of fire-and-forget async methods; their exceptions are logged.
	/// </summary>
	[AsyncMethodBuilder(typeof(ETAsyncVoidMethodBuilder))]
	public struct ETVoid
	{
		public void Coroutine()
		{
		}
	}
}
