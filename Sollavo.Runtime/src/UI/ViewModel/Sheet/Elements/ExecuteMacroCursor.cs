using System;
using System.Windows.Input;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
	/// <summary>
	/// Shows the given mouse cursor over the whole application while a macro runs; disposing puts
	/// back the cursor that was overriding before.
	/// </summary>
	public sealed class ExecuteMacroCursor : IDisposable
	{
		private readonly Cursor _previous;
		private bool _disposed;

		public ExecuteMacroCursor(Cursor cursor)
		{
			_previous = Mouse.OverrideCursor;
			Mouse.OverrideCursor = cursor;
		}

		public void Dispose()
		{
			if (_disposed)
				return;
			_disposed = true;
			Mouse.OverrideCursor = _previous;
		}
	}
}
