/*
 * Sends forms to the printer through a lazily created print service in three ways: a chosen list
 * of forms, a whole formset through a print dialog, or a single sheet page. It also hooks the
 * application-wide Print command and the change-printer dialog. Each job's pages come from an area
 * extractor or from per-area sheets, built into a paginator and a PrintJob. The service's Printing
 * and PrintingCompleted events pass each job through the ranked job processors. Resources made for
 * a job are disposed once its completion or cancel callbacks run, or at once when nothing was
 * printed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;
using Sollavo.Core;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.Core.Model;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.Forms;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Infrastructure.Services;
using Sollavo.IntelliForms.Printing.Cycling;
using Sollavo.IntelliForms.Printing.Cycling.CycleManagement;
using Sollavo.IntelliForms.Printing.UI;
using Sollavo.IntelliForms.Printing.ViewModels;
using Sollavo.Runtime.Forms;
using Sollavo.Runtime.Presentation;
using Sollavo.Runtime.Presentation.Layout;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.Services;
using Sollavo.Runtime.Printing.UI;
using Sollavo.Runtime.Printing.ViewModels;
using Sollavo.Runtime.Structure.Forms;
using Sollavo.Runtime.Structure.Forms.Masters;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Sollavo.Runtime.UI.ViewModel.Sheet.Elements;
using Sollavo.Taxes.Structure.Forms.Masters;
using Sollavo.Runtime.Windows;

namespace Sollavo.IntelliForms.Printing.Services;

public class PrintHelper : IFormPrinter
{
    private readonly Lazy<IPrintServices> _printServices;
    private readonly Lazy<IMultiYearFormMasterRepository> _formMasterRepository;
    private readonly Lazy<IPrintPreferences> _printPreferences;
    private readonly IQueueManager _queueManager;
    /// <summary>
    /// Sorted ascending by Rank. Pre-processing and processing walk this order, and post-processing
    /// walks it in reverse.
    /// </summary>
    private readonly IEnumerable<IPrintJobProcessor> _printJobProcessors;

    public DelegateCommand<string> ChangePrinterCommand { get; private set; }

    public IPrintServices PrintServices => _printServices.Value;

    public PrintHelper(
        Lazy<IPrintServices> printServices, 
        Lazy<IMultiYearFormMasterRepository> formMasterRepository,
        Lazy<IPrintPreferences> printPreferences, 
        IQueueManager queueManager, 
        Lazy<IActiveFormsetViewModelProvider> activeFormsetViewModelProvider, 
        IEnumerable<Lazy<IPrintJobProcessor>> printJobProcessors)
    {
        // The wrapper attaches the event handlers the first time the service is used. Every access
        // goes through this one Lazy, so the handlers are attached once per helper.
        _printServices = new Lazy<IPrintServices>(() =>
        {
            var printService = printServices.Value;
            printService.Printing += OnPrintServicePrinting;
            printService.PrintingCompleted += OnPrintServicePrintingComplete;
            return printService;
        });
        _formMasterRepository = formMasterRepository;
        _printPreferences = printPreferences;
        _queueManager = queueManager;
        // Each lazy processor is resolved here, while sorting on Rank, so every processor is built
        // when the helper is built.
        _printJobProcessors = printJobProcessors.OrderBy(p => p.Value.Rank).Select(p => p.Value).Memoize();

        ChangePrinterCommand = new DelegateCommand<string>(ChangePrinterExecute);
        // Binds ApplicationCommands.Print on the UIElement class, so a Print command raised from
        // any element in the application runs MenuPrint_Executed.
        CommandManager.RegisterClassCommandBinding(typeof(UIElement),
            new CommandBinding(ApplicationCommands.Print, MenuPrint_Executed));
        return;

        // The command parameter, when it is a string, names the menu category in the usage metric.
        // The await takes the first formset the ActiveFormset observable produces, and that
        // formset is printed through the dialog.
        async void MenuPrint_Executed(object sender, ExecutedRoutedEventArgs args)
        {
            var categoryName = args.Parameter as string ?? "Unknown";
            using (new MenuUsageMetric("{0} - Print".FormatWith(categoryName), "TaxManager"))
            {
                var formsetViewModel = await activeFormsetViewModelProvider.Value.ActiveFormset.FirstAsync();
                PrintFormset(formsetViewModel);
            }
        }
    }

    /// <summary>
    /// Returns without printing when the list is empty or the first form has no formset. All forms
    /// must share one master year, because Single throws when there are none or several.
    /// </summary>
    public void PrintForms(string printDocumentName, IEnumerable<IIfFormViewModel> forms)
    {
        var formsToPrint = forms.ToList();
        if (!formsToPrint.Any())
            return;

        var firstForm = formsToPrint.FirstOrDefault();
        var formset = firstForm?.FormsetView.Formset;
        if (formset == null)
            return;

        var uniqueFormYears = formsToPrint.Select(f => f.Form.MasterId.Year).Distinct();
        var year = uniqueFormYears.Single();

        var extractor = new CustomPrintableAreaExtractor(
            StaticSheetRenderer.Default,
            _formMasterRepository.Value.GetRepository(year),
            _printPreferences.Value);

        var printPageResolver = new PrintPageResolver();
        var printContext = new PrintContext(formset, new CycleManagerResolver(),
            f => firstForm.FormsetView.GetFormView(f.FormKey).SheetViews.Select(s => s.Presentation), null);

        // Groups are flattened one level, and only items in the Form and SchedulesForm categories
        // are kept. Any other category, such as a group header, is dropped.
        var printableItems = extractor.GetPrintableItems(formsToPrint, printPageResolver.ShouldPrint, printContext, null)
            .SelectMany(i => i is PrintableItemGroup pg ? pg.Items : new[] { i })
            .Where(i => i.GroupCategory == PrintGroupCategory.Form || i.GroupCategory == PrintGroupCategory.SchedulesForm);

        // The cleaned name serves as the paginator's document name, the job title and the job
        // name.
        var documentName = printDocumentName.RemoveNonAlphaNumericCharactersAndWhiteSpaces();
        var paginator = new PrintableItemPaginator(
            printContext.PrintableItemOrganizer.Organize(printableItems), documentName, true);

        var printJob = new PrintJob
        {
            DocumentPaginator = paginator,
            PrintDevice = _printServices.Value.GetApplicationDevice(),
            RequiresSynchronousWrite = false,
            TitleOfPrintJob = documentName,
            PrintedReturn = formset.Formset,
            PrintJobName = documentName
        };
        printJob.PrintDevice.AllowAutosize = true;

        // The job runs without blocking. Both callbacks dispose the print context: the first also
        // disposes the cancelled job, and the second disposes this job.
        _printServices.Value.PrintJobsAsync(new List<IPrintJob> { printJob }, CancellationToken.None,
            cancelledJob =>
            {
                printContext.Dispose();
                ((IDisposable)cancelledJob).Dispose();
            }, () =>
            {
                printContext.Dispose();
                printJob.Dispose();
            });
    }

    /// <summary>
    /// The print dialog is modal, and printing starts from its Print event. State is shared through
    /// local variables. Sheets stay locked and the context and view model stay alive until every
    /// job has called back, printing is cancelled, or the dialog closes with nothing sent.
    /// </summary>
    public void PrintFormset(IIfFormsetViewModel formset)
    {
        var uniqueFormYears = formset.Formset.Forms.Select(f => f.MasterId.Year).Distinct();
        var year = uniqueFormYears.Single();
        var clientName = formset.Name;
        var extractor = new CustomPrintableAreaExtractor(StaticSheetRenderer.Default,
            _formMasterRepository.Value.GetRepository(year), _printPreferences.Value);

        var printers = _printServices.Value.GetLocalPrintDevices().ToArray();

        // completeCount counts finished jobs and totalCount counts the jobs sent. All disposables
        // are released when the two match, so with 3 jobs the third callback disposes them.
        var completeCount = 0;
        var totalCount = 0;

        var printPrefsItem = new PrintPreferencesItem();

        var printPageResolver = new PrintPageResolver();
        var disposables = new CompositeDisposable();

        // The context reads sheet presentations from this formset's own form views, so pages match
        // what is shown.
        var printContext = new PrintContext(formset.Formset, new CycleManagerResolver(),
            f => formset.GetFormView(f.FormKey).SheetViews.Select(s => s.Presentation), null);

        var viewModel = new PrintDialogViewModel(printers, _printServices.Value.GetApplicationDevice(),
            (itemsSelected, for_printer, ignorePrintDuplexOption) => new PrintableItemPaginator(itemsSelected, clientName, ignorePrintDuplexOption),
            printContext,
            printPrefsItem,
            () => extractor.GetPrintableItems(formset, printPageResolver.ShouldPrint, printContext)
                .Select(s => new PrintableItemViewModel(s, new PrintItemsSelectionResolver())));

        var syncLock = new object();
        Action printComplete = () =>
        {
            // Job callbacks may come from other threads, and the lock keeps the increment and the
            // compare together so disposal happens once.
            lock (syncLock)
            {
                completeCount++;
                if (completeCount == totalCount)
                    ThreadSafeDispose(disposables);
            }
        };

        EventHandler<EventArgs<IEnumerable<IPrintJob>>> printHandler = (s, e) =>
        {
            var printJobs = e.Data.ToList();
            // totalCount is set before the jobs are queued, so no callback can match completeCount
            // against a count of zero.
            totalCount = printJobs.Count;
            ExecutePrintPage(clientName, printJobs, j => printComplete(), () => ThreadSafeDispose(disposables));
        };

        viewModel.Print += printHandler;

        // Unhooks the Print event and disposes the view model if it is disposable. This runs with
        // the other disposables.
        var viewModelCleanup = Disposable.Create(() =>
        {
            viewModel.Print -= printHandler;
            (viewModel as IDisposable)?.Dispose();
        });

        Mouse.OverrideCursor = null;

        // Sheets are locked before the dialog opens, so their rendering stays frozen while pages
        // are extracted and printed.
        disposables.Add(LockSheetsForPrinting(formset));

        var dialog = new PrintDialog(viewModel)
        {
            Title = $"Print Forms for {clientName}",
            Owner = Application.Current.GetCurrentActiveWindow()
        };

        dialog.ShowDialog();

        // These are added after ShowDialog returns, because the dialog still uses the view model
        // and the context while it is open.
        disposables.Add(viewModelCleanup);
        disposables.Add(printContext);

        // If no job was sent, no callback will ever dispose the resources, so they are released
        // here. The same happens when no Application exists.
        if (totalCount == 0 || Application.Current == null)
            ThreadSafeDispose(disposables);
    }

    /// <summary>
    /// Prints one sheet on the application's default device, with the call blocking until it
    /// returns. It uses no dialog and no extractor, and formsetYear picks the master repository
    /// used to find the agency level.
    /// </summary>
    public void PrintPage(int formsetYear, string clientName, IFormViewModel formViewModel, ISheetViewModel page)
    {
        var form = formViewModel.Form;
        var isWatermarkClientDisable = form.GetWatermarkClientDisable();
        var printCellsWithoutZeros = _printPreferences.Value.PrintCellsWithoutZeros;
        IFormMasterRepository formMasterRepository = _formMasterRepository.Value.GetRepository(formsetYear);
        IFormMasterDescriptor formMasterDescriptor = formMasterRepository.GetDescriptorById(formViewModel.Form.MasterId);

        // One printable sheet is built per print area of the page.
        IEnumerable<MultiPagePrintableSheet> multiPagePrintableSheets = page.DataSourceContext.SheetPresentation.PrintAreas.Items.Select(a => new { PrintArea = a, PageCategory = PageCategoryResolver.GetPageCategory(a) }).Select(
           x => new MultiPagePrintableSheet(
               page.DataSourceContext, x.PrintArea, x.PrintArea.GetPrintName(page.ViewInfo.DisplayName), StaticSheetRenderer.Default, form,
               formMasterDescriptor.GetAgencyLevel(), x.PageCategory, PrintGroupCategory.Unknown, true, page, DuplexPrintOption.DuplexAllowed,
               new Lazy<IEnumerable<WatermarkElement>>(() => page.GetWaterMarks().ToList()), string.Empty, !isWatermarkClientDisable,
               printCellsWithoutZeros));

        // With no formset view model the title is empty after cleaning, while the job name keeps
        // clientName as passed.
        string formsetName = (page.FormsetViewModel != null ? page.FormsetViewModel.Name : string.Empty).RemoveNonAlphaNumericCharactersAndWhiteSpaces();
        var documentPaginator = new PrintableItemPaginator(multiPagePrintableSheets, formsetName, true);

        var printJob = new PrintJob
        {
            DocumentPaginator = documentPaginator,
            PrintDevice = _printServices.Value.GetApplicationDevice(),
            RequiresSynchronousWrite = false,
            TitleOfPrintJob = formsetName,
            PrintedReturn = formViewModel.Form.Formset,
            PrintJobName = clientName
        };
        printJob.PrintDevice.AllowAutosize = true;

        _printServices.Value.PrintJobs(new List<IPrintJob> { printJob });
    }

    /// <summary>
    /// Post-processing runs in reverse rank order, so the processor that pre-processed first
    /// finishes last. e.Cancel and each false result are combined with OR. Each processor sees the
    /// flag so far, so with three processors where the second returns false, the first one is told
    /// the job was cancelled.
    /// </summary>
    private void OnPrintServicePrintingComplete(object sender, PrintingEventArgs e)
    {
        Func<bool> processJob = () =>
        {
            var anyCancelled = e.Cancel;
            foreach (var printJobProcessor in _printJobProcessors.Reverse())
            {
                anyCancelled |= !printJobProcessor.PostProcess(e.Item, anyCancelled, e.ProgressViewModel);
            }

            return anyCancelled;
        };

        // With a callback the work runs on the thread pool, and the callback reports cancelled
        // when the task faulted or any processor cancelled. Without one, it runs on the raising
        // thread and the result is discarded.
        if (e.Callback != null)
        {
            Task.Factory.StartNew(processJob, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default)
                .ContinueWith(t => e.Callback(e, t.Exception != null || t.Result), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
        }
        else
        {
            processJob();
        }
    }

    private void OnPrintServicePrinting(object sender, PrintingEventArgs e)
    {
        var preProcessCancelled = false;
        // PreProcess runs on the UI thread through a blocking Invoke. The loop stops at the first
        // processor that returns false, and the later processors are not asked.
        System.Windows.Application.Current.Dispatcher.Invoke(() =>
        {
            foreach (var printJobProcessor in _printJobProcessors)
            {
                preProcessCancelled = !printJobProcessor.PreProcess(e.Item);
                if (preProcessCancelled)
                {
                    return;
                }
            }
        });

        if (preProcessCancelled)
        {
            // A job cancelled in pre-processing skips Process, and its callback, if there is one,
            // is told it was cancelled.
            e.Callback?.Invoke(e, true);
        }
        else
        {
            // Processing walks the ranked order with the same OR rule as post-processing, so a
            // single false return marks the whole job cancelled.
            Func<bool> processJob = () =>
            {
                var anyCancelled = e.Cancel;
                foreach (var printJobProcessor in _printJobProcessors)
                {
                    anyCancelled |= !printJobProcessor.Process(e.Item, anyCancelled, e.ProgressViewModel);
                }

                return anyCancelled;
            };

            if (e.Callback != null)
            {
                Task.Factory.StartNew(processJob, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default)
                    .ContinueWith(t => e.Callback(e, t.Exception != null || t.Result), CancellationToken.None, TaskContinuationOptions.None, TaskScheduler.Default);
            }
            else
            {
                processJob();
            }
        }

    }

    /// <summary>
    /// Every job gets the cleaned client name as its title, overriding any title set earlier, and
    /// autosize is turned on for its device. callback runs per finished job, and onCancel runs when
    /// printing is cancelled.
    /// </summary>
    private void ExecutePrintPage(string clientName, List<IPrintJob> printJobs, Action<IPrintJob> callback, Action onCancel)
    {
        printJobs.ForEach(j =>
        {
            j.TitleOfPrintJob = clientName.RemoveNonAlphaNumericCharactersAndWhiteSpaces();
            // Jobs sent to a printer for which IsMelrilixPrinter is true get the "BRASARENNextGen_"
            // prefix in their job name. Their title stays unchanged.
            j.PrintJobName = j.PrintDevice.IsMelrilixPrinter() ? $"BRASARENNextGen_{j.TitleOfPrintJob}" : j.TitleOfPrintJob;
            j.PrintDevice.AllowAutosize = true;
        });

        _printServices.Value.PrintJobsAsync(printJobs, CancellationToken.None, callback, onCancel);
    }

    private void ChangePrinterExecute(string source)
    {
        // source is expected as "category.feature". For example, "Menu.Toolbar" yields category
        // "Menu" and feature "Toolbar - Change Printer".
        var sourceData = source.Split('.');
        string feature = $"{"{0} - Change Printer".FormatWith(sourceData[1] ?? "Unspecified")}";
        string category = sourceData[0];

        using (new MenuUsageMetric(feature, category))
        {
            var changePrinterViewModel = new ChangePrinterViewModel(_printPreferences.Value, _queueManager);
            var changePrinterDialog = new ChangePrinterDialog(changePrinterViewModel)
            {
                Owner = Application.Current.GetCurrentActiveWindow()
            };
            Sollavo.Taxes.Help.SetHelpKeyword(changePrinterDialog, "Setting Global Print Options;F1-Print Setup Dialog");
            var result = changePrinterDialog.ShowDialog();
            // Settings are saved only when the dialog returns true. False or null leaves
            // preferences and the queue manager as they were.
            if (result == true)
            {
                changePrinterViewModel.SavePrintDeviceSettings();
                // After saving, the queue manager receives the per-device settings from
                // preferences, cast to a Dictionary.
                if (_printPreferences.Value.ChangePrinterSettings != null)
                    _queueManager.UpdateDeviceSettings((Dictionary<string, ChangePrinterSettings>)_printPreferences.Value.ChangePrinterSettings);
            }
        }
    }

    /// <summary>
    /// Only sheets that were not already locked are locked and recorded. The returned disposable
    /// unlocks just those, so locks held elsewhere stay in place.
    /// </summary>
    private static IDisposable LockSheetsForPrinting(IIfFormsetViewModel formsetViewModel)
    {
        var unlockedSheets = new List<IIfSheetViewModel>();
        var sheetViews = formsetViewModel.FormViews;
        if (sheetViews != null)
        {
            foreach (var sheet in sheetViews.SelectMany(formView => formView.SheetViews.Where(x => !x.LockRender)))
            {
                sheet.LockRender = true;
                try
                {
                    //If page is in edit mode when printing, commit any changes
                    if (sheet.EditingState == EditingState.Editing)
                    {
                        sheet.CommitEdit();
                    }
                }
                catch (Exception) { }

                unlockedSheets.Add(sheet);
            }
        }

        // The unlock runs on the UI thread. With no Application, nothing is unlocked on dispose.
        var returnDisposable = Application.Current == null ?
            Disposable.Empty :
            Disposable.Create(() => Application.Current.Dispatcher.Invoke(() => unlockedSheets.ForEach(x => x.LockRender = false)));

        return returnDisposable;
    }

    /// <summary>
    /// Dispatcher.Invoke blocks until the UI thread has run the dispose, so callbacks on pool
    /// threads return only after cleanup is done.
    /// </summary>
    private static void ThreadSafeDispose(IDisposable disposable)
    {
        // Can happen when we're not running in the context of an application.
        var currentApplication = Application.Current;
        if (currentApplication == null)
            disposable.Dispose();
        else
            currentApplication.Dispatcher.Invoke(new Action<IDisposable>(d => d.Dispose()), disposable);
    }
}
