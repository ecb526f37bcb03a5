/*
 * Backs the print dialog, which has a single copy item. The constructor shows a placeholder
 * "Loading..." tree at once, builds the real printable-item tree on a worker thread, and then
 * loads it into the copy item on the dispatcher of the thread that created the view model.
 * Property changes from the copy item are relayed as SomeCopiesToPrint notifications.
 * StartPrinting turns the copy's choices into up to two print jobs, one for a PDF printer and one
 * for the selected device, and raises Print with them. Dispose detaches the handler and disposes
 * the copy item.
 */
using Sollavo.IntelliForms.BaseModels;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Runtime.Printing.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Sollavo.IntelliForms.Printing.ViewModels
{
    public class PrintDialogViewModel : BaseModel, IDisposable
    {
        private readonly IEnumerable<IPrintDevice> _printers;
        private readonly Func<IEnumerable<IPrintableItemBase>, IPrintDevice, bool, IDocumentPaginator> _documentPaginatorSourceProvider;
        private readonly IPrintContext _printContext;
        private readonly PrintPreferencesItem _preferences;
        private readonly IfCopyItemViewModel _copyItemViewModel;
        private string _dialogTitle;
        private IfCopyItemViewModel _selectedCopyItem;

        /// <summary>
        /// Starts with an empty delegate, so raising Print needs no null check.
        /// </summary>
        public event EventHandler<EventArgs<IEnumerable<IPrintJob>>> Print = delegate { };

        /// <summary>
        /// True only when the copy is checked and at least one of its items is checked.
        /// CopyItemPropertyChanged raises its change notification.
        /// </summary>
        public bool SomeCopiesToPrint
        {
            get { return _copyItemViewModel.IsChecked && _copyItemViewModel.SomeItemsChecked; }
        }

        public IEnumerable<IfCopyItemViewModel> CopyItems
        {
            // Returns a new one-element array on each get.
            get { return new[] { _copyItemViewModel }; }
        }

        public IfCopyItemViewModel SelectedCopyItem
        {
            get { return _selectedCopyItem; }
            set
            {
                _selectedCopyItem = value;
                OnPropertyChanged();
            }
        }

        public string DialogTitle
        {
            get { return _dialogTitle; }
            set
            {
                _dialogTitle = value;
                OnPropertyChanged();
            }
        }

        public new string MainHelpTopic
        {
            get { return "Printing Forms"; }
        }

        /// <summary>
        /// defaultPrinter must not be null, because its DisplayName is read below.
        /// </summary>
        public PrintDialogViewModel(IPrintDevice[] printers,
                                    IPrintDevice defaultPrinter,
                                    Func<IEnumerable<IPrintableItemBase>, IPrintDevice, bool, IDocumentPaginator> documentPaginatorSourceProvider,
                                    IPrintContext printContext,
                                    PrintPreferencesItem preferences,
                                    Func<IEnumerable<PrintableItemViewModel>> printableItemsProvider)
        {
            _printers = printers;
            _documentPaginatorSourceProvider = documentPaginatorSourceProvider;
            _printContext = printContext;
            _preferences = preferences;

            // The placeholder root lets the dialog bind and render before the real items exist.
            var loadingItem = new PrintableItemViewModel(new PrintableItemGroup("Loading..."), 
                    Enumerable.Empty<PrintableItemViewModel>());
            var placeholderRootVm = new PrintableItemViewModel(new PrintableItemGroup("Root"), new []{ loadingItem });

            _copyItemViewModel = new IfCopyItemViewModel(new PrintCopyItem("Print Forms"),
                                                          "Print Forms",
                                                          printers,
                                                          defaultPrinter.DisplayName,
                                                          placeholderRootVm);
            // The handler is attached before the flags below are set, so their change
            // notifications already reach CopyItemPropertyChanged.
            _copyItemViewModel.PropertyChanged += CopyItemPropertyChanged;
            _copyItemViewModel.PrintToDevice = true;
            _copyItemViewModel.ShowForms = true;
            _copyItemViewModel.ShowStatements = true;
            _copyItemViewModel.ShowWorksheets = true;

            // Captured on the constructing thread, so the worker can marshal the final load back
            // to it.
            var mainDispatcher = Dispatcher.CurrentDispatcher;
            
            // If the provider throws, this task faults, the placeholder stays in place and
            // IsLoaded is never set.
            Task.Run(() =>
                     {
                         var rootPrintableItemVm = new PrintableItemViewModel(new PrintableItemGroup("Root", true, false),
                                 printableItemsProvider().ToList());

                         // Runs on the worker thread, and the callback passed here ignores its
                         // arguments.
                         _copyItemViewModel.SynchronizeCopyItems(rootPrintableItemVm, null, (args) => { });
                         // Top-level children are expanded before the tree is handed to the UI.
                         rootPrintableItemVm.Children.ForEach(c => c.IsExpanded = true);

                         // Invoke is synchronous, so the worker waits until the load has finished
                         // on the UI thread.
                         mainDispatcher.Invoke(() =>
                         {
                             // IfCopyItemViewModel's own LoadCopyItems runs here, and it also
                             // installs the category filter.
                             _copyItemViewModel.LoadCopyItems(rootPrintableItemVm);
                             _copyItemViewModel.IsLoaded = true;
                         });
                     });
        }

        private void CopyItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // "PrintToPaperlessPlus" is matched by its literal name, because it is not a member
            // named here.
            if (e.PropertyName.Equals(nameof(CopyItemViewModel.SomeItemsChecked)) ||
                e.PropertyName.Equals(nameof(CopyItemViewModel.IsChecked)) ||
                e.PropertyName.Equals(nameof(CopyItemViewModel.PrintToDevice)) ||
                e.PropertyName.Equals(nameof(CopyItemViewModel.PrintToPdf)) ||
                e.PropertyName.Equals(nameof(CopyItemViewModel.UploadToClientPortal)) ||
                e.PropertyName.Equals("PrintToPaperlessPlus"))
            {
                OnPropertyChanged(nameof(SomeCopiesToPrint));
            }

            // Checking a copy makes it the selected copy. Unchecking it leaves SelectedCopyItem
            // unchanged.
            if (e.PropertyName.Equals(nameof(CopyItemViewModel.IsChecked)))
            {
                var copyItem = sender as IfCopyItemViewModel;
                if (copyItem != null && copyItem.IsChecked)
                {
                    SelectedCopyItem = copyItem;
                }
            }
        }

        public void StartPrinting()
        {
            // The jobs are built before Print is raised. If nothing qualifies, Print is still
            // raised with an empty list.
            var printJobs = CreatePrintJobs();
            Print(this, new EventArgs<IEnumerable<IPrintJob>>(printJobs));
        }

        private IEnumerable<IPrintJob> CreatePrintJobs()
        {
            var result = new List<IPrintJob>();

            if (_copyItemViewModel.PrintToPdf)
            {
                // The PDF job is created only if some device passes IsBRASARENPdfPrinter;
                // otherwise the PrintToPdf choice is skipped.
                var pdfPrinter = _printers.FirstOrDefault(device => device.IsBRASARENPdfPrinter());
                if (pdfPrinter != null)
                {
                    // AllowAutosize is set on the device instance itself, before the job is
                    // created.
                    pdfPrinter.AllowAutosize = true;

                    // Passing true tells the paginator provider to ignore the duplex option for
                    // the PDF job.
                    result.Add(CreateJob(_copyItemViewModel, pdfPrinter, true));
                }
            }

            // The PDF job, when present, always comes before the device job.
            if (_copyItemViewModel.PrintToDevice && _copyItemViewModel.SelectedDevice != null)
            {
                _copyItemViewModel.SelectedDevice.AllowAutosize = true;
                result.Add(CreateJob(_copyItemViewModel, _copyItemViewModel.SelectedDevice, false));
            }

            return result;
        }

        /// <summary>
        /// The paginator is built right away from the items checked at this moment. The copy's
        /// custom watermark for this device is applied to each item.
        /// </summary>
        private IPrintJob CreateJob(CopyItemViewModel copyItemVm, IPrintDevice printCopyToDevice, bool ignorePrintDuplexOption)
        {
            return new PrintJob
                   {
                       CopyName             = copyItemVm.CopyItem.Name,
                       PrintDevice          = printCopyToDevice,
                       DocumentPaginator    = _documentPaginatorSourceProvider(GetPrintableItems(copyItemVm, copyItemVm.CopyItem.GetCustomWatermark(printCopyToDevice)), printCopyToDevice, ignorePrintDuplexOption),
                       Settings = GetPrintSettings(copyItemVm),
                       PrintContext = _printContext,
                       PrintedReturn        = _printContext.Formset
                    };
        }

        private IEnumerable<IPrintableItemBase> GetPrintableItems(CopyItemViewModel copyItem, LayedOutTextWatermark customWatermark)
        {
            var result = new List<IPrintableItemBase>();

            // The separator page is placed ahead of the checked items and also receives the
            // watermark. Their final order is set by the organizer.
            if (_preferences.PrintSeparatorPagePerCopy)
            {
                result.Add(new PrintSeparatorPage(copyItem.CopyName, "", Sollavo.Runtime.Presentation.FormAgencyLevel.All));
            }

            return _printContext.PrintableItemOrganizer.Organize(result.Concat(GetItemsToBePrinted(copyItem.CopyItems)).Select(p => p.SetCustomWatermark(customWatermark)));
        }

        /// <summary>
        /// Recursive walk: an item whose IsChecked is false adds nothing, and a checked or
        /// indeterminate (null) item with no children adds itself. Any other item recurses into
        /// ChildrenView, which holds only the children the filter lets through. Example: an
        /// indeterminate group with checked A and unchecked B yields [A]. A group whose children
        /// are all filtered out yields nothing.
        /// </summary>
        private static IEnumerable<IPrintableItemBase> GetItemsToBePrinted(IEnumerable<PrintableItemViewModel> printableItemViewModels)
        {
            return printableItemViewModels.SelectMany(item => item.IsChecked == false ? Enumerable.Empty<IPrintableItemBase>()
                                                                                      : item.Children.Count <= 0
                                                                                          ? new List<IPrintableItemBase> {item.Item}
                                                                                          : GetItemsToBePrinted(item.ChildrenView.OfType<PrintableItemViewModel>()));
        }

        private static IPrintSettings GetPrintSettings(CopyItemViewModel copyItemVm)
        {
            // Duplex is requested only when the option is both checked and enabled.
            return new PrinterSettings
                   {
                       NumberOfCopies = copyItemVm.Copies,
                       PrintDuplex = copyItemVm.IsDuplexChecked && copyItemVm.IsDuplexEnable
                   };
        }

        public void Dispose()
        {
            // The handler is removed before the copy item is disposed, so no late notification
            // reaches this view model.
            _copyItemViewModel.PropertyChanged -= CopyItemPropertyChanged;
            _copyItemViewModel.Dispose();
        }
    }
}
