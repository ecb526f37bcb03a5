/*
 * Extension methods that decide what parts of a form get printed: which of its sheet views pass
 * the printable test, and whether zero-valued cells are left out. Leaving zeros out needs the
 * user's print preference to be on, and a form can override it with a cell named PrintWithZeros
 * set to true.
 */
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet;

namespace Sollavo.Runtime.Printing.ViewModels
{
    public static class IFormViewModelExtensions
    {
        public static IEnumerable<TSheetView> GetPrintableSheetViews<TFormsetView, TFormView, TSheetView>
            (this IFormViewModel<TFormsetView, TFormView, TSheetView> formViewModel)
            where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
            where TFormView : IFormViewModel<TFormsetView, TFormView, TSheetView>
            where TSheetView : ISheetViewModel<TFormsetView, TFormView, TSheetView>
        {
            // Filtering is deferred, so SheetViews is read each time the result is enumerated;
            // input sheets are dropped because IsPrintable defaults allowInputSheets to false.
            return formViewModel.SheetViews.Where(s => s.IsPrintable());
        }

        public static bool PrintCellsWithoutZeros(this IFormViewModel formViewModel, IPrintPreferences preferences)
        {
            return preferences.PrintCellsWithoutZeros && !HasPrintWithZerosCells(formViewModel);
        }

        public static bool HasPrintWithZerosCells(this IFormViewModel formViewModel)
        {
            var form = formViewModel.Form;
            // A null Form or a missing cell both give false, so such forms simply follow the
            // preference.
            var printWithZeroCell = form?.GetCellByName("PrintWithZeros");
            return printWithZeroCell != null && printWithZeroCell.Value.AsBool;
        }
    }
}
