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

		/// <summary>
		/// Makes the cell element the sheet's active cell.
		/// </summary>
		public static readonly ICommand FocusCellElement = new FocusCellElementCommand();

		/// <summary>
		/// Commits the edit of the sheet's active cell.
		/// </summary>
		public static readonly ICommand CommitEditCellElement = new CommitEditCellElementCommand();

		/// <summary>
		/// Moves the active cell to the next cell in tab order.
		/// </summary>
		public static readonly ICommand NextCellInTabOrder = new TabNavigationCommand(FocusNavigationDirection.Next);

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
