/*
 * Builds the nested print structure for a formset: it gathers printable items from non-internal
 * form views, drops any item a custom tab filter matches, adds federal attachment pages when a
 * state form is present, and appends pages from optional providers. The combined sequence is then
 * grouped by group name and, within each group, by form table name. Each level becomes a
 * PrintableItemGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Taxes;

namespace Sollavo.Runtime.Printing.Services
{
    public class PrintableAreaExtractor : AbstractPrintableAreaExtractor
    {
        public PrintableAreaExtractor(IStaticSheetRenderer renderer, IFormMasterRepository masterRepository,
            IPrintPreferences printPreferences,
            IEnumerable<ICustomPrintTabFilter> printTabFilers = null) : base(renderer, masterRepository, printPreferences)
        {
            // A null filter list becomes empty, so the later Any check needs no null test and
            // removes nothing.
            PrintTabFilters = printTabFilers ?? Enumerable.Empty<ICustomPrintTabFilter>();
        }

        public IEnumerable<ICustomPrintTabFilter> PrintTabFilters { get; }
        
        public override IEnumerable<IPrintableItemBase> GetPrintableItems<TFormsetView, TFormView, TSheetView>(IFormsetViewModel<TFormsetView, TFormView, TSheetView> formset
            , Func<TSheetView, ISheetPrintArea, bool> printPageResolver, IPrintContext context, IEnumerable<IPrintablePageProvider<TFormsetView, TFormView, TSheetView>> pageProviders = null)
        {
            var formViews = formset.FormViews.ToList();
            // Adjustment pages are excluded here, and an item is dropped as soon as any filter
            // returns true for it.
            var printableItems = GetPrintableItems(formViews.Where(formView => !formView.IsInternal), printPageResolver,
                                                    p => p != PageCategory.Adjustment, GetGroupCategory, context)
                                            .Where(i => !PrintTabFilters.Any(f => f.Filter(i)));

            // Only a non-internal state form triggers this; federal forms then contribute their
            // attachment pages, every sheet is accepted, and all are tagged
            // FederalAttachmentsForState.
            if (formViews.Any(f => !f.IsInternal && this.IsState(f)))
            {
                var attachments = GetPrintableItems(formViews.Where(formView => !formView.IsInternal && this.IsFederal(formView)),
                    (p, q) => true, p => p == PageCategory.Attachment,
                    (pageCategory, isClientDoc) => PrintGroupCategory.FederalAttachmentsForState, context);

                printableItems = printableItems.Concat(attachments);
            }

            if (pageProviders != null)
            {
                // Each provider receives the whole formset and builds its pages through
                // CreatePrintablePage.
                printableItems = printableItems.Concat(pageProviders
                    .SelectMany(p => p.GetPages(formset, CreatePrintablePage)));
            }

            // Sorting before grouping makes the groups appear in GetGroupNameIndex order. A
            // group's agency level and category come from its first page with an agency level
            // other than None, otherwise None and Main.
            return
                from printPage in printableItems
                orderby GetGroupNameIndex(printPage.GroupName)
                group printPage by printPage.GroupName
                into pagesByAgency
                let firstPageByAgency = pagesByAgency.FirstOrDefault(p => p.Agency.AgencyLevel != FormAgencyLevel.None)
                let agencyLevelForPages = firstPageByAgency != null ? firstPageByAgency.Agency.AgencyLevel : FormAgencyLevel.None
                let groupCategoryForPages = firstPageByAgency != null ? firstPageByAgency.GroupCategory : PrintGroupCategory.Main
                select new PrintableItemGroup(pagesByAgency.Key,
                    from printPageByAgency in pagesByAgency
                    orderby printPageByAgency.PrintSequence, printPageByAgency.FormName, printPageByAgency.Nickname
                    group printPageByAgency by printPageByAgency.FormTableName
                    into pagesByForm
                    let firstPage = pagesByForm.First()
                    let isFormPrintable = firstPage.IsFormPrintable
                    let isFormApprovalPending = firstPage.IsFormApprovalPending
                    let formName = firstPage.FormName
                    let nickName = firstPage.Nickname
                    let pageAgency = firstPage.Agency
                    let groupCategory = firstPage.GroupCategory
                    select new PrintableItemGroup(formName,
                        pagesByForm.OrderBy(printPageByForm => printPageByForm.PrintAreaId, new NaturalSortComparer(true))
                                   .Select(printPageByForm => printPageByForm.PrintableItem),
                        isFormPrintable, isFormApprovalPending, nickName)
                    {
                        // Pages were sorted by PrintSequence, FormName and Nickname before
                        // grouping, so the form-level name, flags, agency and category come from
                        // the earliest page of that form.
                        Agency = pageAgency,
                        GroupCategory = groupCategory,
                        UnapprovedText = firstPage.GetUnapprovedText()
                    },
                    true, false, "")
                {
                    // The outer group keeps only the agency level, so other agency details from
                    // its pages are not carried over.
                    Agency = new FormAgency(agencyLevelForPages),
                    GroupCategory = groupCategoryForPages
                };
        }
    }
}
