/*
 * Lets methods that return ETTask<T> be written with async: Create makes the pending task the
 * caller receives, Start runs the body at once on the calling thread, each await hands MoveNext to
 * the awaited object as its continuation, and the body's return value or exception completes that
 * task.
 */
using System;
using System.Runtime.CompilerServices;

namespace ETModel
{
	public struct ETAsyncTaskMethodBuilder<T>
	{
		private ETTask<T> m_Task;

		public static ETAsyncTaskMethodBuilder<T> Create() => new ETAsyncTaskMethodBuilder<T> { m_Task = new ETTask<T>() };

		public ETTask<T> Task => m_Task;

		/// <summary>
		/// The value is stored in the task before its continuations run, so an awaiter calling
		/// GetResult sees it.
		/// </summary>
		public void SetResult(T result) => m_Task.SetResult(result);

		public void SetException(Exception e) => m_Task.SetException(e);

		public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();

		public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
				where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
		{
			awaiter.OnCompleted(stateMachine.MoveNext);
		}

		public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
				where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
		{
			awaiter.UnsafeOnCompleted(stateMachine.MoveNext);
		}

		public void SetStateMachine(IAsyncStateMachine stateMachine)
		{
		}
	}
}
