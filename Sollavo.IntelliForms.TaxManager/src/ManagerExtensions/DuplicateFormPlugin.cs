/*
 * Adds a "Duplicate Form" command to the top Forms menu and to the form tab context menu. The
 * command is enabled only while the active form's master descriptor does not prevent duplication.
 * Initialize builds the command over a local flag, and the ActiveFormViewChanged subscription
 * updates that flag and then raises CanExecuteChanged. Executing the command opens a new view for
 * the same master and copies the active form's data into it, keeping the new form's own nickname.
 * It then recalculates the formset and queues a sheet refresh for when the dispatcher goes idle.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Threading;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.TaxManager.UI;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.UI.Wpf.UserInput;

namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions
{
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[Export("TaxManager", typeof(IPlugin))]
	public class DuplicateFormPlugin : IPlugin
	{
		public DelegateCommand<string> DuplicateFormCommand { get; private set; }

		private readonly Lazy<IItemHandler> _itemHandler;
		private readonly IMultiYearFormMasterRepository _formMasterRepository;
		private readonly IActiveFormsetViewModelProvider _activeFormsetViewModelProvider;
		private IOpenedClientInfo _formClientInfoProvider;

		[ImportingConstructor]
		public DuplicateFormPlugin(Lazy<IItemHandler> itemHandler, IMultiYearFormMasterRepository formMasterRepository, IActiveFormsetViewModelProvider activeFormsetViewModelProvider)
		{
			_itemHandler = itemHandler;
			_formMasterRepository = formMasterRepository;
			_activeFormsetViewModelProvider = activeFormsetViewModelProvider;
		}

		public IDisposable Initialize(IPluginHost host)
		{
			var canDuplicateExecute = false;
			// The predicate reads the captured local canDuplicateExecute, so the command stays
			// disabled until the first active-form change sets it.
			DuplicateFormCommand = new DelegateCommand<string>(DuplicateFormExecute, _ => canDuplicateExecute);
			_formClientInfoProvider = host.Resolve<IOpenedClientInfo>();
			host.AddMenuItem(new PluginCommand(), 1, "TopMenu", "_Forms", "Forms");
			// The same command appears in both menus, and its CommandParameter tells the metric
			// which menu was used.
			host.AddMenuItem(new PluginCommand { Caption = "_Duplicate Form...", Command = DuplicateFormCommand, CommandParameter = "Menu" }, 2,
				"TopMenu", "_Forms", "Forms", "_Duplicate Form...");
			host.AddMenuItem(new PluginCommand(), 1, "FormTabContextMenu", "ChangeForms");
			host.AddMenuItem(new PluginCommand { Caption = "Duplicate Form", Command = DuplicateFormCommand, CommandParameter = "Contextmenu" }, 2, "FormTabContextMenu",
				"ChangeForms", "Duplicate Form");

			// Disposing this subscription, the only thing Initialize returns, stops updates to the
			// enabled state.
			var disposable = _formClientInfoProvider.FormsetViewModel.ActiveFormViewChanged.Subscribe(f =>
			{
				canDuplicateExecute = CanExecute(f);
				DuplicateFormCommand.RaiseCanExecuteChanged();
			});

			return disposable;
		}

		private async void DuplicateFormExecute(string source)
		{
			// A null source is recorded as "Unspecified"; both the metric and the wait cursor are
			// disposed when the method ends.
			using var metric = new MenuUsageMetric($"{source ?? "Unspecified"} - Duplicate Form", "Tax Manager");
			using var waitCursor = new WaitCursor();
			var formsetViewModel = await _activeFormsetViewModelProvider.ActiveFormset.FirstAsync();
			var form = formsetViewModel.ActiveFormView.Form;

			// The new view is opened for the active form's MasterId under the opened client's
			// UniqueId.
			var newView = await _itemHandler.Value.OpenAsync<FormMasterId, TaxManagerView>(form.MasterId, _formClientInfoProvider.UniqueId);
			// The new form's nickname is read before ApplyFormData and written back afterwards, so
			// the copied data cannot change it.
			var metadata = newView.SheetControl.Sheet.Form.Metadata[StandardRuntimeMetadata.Nickname];
			newView.SheetControl.Sheet.Form.ApplyFormData(form.Data);
			newView.SheetControl.Sheet.Form.Metadata[StandardRuntimeMetadata.Nickname] = metadata;
			formsetViewModel.Formset.Recalculate(true);

			// The refresh is queued at ContextIdle priority, so it runs only after pending
			// higher-priority dispatcher work.
			Dispatcher.CurrentDispatcher.BeginInvoke(new Action(async () =>
			{
				var formsetViewModel = await _activeFormsetViewModelProvider.ActiveFormset.FirstAsync();
				formsetViewModel.ActiveSheetView.Refresh(true);
			}), DispatcherPriority.ContextIdle);
		}

		private bool CanExecute(IFormViewModel formView)
		{
			if (formView == null) { return false; }
			// Only a descriptor whose ShouldPrevent2DFormDuplication returns false enables the
			// command.
			var descriptor = _formMasterRepository.GetDescriptorById(formView.Form.MasterId);

			return !descriptor.ShouldPrevent2DFormDuplication();
		}
	}
}
