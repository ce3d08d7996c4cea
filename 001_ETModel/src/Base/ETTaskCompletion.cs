/*
 * Holds the completion state shared by ETTask and ETTask<T>: a task completes once, with or
 * without a captured exception, and then runs every continuation registered before that, inline on
 * the completing thread. A continuation registered after completion runs at once. Coroutine awaits
 * the task inside an ETVoid method, so a failure ends up in the log.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace ETModel
{
	/// <summary>
	/// The completion of ETTask and ETTask&lt;T&gt;: the continuation runs on the thread that
	/// completes the task (the main loop).
	/// </summary>
	public abstract class ETTaskCompletion : ICriticalNotifyCompletion
	{
		private Action m_Continuation;
		private ExceptionDispatchInfo m_Exception;

		public bool IsCompleted { get; private set; }

		public void OnCompleted(Action continuation)
		{
			if (IsCompleted)
			{
				continuation();
				return;
			}
			// Several awaiters combine into one multicast delegate and run in the order they
			// registered.
			m_Continuation += continuation;
		}

		public void UnsafeOnCompleted(Action continuation) => OnCompleted(continuation);

		public void SetException(Exception e)
		{
			Complete(ExceptionDispatchInfo.Capture(e));
		}

		protected void Complete(ExceptionDispatchInfo exception)
		{
			// Completing twice throws, so SetResult or SetException may be called only once per
			// task.
			if (IsCompleted)
			{
				throw new InvalidOperationException("ETTask is already completed");
			}
			m_Exception = exception;
			IsCompleted = true;
			Action continuation = m_Continuation;
			// The field is cleared before invoking, so the task no longer holds the delegates once
			// they have run.
			m_Continuation = null;
			continuation?.Invoke();
		}

		protected void ThrowIfFailed()
		{
			// Rethrows with the original stack trace kept by ExceptionDispatchInfo; does nothing
			// when the task succeeded.
			m_Exception?.Throw();
		}

		/// <summary>
		/// Runs the task without awaiting it; an exception is logged.
		/// </summary>
		public void Coroutine()
		{
			InnerCoroutine().Coroutine();
		}

		private async ETVoid InnerCoroutine()
		{
			await new Awaiter(this);
		}

		private readonly struct Awaiter : ICriticalNotifyCompletion
		{
			private readonly ETTaskCompletion m_Task;

			public Awaiter(ETTaskCompletion task) => m_Task = task;

			public Awaiter GetAwaiter() => this;

			public bool IsCompleted => m_Task.IsCompleted;

			public void GetResult() => m_Task.ThrowIfFailed();

			public void OnCompleted(Action continuation) => m_Task.OnCompleted(continuation);

			public void UnsafeOnCompleted(Action continuation) => m_Task.OnCompleted(continuation);
		}
	}
}
