using System;

namespace Sollavo.Core
{
	/// <summary>
	/// Raises each reported value as ProgressChanged on the reporting thread.
	/// </summary>
	public class EventProgress<T> : IProgressWithEvent<T>
	{
		public event EventHandler<EventArgs<T>> ProgressChanged;

		public void Report(T value)
		{
			ProgressChanged.RaiseEvent(this, new EventArgs<T>(value));
		}

		public void Dispose()
		{
			ProgressChanged = null;
		}
	}
}
