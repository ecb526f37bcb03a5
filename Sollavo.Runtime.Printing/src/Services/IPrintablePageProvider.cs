/*
 * Supplies printable pages for a formset view, with the same three view type constraints as the
 * item extractor.
 */
namespace Sollavo.Runtime.Printing.Services
{
    using System;
    using System.Collections.Generic;


    using Sollavo.Runtime.Presentation;
    using Sollavo.Runtime.Printing.Models;
    using Sollavo.Runtime.Structure.Forms;
    using Sollavo.Runtime.Structure.Forms.Masters;
    using Sollavo.Runtime.UI.ViewModel;

    public interface IPrintablePageProvider<TFormsetView, TFormView, TSheetView>
        where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
        where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>, IInternalViewModel
        where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView>
    {
        /// <summary>
        /// The provider receives createPrintablePage, a factory that takes a form master id, a
        /// form, a page category, a double, a string and the printable item, and returns an
        /// IPrintablePage on each call.
        /// </summary>
        IEnumerable<IPrintablePage> GetPages(IFormsetViewModel<TFormsetView, TFormView, TSheetView> view,
            Func<FormMasterId, IForm, PageCategory, double, string, IPrintableItemBase, IPrintablePage> createPrintablePage);
    }
}
