using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Prism.Commands;

namespace Sollavo.IntelliForms.BaseModels.UI
{
	/// <summary>
	/// Interaction logic for InputDialog.xaml
	/// </summary>
	public partial class InputDialog : Sollavo.UI.Wpf.UI.StandardDialog
	{
		public DelegateCommand<object> OkButtonHandler { get; private set; }

		public InputDialog(InputDialogViewModel viewModel, Window owner)
			: base(viewModel, owner)
		{
			DataContext = viewModel;
			InitializeComponent();
			OkButtonHandler = new DelegateCommand<object>(HandleOk);
			
			// Selects the prefilled text so that typing replaces it instead of appending to it.
			InputBox.SelectAll();
		}

		public InputDialog(InputDialogViewModel viewModel)
		{
			DataContext = viewModel;
			InitializeComponent();
			OkButtonHandler = new DelegateCommand<object>(HandleOk);
			
			InputBox.SelectAll();
		}

		/// <summary>
		/// Opens an input dialog in a modal window.
		/// </summary>
		/// <param name="owner">The owner for the dialog window.</param>
		/// <param name="viewModel">The data context for the dialog window.</param>
		/// <returns>The input result.</returns>
		public static string ShowDialog(Window owner, InputDialogViewModel viewModel)
		{
			return ShowDialog(owner, viewModel, "_OK");
		}

		/// <summary>
		/// Opens an input dialog.
		/// </summary>
		/// <param name="owner">The owner for the dialog window.</param>
		/// <param name="viewModel">The data context for the dialog window.</param>
		/// <param name="defaultButtonText">Optional OK button text.</param>
		/// <returns>The input result.</returns>
		public static string ShowDialog(Window owner, InputDialogViewModel viewModel, string defaultButtonText)
		{
			// With no owner given, the application's main window becomes the owner.
			if (owner == null)
				owner = Application.Current.MainWindow;
			
			var dialog = new InputDialog(viewModel, owner);
			dialog.AddDefaultButtons(defaultButtonText);

			bool? dialogResult = dialog.ShowDialog();
			// Returns null when the dialog is cancelled or closed, so callers can tell a cancel
			// apart from an empty entry.
			return dialogResult == true ? viewModel.Input : null;
		}

		public void HandleOk(object obj)
		{
			ValidateInputBeforeClosing();
		}

		private void AddDefaultButtons(string defaultButtonText)
		{
			PrimaryButtons.Add(new Button { Name = "OkButton", Content = defaultButtonText, IsDefault = true, Command = OkButtonHandler });
			PrimaryButtons.Add(new Button { Name = "CancelButton", Content = "_Cancel", IsCancel = true });
		}

		public bool IsInputValid()
		{
			var isValid = InputBox.ValidateInput();

			if (!isValid)
			{
				ErrorText.Visibility = Visibility.Visible;
				// The error text stays visible until the text becomes valid. InputBox_TextChanged
				// then hides it and unsubscribes itself.
				InputBox.TextChanged += InputBox_TextChanged;
			}

			return isValid;
		}

		/// <summary>
		/// Invalid input keeps the dialog open. Only a valid entry sets DialogResult, which makes
		/// ShowDialog return the input.
		/// </summary>
		private void ValidateInputBeforeClosing()
		{
			if (!IsInputValid())
				return;

			DialogResult = true;
			Close();
		}

		private void InputBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (!InputBox.ValidateInput())
				return;

			ErrorText.Visibility = Visibility.Collapsed;
			InputBox.TextChanged -= InputBox_TextChanged;
		}

		private void InputBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return)
				return;

			ValidateInputBeforeClosing();
			// Marks Return as handled so the key stops routing after the validation here.
			e.Handled = true;
		}
	}
}
