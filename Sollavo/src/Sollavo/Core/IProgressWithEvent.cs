using System;

namespace Sollavo.Core
{
	/// <summary>
	/// A progress sink whose reports are also raised as ProgressChanged, so a view can hear what
	/// the operation reports.
	/// </summary>
	public interface IProgressWithEvent<T> : IProgress<T>, IDisposable
	{
		event EventHandler<EventArgs<T>> ProgressChanged;
	}
}
