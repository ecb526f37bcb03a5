using System;
using System.Threading;

namespace Sollavo.Core
{
	/// <summary>
	/// Raises each reported value as ProgressChanged on the synchronization context it was made on
	/// (posted, as System.Progress&lt;T&gt; does), or on the reporting thread when there was none.
	/// </summary>
	public class EventProgress<T> : IProgressWithEvent<T>
	{
		private readonly SynchronizationContext _context = SynchronizationContext.Current;

		public event EventHandler<EventArgs<T>> ProgressChanged;

		public void Report(T value)
		{
			if (_context != null)
				_context.Post(_ => ProgressChanged.RaiseEvent(this, new EventArgs<T>(value)), null);
			else
				ProgressChanged.RaiseEvent(this, new EventArgs<T>(value));
		}

		public void Dispose()
		{
			ProgressChanged = null;
		}
	}
}
