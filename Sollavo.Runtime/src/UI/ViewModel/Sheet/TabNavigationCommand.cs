using System.Windows.Input;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	/// <summary>
	/// Moves the active cell along the sheet's tab order: the pending edit is committed, then the
	/// tab navigator's element in the given direction is focused. An in-place editor's element
	/// moves from the cell it edits.
	/// </summary>
	public class TabNavigationCommand : SheetViewModelCommand<SheetViewModelElement>
	{
		private readonly FocusNavigationDirection _direction;

		public TabNavigationCommand(FocusNavigationDirection direction)
		{
			_direction = direction;
		}

		protected override void Execute(SheetViewModel viewModel, SheetViewModelElement element)
		{
			var navigator = viewModel.NavigationServices.GetNavigator(NavigatorType.Tab);
			if (navigator == null)
				return;

			var editable = element as EditableCellElement;
			var current = editable != null && editable.CellElement != null ? editable.CellElement : element;

			viewModel.ExecuteCommand(SheetViewModelCommands.CommitEditCellElement, current);

			var next = navigator.NavigateToElement(current, _direction);
			if (next == null)
				return;

			viewModel.NavigationInProgress = true;
			SheetViewModelCommands.FocusCellElement.Execute(next);
		}
	}
}
