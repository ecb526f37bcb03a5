using System;
using System.Windows.Input;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
	/// <summary>
	/// A command bound to a sheet element: the command parameter is the element, and the work is
	/// done against the element's sheet.
	/// </summary>
	public abstract class SheetViewModelCommand<TElement> : ICommand
		where TElement : SheetViewModelElementBase
	{
		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public virtual bool CanExecute(object parameter)
		{
			var element = parameter as TElement;
			return element != null && element.Sheet != null;
		}

		public void Execute(object parameter)
		{
			var element = (TElement)parameter;
			Execute(element.Sheet, element);
		}

		protected abstract void Execute(SheetViewModel viewModel, TElement element);
	}
}
