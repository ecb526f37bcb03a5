/*
 * Adds a Support > About menu entry to a plugin host. Each click resolves a new About dialog from
 * the host and shows it modally, while recording a menu-usage metric tagged with the host's type
 * name.
 */
using System;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.About.UI;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;

namespace Sollavo.IntelliForms.About
{
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[Export("GlobalPlugins", typeof(IPlugin))]
	public class AboutPlugin : IPlugin
	{
		private string _hostName;

		public IDisposable Initialize(IPluginHost host)
		{
			_hostName = host.GetType().Name;
			// This entry has no caption or command; it creates the About node in the menu path,
			// and the next item is placed under that node.
			host.AddMenuItem(new PluginCommand(),
				7,
				"TopMenu", "_Support", "About");

			host.AddMenuItem(new PluginCommand
				{
					Caption = "_About...",
					Command = new DelegateCommand(() => LaunchAboutDialog(host.Resolve<AboutDialog>())),
					CommandParameter = "Menu"
				},
				12,
				"TopMenu", "_Support", "About", "_About...");

			return Disposable.Empty;
		}

		private void LaunchAboutDialog(AboutDialog dlg)
		{
			using (new MenuUsageMetric("Menu - About", _hostName))
			{
				dlg.ShowDialog();
			}
		}
	}
}
