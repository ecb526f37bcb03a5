using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Metadata;
using Sollavo.Runtime.Forms;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.ViewModels;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Client;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.Structure.Forms.Masters.Storage;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Taxes;
using Sollavo.Taxes.Structure.Forms.Masters;

namespace Sollavo.Runtime.Printing.Services
{
    /// <summary>
    /// Creates an in memory set of printable items based on a formset view.
    /// </summary>
    public abstract partial class AbstractPrintableAreaExtractor : IPrintableItemExtractor
    {
        /// <summary>
        /// The <see cref="IStaticSheetRenderer"/> used to create a printable version of each <see cref="Sheet"/> in <see cref="IFormsetViewModel.FormViews"/>.
        /// </summary>
        private readonly IStaticSheetRenderer _renderer;

        private readonly IFormMasterRepository _masterRepository;

        private readonly IPrintPreferences _printPreferences;

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractPrintableAreaExtractor"/> class.
        /// </summary>
        /// <param name="renderer">The <see cref="IStaticSheetRenderer"/> used to create a printable version of each <see cref="Sheet"/> in <see cref="IFormsetViewModel.FormViews"/>.</param>
        /// <param name="masterRepository">The master repository.</param>
        /// <param name="printPreferences">The print preferences.</param>
        protected AbstractPrintableAreaExtractor(IStaticSheetRenderer renderer, IFormMasterRepository masterRepository, IPrintPreferences printPreferences)
        {
            _masterRepository = masterRepository;
            _renderer = renderer;
            _printPreferences = printPreferences;
        }

        /// <summary>
        /// Gets the printable items.
        /// </summary>
        /// <typeparam name="TFormsetView">The type of the formset view.</typeparam>
        /// <typeparam name="TFormView">The type of the form view.</typeparam>
        /// <typeparam name="TSheetView">The type of the sheet view.</typeparam>
        /// <param name="formset">The formset.</param>
        /// <param name="printPageResolver">The print page resolver.</param>
        /// <param name="context">The print context.</param>
        /// <param name="pageProviders">Optional providers contributing additional printable pages.</param>
        /// <returns>
        /// The printable items created from each sheets print area for the specified formset.
        /// </returns>
        public abstract IEnumerable<IPrintableItemBase> GetPrintableItems<TFormsetView, TFormView, TSheetView>(
                IFormsetViewModel<TFormsetView, TFormView, TSheetView> formset,
                Func<TSheetView, ISheetPrintArea, bool> printPageResolver,
                IPrintContext context,
                IEnumerable<IPrintablePageProvider<TFormsetView, TFormView, TSheetView>> pageProviders = null)
                where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
                where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>, IInternalViewModel
                where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView>;

        /// <summary>
        /// Creates a printable page from a form master descriptor and pre-extracted page data.
        /// </summary>
        protected IPrintablePage CreatePrintablePage(
            FormMasterId formMasterId,
            IForm form,
            PageCategory pageCategory,
            double printSequence,
            string pageId,
            IPrintableItemBase item)
        {
            // This path builds a page without a sheet view. The caller supplies the print area id,
            // category and item, and the master descriptor comes from the id alone.
            var masterDescriptor = GetMasterDescriptor(formMasterId);

            var agency = masterDescriptor.GetAgency();
            var agencyName = masterDescriptor.GetAgencyName();
            var formName = masterDescriptor.GetFormName();
            var formTableName = form.TableName;
            var nickName = GetNickName(form);
            // The master name is read through the indexer without a HasValue check, unlike the
            // watermark and nickname, which are checked first.
            var masterName = masterDescriptor.Metadata[FormMasterMetadata.MasterName].AsString;
            // isClientDoc is passed as false, so pages made here are never grouped under Client
            // Documents, even for a client-document master.
            var groupCategory = GetGroupCategory(pageCategory, false);
            var groupName = GetGroupName(agencyName, groupCategory);

            // Approval and printability are fixed here rather than read from the form.
            // UnapprovedText is left unset, so these pages get no watermark text.
            return new PrintablePage
            {
                Agency = agency,
                GroupCategory = groupCategory,
                GroupName = groupName,
                FormName = formName,
                FormTableName = formTableName,
                FormMasterName = masterName,
                Nickname = nickName,
                PrintSequence = printSequence,
                PrintAreaId = pageId,
                IsFormApprovalPending = false,
                IsFormPrintable = true,
                PrintableItem = item
            };
        }

