/*
 * Adds an "E_xit" item under the top Client menu that records a menu-usage metric and closes the
 * application's main window.
 */
using System;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;

namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions
{
	[Export("TaxManager", typeof(IPlugin))]
	public class ExitPlugin : IPlugin
	{
		private readonly ICommand _exitCommand;
		public ExitPlugin()
		{
			_exitCommand = new DelegateCommand<string>(ExitCommandExecute);
		}
		public IDisposable Initialize(IPluginHost host)
		{
			// An empty PluginCommand at order 5 is placed in the same menu path as the Exit item
			// at order 7.
			host.AddMenuItem(new PluginCommand(), 5d, new string[] { "TopMenu", "_Client", "App" });
			host.AddMenuItem(new PluginCommand { Caption = "E_xit", Command = _exitCommand, CommandParameter = "Menu" }, 7d, "TopMenu", "_Client", "App", "E_xit");
			// Nothing is subscribed here, so the host has nothing to release.
			return Disposable.Empty;
		}

		private static void ExitCommandExecute(string source)
		{
			// The metric is disposed when the method returns, after Close has been called.
			using var _ = new MenuUsageMetric($"{source ?? "Unspecified"} - Exit program", "Tax Manager");
			Application.Current.MainWindow.Close();
		}
	}
}
