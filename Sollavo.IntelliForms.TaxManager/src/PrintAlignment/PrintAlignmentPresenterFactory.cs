/*
 * Builds the print alignment dialog view model from the form's values and a sheet lookup by name.
 * It returns the null presenter when the dialog has no pages. Otherwise it preselects the page
 * whose header matches the requested sheet and wraps the view model in a real presenter.
 */
using System.ComponentModel.Composition;
using System.Linq;
using Sollavo.Runtime.Controls.UI;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet;

namespace Sollavo.IntelliForms.TaxManager.PrintAlignment
{
	[Export(typeof(IPrintAlignmentPresenterFactory))]
	public class PrintAlignmentPresenterFactory : IPrintAlignmentPresenterFactory
	{
		public IPrintAlignmentPresenter Create(IFormViewModel form, string sheetName)
		{
			var valueExtractor = new PrintAlignmentValueExtractor(form.Form);
			// The lookup searches the form's current sheet views on each call and yields null when
			// no sheet view has that name.
			ISheetViewModel SheetProvider(string sName) => form.GetSheetViews().OfType<SheetViewModel>().FirstOrDefault(s => s.Name == sName);
			var vm = new PrintAlignmentDialogViewModel(valueExtractor, SheetProvider);

			if (vm.Pages.IsEmpty())
			{
				return new NullPrintAlignmentPresenter();
			}

			// When no header matches, the view model's own default selection is left unchanged.
			var page = vm.Pages.FirstOrDefault(p => p.Header == sheetName);
			if (page is not null)
			{
				vm.SelectedPage = page;
			}

			return new PrintAlignmentPresenter(vm);
		}
	}
}
