/*
 * Shows a modal message box whose buttons are built from a flags value, and reports which button
 * closed it. A Show overload builds the dialog with the current active window as owner, runs it
 * modally and returns Result. The constructor sets title, text, footnotes, help keyword and icon,
 * then turns each requested single-bit flag into a button in ascending bit order and picks the
 * buttons that answer Enter and Esc. Each button's Tag holds its flag, which a click casts to the
 * result with the same bit value.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Sollavo.IntelliForms.BaseModels.UI.Converters;
using Sollavo.Runtime.Windows;
using Sollavo.UI.Wpf;
using System.Collections.Generic;

namespace Sollavo.IntelliForms.BaseModels.UI
{
	/// <summary>
	/// Interaction logic for SimpleMessageBox.xaml
	/// </summary>
	public partial class SimpleMessageBox : Sollavo.UI.Wpf.UI.StandardDialog
	{
		/// <summary>
		/// Each button is one bit, so requests combine with |; combined names such as YesNo only
		/// select buttons and never become a button of their own, because only single-bit values
		/// pass the filter in the constructor.
		/// </summary>
		[Flags]
		public enum SimpleMessageBoxButtons
		{
		    //This order is the order in which the dialog buttons will be displayed.
			[Description("_OK")]   Ok = 0x01,
			OK = Ok,
			[Description("_Yes")]  Yes = 0x02,
			[Description("_No")]   No = 0x04,
			[Description("Retry")] Retry = 0x08,
			[Description("_Delete")] Delete = 0x10,
			[Description("_Save")]  Save = 0x20,
		    [Description("_Don't Save and Close")]  DonSaveAndClose = 0x40,
			[Description("_Remove")]  Remove = 0x80,
			[Description("_Cancel")]  Cancel = 0x100,
			[Description("_KB")]  Kb = 0x200,
			[Description("_Continue")]  Continue = 0x400,

			RemoveCancel = Remove | Cancel,
			SaveCancel = Save | Cancel,
			OkCancel = Ok | Cancel,
			YesNo = Yes | No,
			YesNoCancel = Yes | No | Cancel,
			RetryCancel = Retry | Cancel,
			DeleteCancel = Delete | Cancel,
			KbContinue = Kb | Continue,

			// Options, not buttons: No answers Enter in place of the first button, and F1 in the
			// dialog opens the help keyword.
			NoDefault = 0x800,
			HelpEnabled = 0x1000
		}

		public enum SimpleMessageBoxIcon
		{
			None = 0,
			Exclamation,
			Information,
			Lightning,
			Question,
			Warning,
			Error
		}

		/// <summary>
		/// Uses the same bit values as the matching button flags, so a flag casts straight to its
		/// result, e.g. Cancel 0x100 becomes SimpleMessageBoxResult.Cancel.
		/// </summary>
		public enum SimpleMessageBoxResult
		{
			Ok = 0x01,
			OK = Ok,
			Yes = 0x02,
			No = 0x04,
			Retry = 0x08,
			Delete = 0x10,
			Save = 0x20,
			DonSaveAndClose = 0x40,
			Remove = 0x80,
			Cancel = 0x100,
			Kb = 0x200,
			Continue = 0x400
		}

		public SimpleMessageBoxResult Result { get; private set; }

		private SimpleMessageBox(string message, string title = "", SimpleMessageBoxButtons buttons = SimpleMessageBoxButtons.Ok, SimpleMessageBoxIcon icon = SimpleMessageBoxIcon.None, IEnumerable<FootnoteViewModel> footnotes = null, string helpKeyword = "")
		{
			InitializeComponent();

			Title = title;
			MessageTextBlock.Text = message;
			Footnotes.ItemsSource = footnotes;

			if (helpKeyword != string.Empty)
				WebHelp.SetHelpKeyword(Application.Current.GetCurrentActiveWindow(), helpKeyword); // the window that Show makes the owner
			// The dialog itself takes the keyword only when HelpEnabled is also requested.
			if (helpKeyword != string.Empty && buttons.HasFlag(SimpleMessageBoxButtons.HelpEnabled))
				WebHelp.SetHelpKeyword(this, helpKeyword);

			// None matches no case, so ContentIcon is left as it was.
			switch (icon)
			{
				case SimpleMessageBoxIcon.Exclamation:
					ContentIcon = DialogIcons.Exclamation;
					break;

				case SimpleMessageBoxIcon.Information:
					ContentIcon = DialogIcons.Information;
					break;

				case SimpleMessageBoxIcon.Lightning:
					ContentIcon = DialogIcons.Lightning;
					break;

				case SimpleMessageBoxIcon.Question:
					ContentIcon = DialogIcons.Question;
					break;

				case SimpleMessageBoxIcon.Warning:
					ContentIcon = DialogIcons.Warning;
					break;

				case SimpleMessageBoxIcon.Error:
					ContentIcon = DialogIcons.Error;
					break;
			}

			// Keeps only single-bit values that are requested. For example, OkCancel is 0x101, and
			// 0x101 & 0x100 is nonzero, so it is dropped. Cancel is 0x100, and 0x100 & 0xFF is 0,
			// so it is kept. OK is another name of Ok: Distinct keeps one button for both.
			var orderedButtons = Enum.GetValues(typeof(SimpleMessageBoxButtons))
									 .OfType<SimpleMessageBoxButtons>()
									 .Distinct()
									 .Where(b => ((int)b & ((int)b - 1)) == 0 && buttons.HasFlag(b))
									 .Where(b => b != SimpleMessageBoxButtons.NoDefault && b != SimpleMessageBoxButtons.HelpEnabled)
									 .OrderBy(boxButtons => (int)boxButtons)
									 .ToList();

			// At least one button flag must be requested: with none, or only NoDefault or
			// HelpEnabled, the list is empty and First throws InvalidOperationException.
			var firstButton = orderedButtons.First();
			var lastButton = orderedButtons.Last();
			// Example: YesNo | NoDefault gives Yes then No, and No is both default and cancel.
			// With NoDefault but no No button, no button answers Enter.
			foreach (var button in orderedButtons)
			{
				if (!buttons.HasFlag(button))
					continue;

				// The lowest flag (No, with NoDefault) answers Enter and the highest answers Esc.
				// A lone button does both.
				AddButton(button,
					buttons.HasFlag(SimpleMessageBoxButtons.NoDefault) ? button == SimpleMessageBoxButtons.No : button == firstButton,
					button == lastButton);
			}

			// A dialog closed without a button click, such as from the title bar, keeps this
			// value: Cancel (0x100) for OkCancel, No for YesNo.
			Result = (SimpleMessageBoxResult)lastButton;
		}

		/// <summary>
		/// Tag keeps the flag so NewButtonClick can map the clicked button back to a result;
		/// buttons go into PrimaryButtons in call order.
		/// </summary>
		private void AddButton(SimpleMessageBoxButtons button, bool isDefault, bool isCancel)
		{
			var newButton = new System.Windows.Controls.Button
			{
				Content = EnumToDescriptionConverter.GetEnumDescription(button),
				Tag = button,
				IsDefault = isDefault,
				IsCancel = isCancel
			};

			newButton.Click += NewButtonClick;

			PrimaryButtons.Add(newButton);
		}

		/// <summary>
		/// DialogResult is never set here, so callers read Result rather than the ShowDialog return
		/// value.
		/// </summary>
		private void NewButtonClick(object sender, RoutedEventArgs e)
		{
			Result = (SimpleMessageBoxResult)((System.Windows.Controls.Button)sender).Tag;
			Close();
		}

		public static SimpleMessageBoxResult Show(string message, string title, SimpleMessageBoxButtons buttons, SimpleMessageBoxIcon icon, IEnumerable<FootnoteViewModel> footnotes = null, string helpKeyword = "")
		{
			var messageBox = new SimpleMessageBox(message, title, buttons, icon, footnotes, helpKeyword) 
			{ 
				Owner = Application.Current.GetCurrentActiveWindow()
			};

			messageBox.ShowDialog();
			return messageBox.Result;
		}

		public static SimpleMessageBoxResult Show(string message, string title, SimpleMessageBoxButtons buttons)
		{
			var messageBox = new SimpleMessageBox(message, title, buttons) { Owner = Application.Current.GetCurrentActiveWindow() };

			messageBox.ShowDialog();
			return messageBox.Result;
		}

		public static SimpleMessageBoxResult Show(string message, string title)
		{
			var messageBox = new SimpleMessageBox(message, title) { Owner = Application.Current.GetCurrentActiveWindow() };

			messageBox.ShowDialog();
			return messageBox.Result;
		}

		/// <summary>
		/// The shorter overloads rely on the constructor defaults: an empty title, a lone Ok button
		/// that answers both Enter and Esc, and no icon.
		/// </summary>
		public static SimpleMessageBoxResult Show(string message)
		{
			var messageBox = new SimpleMessageBox(message) { Owner = Application.Current.GetCurrentActiveWindow() };

			messageBox.ShowDialog();
			return messageBox.Result;
		}
	}
}
