/*
 * Runs actions one at a time across threads by gating each on an auto-reset event that starts
 * signalled; StartTask does the same on a task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Sollavo.Core
{
	public class SynchronizedActionExecutor : IDisposable
	{
		private readonly AutoResetEvent _taskDoneEvent = new AutoResetEvent(true);

		public void ExecuteSynchronizedAction(Action action)
		{
			try
			{
				// Once disposed, the handle is closed and the action is silently skipped.
				if (!_taskDoneEvent.SafeWaitHandle.IsClosed)
				{
					// Serialize the task to complete the given action.
					_taskDoneEvent.WaitOne();
					action();
				}
			}
			finally
			{
				// Runs even if the action throws, releasing the next waiting caller.
				if (!_taskDoneEvent.SafeWaitHandle.IsClosed)
					_taskDoneEvent.Set();
			}
		}

		public Task StartTask(Action action, CancellationToken token, Action<Exception> exceptionHandler = null, TaskScheduler taskScheduler = null)
		{
			return Task.Factory.StartNew(() => {
				try
				{
					ExecuteSynchronizedAction(action);
				}
				catch (Exception ex)
				{
					// Without a handler the exception is rethrown, faulting the returned task.
					if (exceptionHandler != null)
						exceptionHandler(ex);
					else
						throw;
				}
			}, token, TaskCreationOptions.None, taskScheduler ?? TaskScheduler.Default);
		}

		public void Dispose()
		{
			if (_taskDoneEvent != null)
				_taskDoneEvent.Dispose();
		}
	}
}
