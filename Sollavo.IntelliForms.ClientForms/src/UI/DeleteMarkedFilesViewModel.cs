using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Sollavo.IntelliForms.BaseModels.UI;

namespace Sollavo.Intelliforms.ClientForms.UI
{
	/// <summary>
	/// The Delete Marked Forms confirmation: the candidates with their check boxes, the footnotes
	/// under them, and the wording of the dialog, which its caller sets.
	/// </summary>
	public class DeleteMarkedFilesViewModel : Sollavo.UI.Wpf.UI.StandardDialogViewModel
	{
		public DeleteMarkedFilesViewModel(IEnumerable<FormToDelete> candidates, IEnumerable<FootnoteViewModel> footnotes)
		{
			Candidates = candidates.ToList();
			Footnotes = footnotes.ToList();
		}

		public IList<FormToDelete> Candidates { get; private set; }

		public IList<FootnoteViewModel> Footnotes { get; private set; }

		public string DialogTitle { get; set; }

		public string ActionDescription { get; set; }

		public FrameworkElement DialogContentIcon { get; set; }

		public string ConfirmationButtonContent { get; set; }

		public string CancelButtonContent { get; set; }
	}
}
