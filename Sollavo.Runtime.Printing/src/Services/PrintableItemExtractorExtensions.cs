/*
 * Shorthand overloads for extracting printable items from a formset view model, both delegating to
 * the extractor's four-argument GetPrintableItems.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System.Collections.Generic;
    using Models;
    using Sollavo.Runtime.UI.ViewModel;

    public static class PrintableItemExtractorExtensions
    {
        /// <summary>
        /// The type parameters must match the formset's form and sheet view types, and the form
        /// type must also implement IInternalViewModel.
        /// </summary>
        public static IEnumerable<IPrintableItemBase> GetPrintableItems<TFormsetView, TFormView, TSheetView>(
            this IPrintableItemExtractor that, 
            IFormsetViewModel<TFormsetView, TFormView, TSheetView> formset)
            where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
            where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>, IInternalViewModel
            where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView>
        {
            // Supplies a new DefaultPrintContext and passes null as the second and fourth
            // arguments.
            return that.GetPrintableItems(formset, null, new DefaultPrintContext(), null);
        }

        public static IEnumerable<IPrintableItemBase> GetPrintableItems<TFormsetView, TFormView, TSheetView>(
            this IPrintableItemExtractor that,
            IFormsetViewModel<TFormsetView, TFormView, TSheetView> formset,
            IPrintContext context)
            where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
            where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>, IInternalViewModel
            where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView>
        {
            // Same as the overload above but with the caller's context, which is passed through as
            // is, even when null.
            return that.GetPrintableItems(formset, null, context, null);
        }
    }
}