        /// <summary>
        /// Resolves the watermark text declared in the form master's metadata,
        /// or <c>null</c> if no watermark was declared for this form.
        /// </summary>
        private string GetWatermark(IFormMasterDescriptor descriptor)
        {
            // The key is checked first, so a master without a watermark entry yields null.
            var metadata = descriptor.Metadata;
            return metadata.HasValue(FormMasterMetadata.Watermark)
                ? metadata[FormMasterMetadata.Watermark].AsString
                : null;
        }

        /// <summary>
        /// Gets the printable items that meets the provided criteria.
        /// </summary>
        /// <typeparam name="TFormsetView">The type of the formset view.</typeparam>
        /// <typeparam name="TFormView">The type of the form view.</typeparam>
        /// <typeparam name="TSheetView">The type of the sheet view.</typeparam>
        /// <param name="formViews">The form views.</param>
        /// <param name="printPageResolver">The resolver that determines if a sheet should be printed.</param>
        /// <param name="groupPageResolver">The group page resolver.</param>
        /// <param name="groupCategoryResolver">The group category resolver.</param>
        /// <param name="context">The print context.</param>
        /// <returns>The printable items that meets the provided criteria.</returns>
        protected IEnumerable<IPrintablePage> GetPrintableItems<TFormsetView, TFormView, TSheetView>(
                IEnumerable<IFormViewModel<TFormsetView, TFormView, TSheetView>> formViews,
                Func<TSheetView, ISheetPrintArea, bool> printPageResolver,
                Func<PageCategory, bool> groupPageResolver,
                Func<PageCategory, bool, PrintGroupCategory> groupCategoryResolver,
                IPrintContext context)
                where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
                where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>, IInternalViewModel
                where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView>
        {
            // The query is deferred: master lookups, rendering through CreatePrintableItem and the
            // resolver calls run only when the result is enumerated, and they run again on each
            // enumeration. Internal forms are filtered out first, so no descriptor is fetched and
            // no page is extracted for them. The per-form values in the let clauses are computed
            // once per form and shared by every sheet and print area of that form. The
            // groupPageResolver filter runs before CreatePrintableItem, so rejected categories
            // never produce a printable item. In shouldPrint, a form that is not printable never
            // prints, whatever the manifest or resolver says. A non-null manifest option for
            // context.CurrentCopy overrides printPageResolver. Only when the manifest gives null
            // does the resolver decide, and a null resolver then means the page is not printed.
            // Pages that are not printed are still returned, carrying shouldPrint in their item.
            var printableItems = from formView in formViews.Where(formView => !formView.IsInternal)   // don't want to cache/extract internal forms
                                 let masterDescriptor = GetMasterDescriptor(formView)
                                 let watermark = GetWatermark(masterDescriptor)
                                 let duplexPrintOption = (DuplexPrintOption)masterDescriptor.Metadata.GetValue(FormMasterMetadata.PrintDuplex).AsInt32
                                 let agency = masterDescriptor.GetAgency()
                                 let agencyName = masterDescriptor.GetAgencyName()
                                 let agencyLevel = masterDescriptor.GetAgencyLevel()
                                 let alertStatus = masterDescriptor.GetFormAlertStatus()
                                 let formName = masterDescriptor.GetFormName()
                                 let formTableName = formView.Form.TableName
                                 let isClientDoc = GetFormIsClientDoc(masterDescriptor)
                                 let isFormPrintable = formView.Form.IsPrintable()
                                 let isFormApprovalPending = formView.Form.IsApprovalPending()
                                 let isWatermarkClientDisable = formView.Form.GetWatermarkClientDisable()
                                 let nickName = GetNickName(formView.Form)
                                 let printSequence = masterDescriptor.Metadata[FormMasterMetadata.PrintSequence].AsDouble
                                 let formMasterName = masterDescriptor.Metadata[FormMasterMetadata.MasterName].AsString
                                 let printCellsWithoutZeros = formView.PrintCellsWithoutZeros(_printPreferences)
                                 from sheetView in formView.GetPrintableSheetViews()
                                 let sheetViewModel = (ISheetViewModel)sheetView
                                 let sheetPresentation = sheetView.DataSourceContext.SheetPresentation
                                 from sheetArea in sheetPresentation.PrintAreas.Items
                                 let printName = sheetArea.GetPrintName(sheetViewModel.ViewInfo.DisplayName)
                                 let pageCategory = PageCategoryResolver.GetPageCategory(sheetArea)
                                 where groupPageResolver(pageCategory)
                                 let groupCategory = groupCategoryResolver(pageCategory, isClientDoc)
                                 let groupName = GetGroupName(agencyName, groupCategory)
                                 let printOptionFromManifest = masterDescriptor.GetPrintOptionFromManifest(context.CurrentCopy)
                                 let shouldPrint = isFormPrintable && (printOptionFromManifest ?? (printPageResolver != null && printPageResolver(sheetView, sheetArea)))
                                 let printItem = CreatePrintableItem(sheetView, sheetArea, printName, nickName, formName, groupCategory, agencyLevel, alertStatus, duplexPrintOption, watermark, isWatermarkClientDisable, printCellsWithoutZeros, shouldPrint, context)
                                 select new PrintablePage
                                 {
                                     GroupName = groupName,
                                     GroupCategory = groupCategory,
                                     Agency = agency,
                                     FormName = formName,
                                     FormTableName = formTableName,
                                     FormMasterName = formMasterName,
                                     Nickname = nickName,
                                     PrintSequence = printSequence,
                                     PrintAreaId = sheetArea.Id,
                                     IsFormApprovalPending = isFormApprovalPending,
                                     IsFormPrintable = isFormPrintable,
                                     PrintableItem = printItem,
                                     UnapprovedText = watermark
                                 };
            return printableItems;
        }

