using System;

namespace Sollavo.Runtime.UI.ViewModel
{
	/// <summary>
	/// A disposable that can tell whether it has already been disposed.
	/// </summary>
	public interface IAwareDisposable : IDisposable
	{
		bool IsDisposed { get; }
	}
}
