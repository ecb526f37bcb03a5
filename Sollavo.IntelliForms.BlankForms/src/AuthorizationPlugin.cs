/*
 * Registers a global plugin that adds a "Select State(s)" item under the Support menu's Updates
 * group. Running the item opens a modal state-selection dialog, owned by the main window and timed
 * by a menu-usage metric. The command is enabled only while the authentication service reports
 * state pubs, and it re-checks this whenever authorization info changes.
 */
using System;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using System.Windows;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.BlankForms.Authorization;
using Sollavo.IntelliForms.Infrastructure.Interfaces;

namespace Sollavo.IntelliForms.BlankForms
{
	[Export("GlobalPlugins", typeof(IPlugin))]
	internal class AuthorizationPlugin : IPlugin
	{
		private readonly IAuthentication _authentication;

		[ImportingConstructor]
		public AuthorizationPlugin(IAuthentication authentication)
		{
			_authentication = authentication;
		}

		public IDisposable Initialize(IPluginHost host)
		{
			// The string parameter labels the metric by caller; a null parameter is recorded as
			// "Unspecified".
			var selectStatesCommand = new DelegateCommand<string>(source =>
			{
				using (new MenuUsageMetric("{0} - Select States".FormatWith(source ?? "Unspecified"), host.ContractName))
				{
					var selectStatesViewModel = new SelectStatesViewModel(_authentication);
					var dialog = new SelectStatesDialog(selectStatesViewModel) { Owner = Application.Current.MainWindow };
					dialog.ShowDialog();
				}
			}, 
			s => _authentication.HasStatePubs);

			// This empty, captionless command at the Updates path sets up the group at order 5,
			// which the next item is placed into.
			host.AddMenuItem(new PluginCommand(), 5, "TopMenu", "_Support", "Updates");
			host.AddMenuItem(new PluginCommand { Caption = "Se_lect State(s)", Command = selectStatesCommand }, 9, "TopMenu", "_Support", "Updates", "Se_lect State(s)");

			// Without this, the enabled state would stay at its first HasStatePubs value after
			// authorization info changes.
			_authentication.AuthorizationInfoChanged.Subscribe(o => selectStatesCommand.RaiseCanExecuteChanged());
			return Disposable.Empty;
		}
	}
}