        /// <summary>
        /// Determines if the form is Federal.
        /// </summary>
        /// <typeparam name="TFormsetView">The type of the form set view.</typeparam>
        /// <typeparam name="TFormView">The type of the form view.</typeparam>
        /// <typeparam name="TSheetView">The type of the sheet view.</typeparam>
        /// <param name="f">The form.</param>
        /// <returns>True of the form is Federal else false.</returns>
        protected bool IsFederal<TFormsetView, TFormView, TSheetView>(IFormViewModel<TFormsetView, TFormView, TSheetView> f)
                where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
                where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>, IInternalViewModel
                where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView>
                => GetAgency(f) == "Federal";

        /// <summary>
        /// Determines if the form is for <see cref="FormAgency.State"/>.
        /// </summary>
        /// <typeparam name="TFormsetView">The type of the form set view.</typeparam>
        /// <typeparam name="TFormView">The type of the form view.</typeparam>
        /// <typeparam name="TSheetView">The type of the sheet view.</typeparam>
        /// <param name="f">The form.</param>
        /// <returns>True if the form is for <see cref="FormAgency.State"/> else false.</returns>
        protected bool IsState<TFormsetView, TFormView, TSheetView>(IFormViewModel<TFormsetView, TFormView, TSheetView> f)
                where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
                where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>, IInternalViewModel
                where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView> => GetAgency(f) == "State";

        /// <summary>
        /// Gets the master context for a form view.
        /// </summary>
        /// <typeparam name="TFormsetView">The type of the form set view.</typeparam>
        /// <typeparam name="TFormView">The type of the form view.</typeparam>
        /// <typeparam name="TSheetView">The type of the sheet view.</typeparam>
        /// <param name="f">The f.</param>
        /// <returns>The form master descriptor, may be null if not found.</returns>
        protected IFormMasterDescriptor GetMasterDescriptor<TFormsetView, TFormView, TSheetView>(IFormViewModel<TFormsetView, TFormView, TSheetView> f)
                where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
                where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>, IInternalViewModel
                where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView>
                => GetMasterDescriptor(f.Form.MasterId);

        /// <summary>
        /// Gets the master context for a form master Id.
        /// </summary>
        /// <param name="formMasterId">The form master id.</param>
        /// <returns>The form master descriptor, may be null if not found.</returns>
        protected IFormMasterDescriptor GetMasterDescriptor(FormMasterId formMasterId) => _masterRepository.GetDescriptorById(formMasterId);

