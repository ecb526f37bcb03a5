/*
 * Dialog that passes a command manager to its command-selection view and exposes the chosen
 * command or commands through its view model.
 */
using System.Windows;

namespace Sollavo.Runtime.Controls
{
	/// <summary>
	/// Interaction logic for AddNewCommandBindingDialog.xaml
	/// </summary>
	public partial class AddNewCommandBindingDialog : Window
	{
		public AddNewCommandBindingDialog(Windows.SollavoCommandManager commandManager)
		{
			InitializeComponent();
			ViewModel = new AddNewCommandBindingViewModel();
			
			SelectACommandView.CommandManager = commandManager;
			ViewModel.SelectedItem = null;
		}

		public AddNewCommandBindingViewModel ViewModel { get; set; }

		/// <summary>
		/// Selections reach the view model only through this OK handler, so until it runs
		/// SelectedItem stays null as the constructor sets it.
		/// </summary>
		private void OKCancelView_OKClick(object sender, System.EventArgs e)
		{
			ViewModel.SelectedItem = SelectACommandView.SelectedItem;
			ViewModel.SelectedItems = SelectACommandView.SelectedItems;
		}
	}
}
