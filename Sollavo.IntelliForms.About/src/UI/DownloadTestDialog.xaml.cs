/*
 * Code-behind that sets a DownloadTestViewModel as the data context of the download test window
 * before its XAML components load.
 */
using System.Windows;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.About.UI
{
	/// <summary>
	///     Interaction logic for DownloadTestDialog.xaml
	/// </summary>
	public partial class DownloadTestDialog
	{
		private DownloadTestViewModel _viewModel;

		public DownloadTestDialog(DownloadTestViewModel viewModel)
		{
			_viewModel = viewModel;
			DataContext = viewModel;
			InitializeComponent();
		}
	}
}
