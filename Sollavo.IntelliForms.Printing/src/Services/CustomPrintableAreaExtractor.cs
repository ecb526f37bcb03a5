/*
 * Builds the list of printable groups for a set of forms: regular pages come from the base
 * extractor, extra pages come from optional page providers, and all of them are then sorted and
 * bundled into one PrintableItemGroup per form master and table. The formset-level override only
 * hands the formset's form views to the list-based overload, which does all the work. The returned
 * sequence is a deferred LINQ query, so sorting and grouping run each time it is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UI.ViewModel;

namespace Sollavo.IntelliForms.Printing.Services
{
    internal class CustomPrintableAreaExtractor : AbstractPrintableAreaExtractor
    {

        public CustomPrintableAreaExtractor(IStaticSheetRenderer renderer, IFormMasterRepository masterRepository, IPrintPreferences printPreferences) : base(renderer, masterRepository, printPreferences)
        {
        }

        /// <summary>
        /// Inherits its type constraints from the base declaration and forwards formset.FormViews,
        /// so both entry points yield the same groups.
        /// </summary>
        public override IEnumerable<IPrintableItemBase> GetPrintableItems<TFormsetView, TFormView, TSheetView>(IFormsetViewModel<TFormsetView, TFormView, TSheetView> formset, Func<TSheetView, ISheetPrintArea, bool> printPageResolver, IPrintContext context, IEnumerable<IPrintablePageProvider<TFormsetView, TFormView, TSheetView>> pageProviders = null)
        {
           return GetPrintableItems(formset.FormViews, printPageResolver, context, pageProviders);
        }

        public IEnumerable<IPrintableItemBase> GetPrintableItems<TFormsetView, TFormView, TSheetView>(IEnumerable<IFormViewModel<TFormsetView, TFormView, TSheetView>> forms, Func<TSheetView, ISheetPrintArea, bool> printPageResolver, IPrintContext context, IEnumerable<IPrintablePageProvider<TFormsetView, TFormView, TSheetView>> pageProviders)
            where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
            where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>, IInternalViewModel
            where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView>
        {
            // Materialized once because the forms are read twice, by the internal-form filter and
            // by FirstOrDefault for the provider pages.
            var formList = forms.ToList();

            // Internal forms are dropped before extraction, and the page-category predicate passed
            // to the base excludes Preview pages.
            var printablePages = GetPrintableItems(formList.Where(formView => !formView.IsInternal), printPageResolver, p => p != PageCategory.Preview, GetGroupCategory, context);

            if (pageProviders != null)
            {
                // Provider pages are built against the first form's FormsetView, so with an empty
                // form list no provider pages are added at all.
                var firstForm = formList.FirstOrDefault();
                if (firstForm != null)
                    printablePages = printablePages.Concat(pageProviders.SelectMany(p => p.GetPages(firstForm.FormsetView, base.CreatePrintablePage)));
            }
            // Pages are ordered by PrintSequence, then FormMasterName, then Nickname, before
            // grouping. GroupBy keeps that order inside each group and orders groups by the first
            // appearance of their key, so the earliest sequence decides a group's position. For
            // example, master "M" and table "T" give the key "M.T". Agency, group category, form
            // name and nickname all come from the group's first page only. The group title is the
            // FormName, plus ":" and the Nickname when the nickname is non-empty, so "Form1" with
            // nickname "Alt" gives "Form1:Alt".
            var groupedPrintablePages = printablePages.OrderBy(printPage => printPage.PrintSequence) // sort PrintableForm (or any other printable)
                                                                                                    // by form
                                                       .ThenBy(printPage => printPage.FormMasterName) // than by form master name  
                                                       .ThenBy(printPage => printPage.Nickname) // than by nickname

                                                       .GroupBy(printPage => printPage.FormMasterName + "." + printPage.FormTableName) // and finally group it by FormMasterName.FormTableName
                                                       .Select(pagesByForm => new
                                                       {
                                                           pagesByForm,
                                                           firstPage = pagesByForm.First() // 1 page has enough info to determine the form
                                                       })
                                                       // agency
                                                       .Select(a => new
                                                       {
                                                           a,
                                                           pageAgency = a.firstPage.Agency
                                                       })
                                                       .Select(a => new
                                                       {
                                                           a,
                                                           groupCategory = a.a.firstPage.GroupCategory,
                                                       })
                                                       .Select(a => new
                                                       {
                                                           a,
                                                           formName = a.a.a.firstPage.FormName
                                                       })
                                                       .Select(a => new PrintableItemGroup(a.formName + (string.IsNullOrEmpty(a.a.a.a.firstPage.Nickname) ? string.Empty : ":" + a.a.a.a.firstPage.Nickname), a.a.a.a.pagesByForm.Select(p => p.PrintableItem).ToArray(), true, false, "")
                                                       { Agency = a.a.a.pageAgency, GroupCategory = a.a.groupCategory });
            // Still unevaluated here. Each page provider and the base extraction run only when the
            // caller enumerates the result.
            return groupedPrintablePages;
        }

    }
}
