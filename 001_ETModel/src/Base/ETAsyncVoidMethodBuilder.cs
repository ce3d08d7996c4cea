/*
 * Backs async methods that return ETVoid: nothing is tracked, the returned ETVoid is a default
 * value with nothing to await, and the body runs at once, resuming after each await through
 * MoveNext.
 */
using System;
using System.Runtime.CompilerServices;

namespace ETModel
{
	public struct ETAsyncVoidMethodBuilder
	{
		public static ETAsyncVoidMethodBuilder Create() => new ETAsyncVoidMethodBuilder();

		public ETVoid Task => default;

		public void SetResult()
		{
		}

		/// <summary>
		/// An exception that escapes the body is logged instead of being rethrown, so the caller
		/// never sees it.
		/// </summary>
		public void SetException(Exception e) => Log.Error(e);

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
