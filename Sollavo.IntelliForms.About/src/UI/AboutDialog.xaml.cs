/*
 * Code-behind for the About dialog. It binds the view model, opens the download test as an owned
 * child dialog when the view model raises its request, and records a usage metric each time a tab
 * is selected.
 */
using System;
using System.Windows.Controls;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.Core.Model;
using Sollavo.UI.Wpf.UI;
using Window = System.Windows.Window;

namespace Sollavo.IntelliForms.About.UI
{
	/// <summary>
	/// Interaction logic for AboutDialog.xaml
	/// </summary>
	public partial class AboutDialog : StandardDialog
	{
		private AboutDialogViewModel _viewModel;

		public AboutDialog(AboutDialogViewModel viewModel)
		{
			_viewModel = viewModel;
			DataContext = viewModel;
			viewModel.HandleOpenDownloadTest += HandleOpenDownloadTest;
			InitializeComponent();
		}

		private void HandleOpenDownloadTest(object sender, CancelEventArgs<DownloadTestViewModel> cancelEventArgs)
		{
			var dlg = new DownloadTestDialog(cancelEventArgs.Item)
			{
				Owner = this,
				WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
			};

			dlg.ShowDialog();
		}

		private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs args)
		{
			// Routed SelectionChanged events from other selectors inside the tabs also arrive
			// here, so only a single added TabItem counts. Example: the header "_Versions" logs
			// "About - Versions Tab Selected".
			if (args.AddedItems.Count == 1 && args.AddedItems[0] is TabItem)
			{
				var item = args.AddedItems[0] as TabItem;
				using (var eventMetrics = new MenuUsageMetric("About - {0} Tab Selected".FormatWith(item.Header.ToString().Replace("_", string.Empty)), "About Dialog"))
				{
				}
			}
		}
	}
}
