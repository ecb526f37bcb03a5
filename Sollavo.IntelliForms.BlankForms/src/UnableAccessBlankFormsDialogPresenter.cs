/*
 * Shows a message that blank forms cannot be accessed, offering Authenticate and Close buttons.
 * When the message returns a non-null result, it opens the preferences item on the Login and
 * Firewall tab so the user can update the stored credentials.
 */
namespace Sollavo.IntelliForms.BlankForms
{
	using Infrastructure.Interfaces;
	using Infrastructure.Preferences;
	using Interfaces;
	using Runtime.Windows;
	using Sollavo.UI.Wpf.UI;
	using System.ComponentModel.Composition;
	using System.Windows;
	using System.Windows.Controls.Primitives;

	[Export(typeof(IUnableAccessBlankFormsDialogPresenter))]
	public class UnableAccessBlankFormsDialogPresenter : IUnableAccessBlankFormsDialogPresenter
	{
		private readonly IItemHandler _opener;

		[ImportingConstructor]
		public UnableAccessBlankFormsDialogPresenter(IItemHandler opener)
		{
			_opener = opener;
		}

		public void ShowDialog()
		{
			// The Tag on each button names the choice. The default button answers Enter and the
			// cancel button answers Escape.
			var buttons = SimpleMessage.ShowDialog(Application.Current.GetCurrentActiveWindow(),
			   "Unable to Access Blank Forms", "You are not authorized to access blank forms.\n\nIf you authenticate using Tax Research credentials and your password changed recently, click \"Authenticate\" and update your password.",
			   SollavoDialogIcons.Information,
			   new ButtonBase[]
			   {
				new System.Windows.Controls.Button
				{
					IsDefault = true,
					Content = "_Authenticate",
					Tag = "Authenticate"
				},
				new System.Windows.Controls.Button
				{
					IsCancel = true,
					Content = "_Close",
					Tag = "Close"
				}
			   });

			// A null result means the dialog produced no button, and in that case nothing is
			// opened.
			if (buttons == null)
				return;

			// Source names where the request came from, and SelectedTabName picks the tab the
			// preferences open on.
			_opener.OpenAsync(new PreferenceItem
				{
					Source = "Menu.IntelliConnect Research Credentials Missing",
					SelectedTabName = "Login and Firewall"
				});
		}
	}
}
