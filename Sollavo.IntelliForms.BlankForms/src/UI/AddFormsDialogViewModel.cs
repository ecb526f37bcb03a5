/*
 * Wraps a SelectFormsViewModel for a dialog and builds the menu and toolbar trees whose entries
 * call this model's commands or the wrapped model's. Selection changes in the wrapped model make
 * the Open command re-check whether it is enabled. Values pushed on the wrapped model's
 * OpenSelectedForms stream run the same open path as the commands. Opening passes the master ids
 * of the selected items to the OpenSelectedForms callback, and cancelling calls Cancel; the host
 * assigns both callbacks, and each call runs inside a usage metric labelled with its command
 * source. Dispose ends both subscriptions and drops the wrapped model.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows.Input;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.Infrastructure;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.IntelliForms.BlankForms.UI
{
	public class AddFormsDialogViewModel : BaseModel, IDisposable
	{
		private readonly IDisposable _subscription;

		public SelectFormsViewModel SelectFormsViewModel { get; private set; }

		public DelegateCommand<string> ClearAllCommand => SelectFormsViewModel.ClearAllCommand;
		public DelegateCommand<string> OpenFormsCommand { get; private set; }
		public DelegateCommand<string> CancelCommand { get; private set; }

		public PluginCommandNode MenuItemTree { get; private set; }

		public PluginCommandNode ToolBarTree { get; private set; }

		public Action<FormMasterId[]> OpenSelectedForms { get; set; }

		public Action Cancel { get; set; }

		public string HelpKeyword => "Select Forms Dialog Box";

		public AddFormsDialogViewModel(SelectFormsViewModel selectFormsViewModel)
		{
			SelectFormsViewModel = selectFormsViewModel;

			// The lambda reads OpenFormsCommand when an event fires, not when it subscribes, so it
			// uses the command assigned below. Strings pushed on OpenSelectedForms, such as
			// "Double Click" from the view, become the metric's source label.
			_subscription = new CompositeDisposable(
				selectFormsViewModel.SelectedItemsChanged.Subscribe(_ => OpenFormsCommand.RaiseCanExecuteChanged()),
				selectFormsViewModel.OpenSelectedForms.Subscribe(OpenFormsExecute));

			// Enabled only while the wrapped model is attached and at least one item is selected;
			// once Dispose sets it to null, the command reports disabled.
			OpenFormsCommand = new DelegateCommand<string>(OpenFormsExecute, _ => SelectFormsViewModel != null && SelectFormsViewModel.Items.Any(i => i.IsSelected));

			CancelCommand = new DelegateCommand<string>(CancelExecute);

			// These must run after the commands are assigned, because each PluginCommand
			// initializer copies the command reference at creation; run earlier, the entries would
			// hold null.
			InitMenuItems();
			InitToolbarItems();
		}

		private void OpenFormsExecute(string commandSource)
		{
			// A null source is labelled "Unspecified"; the metric is disposed after the callback
			// returns, so it spans the callback.
			using (new MenuUsageMetric("{0} - Add Blank Forms".FormatWith(commandSource ?? "Unspecified"), "Blank Forms Manager"))
			{
				// ToArray takes a snapshot of the ids at this moment. The stream path does not
				// check CanExecute, so an empty array can be passed; with no callback assigned,
				// nothing happens.
				OpenSelectedForms?.Invoke(SelectFormsViewModel.Items.Where(s => s.IsSelected).Select(s => s.Item.MasterId).ToArray());
			}
		}

		private void CancelExecute(string commandSource)
		{
			using (new MenuUsageMetric("{0} - Cancel Adding Blank Forms".FormatWith(commandSource ?? "Unspecified"), "Blank Forms Manager"))
			{
				Cancel?.Invoke();
			}
		}

		private void InitToolbarItems()
		{
			// An entry with a null command is registered at the "default"/"all" path; each button
			// below extends that path with its own key.
			var leftNode = new PluginCommandNode();
			leftNode.Add(null, 1, "default", "all");
			ToolBarTree = leftNode;

			var addFormsButton = new PluginCommand
			{
				Caption = @"Open Forms",
				Command = OpenFormsCommand,
				CommandParameter = "Toolbar",
				ToolTip = "Open Selected Forms"
			}.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Add_new_forms.png");
			ToolBarTree.Add(addFormsButton, 1, "default", "all", "Open Forms");

			var clearAllButton = new PluginCommand
			{
				Caption = @"Clear",
				Command = ClearAllCommand,
				CommandParameter = "Toolbar",
				ToolTip = "Clear All Form Selections"
			}.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/page_white.png");
			ToolBarTree.Add(clearAllButton, 2, "default", "all", "Clear All");

			var helpButton = new PluginCommand
			{
				Caption = @"Help",
				Command = ApplicationCommands.Help,
				CommandParameter = "Adding Forms to a Client;Toolbar.Blank Forms Manager",
				ToolTip = "Show Select Forms Help"
			}.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Help.png");
			// Help uses the WPF routed ApplicationCommands.Help rather than a model command, so
			// whatever handles that routed command receives this parameter string.
			ToolBarTree.Add(helpButton, 4, "default", "all", "Help");

			var cancelButton = new PluginCommand
			{
				Caption = @"Cancel",
				Command = CancelCommand,
				CommandParameter = "Toolbar",
				ToolTip = "Cancel"
			}.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/cancel.png");
			ToolBarTree.Add(cancelButton, 5, "default", "all", "Cancel");
		}

		private void InitMenuItems()
		{
			var leftNode = new PluginCommandNode();
			leftNode.Add(new PluginCommand { Caption = "_Forms" }, 1, "_Forms");
			// The uncaptioned PluginCommands at "_Forms"/"Forms" and "_Forms"/"General" carry no
			// command; the item paths below extend them.
			leftNode.Add(new PluginCommand(), 1, "_Forms", "Forms");
			leftNode.Add(new PluginCommand
			{
				Caption = "_Open Selected Forms",
				ShortcutKey = new KeyGesture(Key.O, ModifierKeys.Control),
				InputGesture = "Ctrl+O",
				Command = OpenFormsCommand,
				CommandParameter = "Menu"
			}, 1, "_Forms", "Forms", "_Open Selected Forms");
			leftNode.Add(new PluginCommand
			{
				Caption = "Clear all Form _Selections",
				CommandParameter = "Menu",
				Command = ClearAllCommand
			}, 2, "_Forms", "Forms", "Clear all Form _Selections");

			leftNode.Add(new PluginCommand(), 2, "_Forms", "General");
			leftNode.Add(new PluginCommand { Caption = "_Cancel", Command = CancelCommand, CommandParameter = "Menu" }, 1, "_Forms", "General", "_Cancel");

			leftNode.Add(new PluginCommand { Caption = "_View" }, 1, "_View");
			leftNode.Add(new PluginCommand { Caption = "_Choose State", Command = SelectFormsViewModel.ChooseStateCommand, CommandParameter = "Menu" }, 2, "_View", "_Choose State");

			MenuItemTree = leftNode;
		}

		public void Dispose()
		{
			_subscription.Dispose();
			// Once this is null, OpenFormsCommand's CanExecute returns false.
			SelectFormsViewModel = null;
		}
	}
}
