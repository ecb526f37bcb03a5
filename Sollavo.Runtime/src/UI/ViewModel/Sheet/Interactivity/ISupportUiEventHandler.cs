/*
 * Exposes a sheet UI event handler for a context type, plus a string command entry point with
 * variable string arguments.
 */
using Sollavo.Runtime.UI.ViewModel.Sheet;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Interactivity
{
	public interface ISupportUiEventHandler<in TContext>
	{
		ISheetUiEventHandler<TContext> SheetUiEventHandler { get; }
		void ProcessAutomationCommand(string command, params string[] args);
	}
}