        /// <summary>
        /// Gets the agency from the master context.
        /// </summary>
        /// <typeparam name="TFormsetView">The type of the form set view.</typeparam>
        /// <typeparam name="TFormView">The type of the form view.</typeparam>
        /// <typeparam name="TSheetView">The type of the sheet view.</typeparam>
        /// <param name="f">The form.</param>
        /// <returns>The agency from the form master.</returns>
        protected string GetAgency<TFormsetView, TFormView, TSheetView>(IFormViewModel<TFormsetView, TFormView, TSheetView> f)
                where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
                where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>, IInternalViewModel
                where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView> => GetMasterDescriptor(f).GetAgencyName();

        /// <summary>
        /// Gets if the form is a client document from the master context.
        /// </summary>
        /// <param name="descriptor">The form master descriptor.</param>
        /// <returns>True if the mast descriptor should be considered a client document, else false.</returns>
        protected static bool GetFormIsClientDoc(IFormMasterDescriptor descriptor) =>
            descriptor.Metadata.HasValue(FormMasterMetadata.FormIsClientDocument)
            && descriptor.Metadata.GetValue(FormMasterMetadata.FormIsClientDocument).AsInt32 == 1;

        /// <summary>
        /// Gets the index of the group name.
        /// </summary>
        /// <param name="groupName">The group name.</param>
        /// <returns>The index of the group.</returns>
        protected static int GetGroupNameIndex(string groupName)
        {
            // The index gives the order of the groups, with client documents first and federal
            // attachments for state last. The case strings must match the names built by
            // GetGroupName exactly, or the group falls to the default. For example, agency "State"
            // with Statements builds "State Statements", which is index 5.
            switch (groupName)
            {
                case "Client Documents":
                    return 0;
                case "Federal Forms":
                    return 1;
                case "Federal Statements":
                    return 2;
                case "Federal Worksheets":
                    return 3;
                case "State Forms":
                    return 4;
                case "State Statements":
                    return 5;
                case "State Worksheets":
                    return 6;
                case "Local Forms":
                    return 7;
                case "Local Statements":
                    return 8;
                case "Local Worksheets":
                    return 9;
                case "Federal Attachments for State":
                    return 10;
                // Unknown names, including agencies other than Federal, State and Local, sort with
                // Federal Forms at index 1 rather than at the end.
                default:
                    return 1;
            }
        }

        protected static string GetGroupName(string agency, PrintGroupCategory groupCategory)
        {
            string groupName;
            // Reports and Worksheets share one group name, so report pages print among the
            // agency's worksheets. Client Documents and Federal Attachments for State do not
            // include the agency, so every agency maps to the same single group for them.
            switch (groupCategory)
            {
                case PrintGroupCategory.ClientDocuments:
                    groupName = "Client Documents";
                    break;
                case PrintGroupCategory.Statements:
                    groupName = "{0} Statements".FormatWith(agency);
                    break;
                case PrintGroupCategory.Reports:
                case PrintGroupCategory.Worksheets:
                    groupName = "{0} Worksheets".FormatWith(agency);
                    break;
                case PrintGroupCategory.FederalAttachmentsForState:
                    groupName = "Federal Attachments for State";
                    break;
                // Forms and any category not listed here get the agency's Forms group. For
                // example, "Federal" gives "Federal Forms".
                default: // Forms
                    groupName = "{0} Forms".FormatWith(agency);
                    break;
            }

            return groupName;
        }

        /// <summary>
        /// Gets the print group category.
        /// </summary>
        /// <param name="pageCategory">The page category.</param>
        /// <param name="isClientDoc">if set to <c>true</c> [is client document].</param>
        /// <returns>Print group category.</returns>
        protected static PrintGroupCategory GetGroupCategory(PageCategory pageCategory, bool isClientDoc)
        {
            // Client documents go to ClientDocuments except their Report and Statement pages,
            // which stay in the agency's Worksheets and Statements groups. With isClientDoc set, a
            // Form page becomes ClientDocuments, while a Statement page still becomes Statements.
            if (isClientDoc && !pageCategory.Equals(PageCategory.Report) && !pageCategory.Equals(PageCategory.Statement))
            {
                return PrintGroupCategory.ClientDocuments;
            }

            // Any category not named here, including Form, falls back to Forms.
            switch (pageCategory)
            {
                case PageCategory.Statement:
                    return PrintGroupCategory.Statements;
                case PageCategory.Report:
                case PageCategory.Worksheet:
                    return PrintGroupCategory.Worksheets;
                default:
                    return PrintGroupCategory.Forms;
            }
        }

