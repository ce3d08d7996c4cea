/*
 * An awaitable task that carries a result: SetResult stores the value and then completes, and
 * GetResult rethrows a captured exception before returning the value.
 */
using System.Runtime.CompilerServices;

namespace ETModel
{
	[AsyncMethodBuilder(typeof(ETAsyncTaskMethodBuilder<>))]
	public class ETTask<T> : ETTaskCompletion
	{
		private T m_Result;

		public static ETTask<T> Create(bool fromPool = false)
		{
			return new ETTask<T>();
		}

		public ETTask<T> GetAwaiter() => this;

		public T GetResult()
		{
			ThrowIfFailed();
			return m_Result;
		}

		public void SetResult(T result)
		{
			m_Result = result;
			Complete(null);
		}
	}
}
