/*
 * Turns a formset view model into the printable items to print, generic over its formset, form and
 * sheet view types.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System;
    using System.Collections.Generic;

    using Sollavo.Runtime.Presentation;
    using Sollavo.Runtime.Printing.Models;
    using Sollavo.Runtime.UI.ViewModel;

    public interface IPrintableItemExtractor
    {
        /// <summary>
        /// printPageResolver returns a bool for each pair of sheet and print area, and
        /// pageProviders defaults to null, so callers may pass none.
        /// </summary>
        IEnumerable<IPrintableItemBase> GetPrintableItems<TFormsetView, TFormView, TSheetView>(
            IFormsetViewModel<TFormsetView, TFormView, TSheetView> formset, Func<TSheetView, ISheetPrintArea, bool> printPageResolver, 
            IPrintContext context, 
            IEnumerable<IPrintablePageProvider<TFormsetView, TFormView, TSheetView>> pageProviders = null)
            where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
            where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>, IInternalViewModel
            where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView>;
    }
}