        /// <summary>
        /// A form without nickname metadata yields an empty string, never null. The bookmark
        /// helpers below test for this with IsNullOrEmpty.
        /// </summary>
        protected static string GetNickName(IForm form) =>
            ((IHasMetadata)form).Metadata.HasValue(StandardRuntimeMetadata.Nickname)
            ? ((IHasMetadata)form).Metadata[StandardRuntimeMetadata.Nickname].AsString : string.Empty;

        /// <summary>
        /// Gets the bookmark parent for a form.
        /// </summary>
        /// <param name="nickName">The form nickname.</param>
        /// <param name="formName">The form name.</param>
        /// <param name="groupCategory">The group category of the print item.</param>
        /// <returns>The PDF output name for the form.</returns>
        private static string GetBookmarkParent(string nickName, string formName, PrintGroupCategory groupCategory)
        {
            // All federal attachments for state share one parent bookmark, rather than one parent
            // per form.
            if (groupCategory == PrintGroupCategory.FederalAttachmentsForState) { return "Federal Attachments for State"; }
            // For example, form "1040" with nickname "Spouse" gives "1040 : Spouse". With no
            // nickname the parent is just "1040".
            return nickName.IsNullOrEmpty() ? formName : $"{formName} : {nickName}";
        }

        private static string GetBookmarkTitle(string printName, string nickName, string formName, PrintGroupCategory groupCategory)
        {
            // Federal attachments for state have no per-form parent, so the title carries the form
            // name and nickname. For example, "1040", "Spouse" and "Page 1" give "1040 : Spouse
            // Page 1", and with no nickname "1040 Page 1".
            if (groupCategory == PrintGroupCategory.FederalAttachmentsForState)
            {
                return nickName.IsNullOrEmpty() ? $"{formName} {printName}" : $"{formName} : {nickName} {printName}";
            }

            // In every other group, the parent bookmark already names the form, so the title is
            // just the print name.
            return printName;
        }

        /// <summary>
        /// Creates the printable item of one print area of a sheet: a <see cref="MultiPagePrintableSheet"/>
        /// rendered by the extractor's renderer and bookmarked under its form, which the print context
        /// may swap for a cycling item. The master's watermark travels as the page's unapproved text;
        /// each copy sets its own watermark on the items it prints.
        /// </summary>
        private IPrintableItemBase CreatePrintableItem<TFormsetView, TFormView, TSheetView>(
                ISheetViewModel<TFormsetView, TFormView, TSheetView> sheetView,
                ISheetPrintArea sheetArea,
                string printName,
                string nickName,
                string formName,
                PrintGroupCategory groupCategory,
                FormAgencyLevel agencyLevel,
                string alertStatus,
                DuplexPrintOption duplexPrintOption,
                string watermark,
                bool isWatermarkClientDisable,
                bool printCellsWithoutZeros,
                bool shouldPrint,
                IPrintContext context)
                where TFormsetView : IFormsetViewModel<TFormsetView, TFormView, TSheetView>
                where TFormView : class, IFormViewModel<TFormsetView, TFormView, TSheetView>, IInternalViewModel
                where TSheetView : class, ISheetViewModel<TFormsetView, TFormView, TSheetView>
        {
            var form = sheetView.FormView.Form;
            var item = new MultiPagePrintableSheet(sheetView.DataSourceContext,
                                                   sheetArea,
                                                   printName,
                                                   _renderer,
                                                   form,
                                                   agencyLevel,
                                                   PageCategoryResolver.GetPageCategory(sheetArea),
                                                   groupCategory,
                                                   shouldPrint,
                                                   sheetView,
                                                   duplexPrintOption,
                                                   new Lazy<IEnumerable<WatermarkElement>>(() => sheetView.GetWaterMarks().ToList()),
                                                   nickName,
                                                   !isWatermarkClientDisable,
                                                   printCellsWithoutZeros,
                                                   alertStatus != ",1,")
            {
                BookmarkData = new BookmarkData
                {
                    Title = GetBookmarkTitle(printName, nickName, formName, groupCategory),
                    ParentTitle = GetBookmarkParent(nickName, formName, groupCategory)
                }
            };

            return context.ResolvePrintItemType(form, GetMasterDescriptor(form.MasterId), item, printName, sheetArea);
        }
    }
}
