using Sollavo.UI.Wpf.UI;

namespace Sollavo.Intelliforms.ClientForms.UI
{
	/// <summary>
	/// Confirms the deletion of the marked forms; ShowDialog gives true for the confirmation
	/// button and false for Cancel (StandardDialog closes on either).
	/// </summary>
	public partial class DeleteMarkedFilesDialog : StandardDialog
	{
		public DeleteMarkedFilesDialog(DeleteMarkedFilesViewModel viewModel) : base(viewModel)
		{
			InitializeComponent();
		}
	}
}
