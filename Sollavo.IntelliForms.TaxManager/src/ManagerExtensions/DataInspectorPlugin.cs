/*
 * Registers a Ctrl+Alt+Shift+F12 key binding in the Tax Manager that opens a window showing the
 * current formset's data. The command is enabled only when a form view is active and the app
 * setting EnableFormsetDataInspector exists and equals "true", ignoring case.
 */
using System;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using System.Windows.Controls;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using System.Windows.Input;
using System.Configuration;
using System.Linq;
using Prism.Commands;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.Runtime.Controls.Diagnostics;

namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions
{
	[Export("TaxManager", typeof(IPlugin))]
	public class DataInspectorPlugin : IPlugin
	{
		public IDisposable Initialize(IPluginHost host)
		{
			TaxManagerViewModel viewModel = host.Resolve<TaxManagerViewModel>();
			var showDataInspector = new DelegateCommand<object>(s =>
			{
				// A new non-modal window is created on each invocation, bound to whatever formset
				// view model is current at that moment.
				var dataInspectorWindow = new FormsetDataInspectorWindow
				{
					FormsetViewModel = viewModel.FormsetViewModel
				};
				dataInspectorWindow.Show();
			}, x => viewModel.FormsetViewModel.ActiveFormView != null &&
			        ConfigurationManager.AppSettings.AllKeys.Contains("EnableFormsetDataInspector") &&
			        ConfigurationManager.AppSettings.Get("EnableFormsetDataInspector").EqualsIgnoreCase("true"));
			IPluginCommand command = new PluginCommand { Command = showDataInspector, ShortcutKey = new KeyGesture(Key.F12, ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift) };
			host.AddKeyBinding(command);
			return Disposable.Empty;
		}
	}
}
