using System;
using System.Windows.Input;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
	/// <summary>
	/// Shared commands for sheet elements.
	/// </summary>
	public static class SheetViewModelCommands
	{
		/// <summary>
		/// A command that can never run, for widgets that have nothing to do.
		/// </summary>
		public static readonly ICommand Null = new NullCommand();

		private sealed class NullCommand : ICommand
		{
			public event EventHandler CanExecuteChanged { add { } remove { } }

			public bool CanExecute(object parameter)
			{
				return false;
			}

			public void Execute(object parameter)
			{
			}
		}
	}
}
