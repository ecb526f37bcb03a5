/*
 * Connects an inspector command console and its tool tabs to one formset at a time. The
 * constructor builds the shared command context, attaches the output redirector and the command
 * presenter, and adds the tool tabs. Setting FormsetViewModel disposes the previous formset's
 * subscriptions and clears the context. It then fills the context, the watch list and the tools
 * from the new formset and subscribes to active-cell, recalculation and inspector-error streams,
 * each callback posted to the window's dispatcher. OnClosed detaches what the constructor attached
 * and disposes those subscriptions.
 */
using System;
using System.Data;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using Sollavo.Runtime.Controls.Diagnostics.InspectorTools;
using Sollavo.Runtime.Controls.Diagnostics.InspectorTools.CalcRegressionDiff;
using Sollavo.Runtime.Controls.Diagnostics.InspectorTools.FormulaParserTool;
using Sollavo.Runtime.Controls.Diagnostics.InspectorTools.ScratchPadTool;
using Sollavo.Runtime.Structure.Forms.Common;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Controls.Diagnostics
{
    /// <summary>
    /// The developer's window onto a formset: the inspector console and its output, the watches,
    /// calculation timings, the scratch pad, the formula parser and the calc regression diff.
    /// </summary>
    public partial class FormsetDataInspectorWindow : Window
    {
        /// <summary>
        /// The commands read the formset, inspector and output from this shared context;
        /// AttachFormset clears it and fills it again for each formset.
        /// </summary>
        private readonly InspectorCommandContext _context = new InspectorCommandContext();
        private readonly InspectorCommandProcessorPresenter _presenter;
        private readonly IOutputRedirector _outputRedirector;
        private readonly CalcStatsTab _calcStatsTab;
        private readonly ScratchPadViewModel _scratchPadViewModel = new ScratchPadViewModel();
        private readonly FormulaParserTab _formulaParserTab;
        private readonly ArrayViewerTab _arrayViewerTab;
        private readonly CalcRegressionDiffViewModel _regressionViewModel;
        private IFormsetViewModel _formsetViewModel;
        /// <summary>
        /// Starts as an empty disposable so that AttachFormset can dispose it unconditionally on
        /// its first call.
        /// </summary>
        private IDisposable _formsetSubscriptions = Disposable.Empty;

        public FormsetDataInspectorWindow()
        {
            InitializeComponent();

            // The output tab's window serves both as the command output display and as the console
            // redirector; each direct cast throws if it does not implement that interface.
            var output = OutputTab.GetOutputWindow();
            _context.Output = (ICommandOutputDisplay)output;
            // What the commands print to the console (help does) goes to the output tab while the
            // window is open.
            _outputRedirector = (IOutputRedirector)output;
            _outputRedirector.Attach();
            // Presenter and context refer to each other, so both links are set before Attach
            // starts reading commands from CommandInput.
            _presenter = new InspectorCommandProcessorPresenter(CommandInput) { Context = _context };
            _context.CommandProcessor = _presenter;
            _presenter.IntellisenseGathered += ShowIntellisense;
            _presenter.Attach();

            _calcStatsTab = new CalcStatsTab(this);
            Tabs.Items.Add(_calcStatsTab);

            _scratchPadViewModel.SelectedItemChanged += ScratchPadSelectionChanged;
            Tabs.Items.Add(new ScratchPadTab(_scratchPadViewModel, this));

            _formulaParserTab = new FormulaParserTab { Header = "Formula Parser" };
            Tabs.Items.Add(_formulaParserTab);

            _arrayViewerTab = new ArrayViewerTab { Header = "Array Viewer" };
            Tabs.Items.Add(_arrayViewerTab);

            // The regression view model starts with nothing to compare; AttachFormset hands it
            // each formset.
            _regressionViewModel = new CalcRegressionDiffViewModel(null, null);
            Tabs.Items.Add(new TabItem { Header = "Calc Regression", Content = new CalcRegressionDiffView(_regressionViewModel) });

            CommandInput.Focus();
        }

        /// <summary>
        /// The formset being inspected. Setting it gives the formset view model an inspector if it
        /// has none and points every tool at it.
        /// </summary>
        public IFormsetViewModel FormsetViewModel
        {
            get { return _formsetViewModel; }
            set
            {
                // Setting the same instance again is ignored, so its subscriptions are not torn
                // down and rebuilt.
                if (_formsetViewModel == value)
                    return;

                _formsetViewModel = value;
                AttachFormset(value);
            }
        }

        private void AttachFormset(IFormsetViewModel formsetViewModel)
        {
            // The old formset is detached before the null check, so setting null leaves an empty
            // context and no watch list or subscriptions.
            _formsetSubscriptions.Dispose();
            _formsetSubscriptions = Disposable.Empty;
            _context.Clear();
            WatchList.ItemsSource = null;

            if (formsetViewModel == null)
                return;

            var formset = formsetViewModel.Formset;
            // An inspector is only created when the view model has none; a formset that is not
            // IHasFormsetInspector leaves it null, and then the watch list stays empty and context
            // resolution and error output are skipped.
            if (formsetViewModel.Inspector == null)
                formsetViewModel.Inspector = (formset as IHasFormsetInspector)?.GetInspector();
            var inspector = formsetViewModel.Inspector;

            _context.FormsetViewModel = formsetViewModel;
            _context.Formset = formset;
            _context.Inspector = inspector;

            // Evaluations start in the sheet of the active cell; set-context changes it.
            var sheet = formsetViewModel.ActiveCellView?.Cell?.Sheet;
            // ResolveContext needs both the form key and the sheet name, so without an active cell
            // the context is left unresolved.
            if (inspector != null && sheet != null)
                _context.ResolveContext(sheet.Form.FormKey, sheet.Name);

            WatchList.ItemsSource = inspector?.Watches;

            _scratchPadViewModel.FormsetViewModel = formsetViewModel;
            _formulaParserTab.FormsetViewModel = formsetViewModel;
            // Shows the current active cell's formula once; the subscription below follows later
            // changes.
            ShowActiveCellFormula(formsetViewModel.ActiveCellView);

            var subscriptions = new CompositeDisposable
            {
                formsetViewModel.ActiveCellViewChanged.Subscribe(cell => Dispatcher.BeginInvoke(new Action(() => ShowActiveCellFormula(cell))))
            };
            if (formset != null)
                subscriptions.Add(formset.Recalculated.Subscribe(_ => Dispatcher.BeginInvoke(new Action(() => _calcStatsTab.Update(true)))));
            if (inspector != null)
                subscriptions.Add(inspector.Error.Subscribe(message => Dispatcher.BeginInvoke(new Action(() => _context.Output?.WriteLine(message)))));
            // Kept as one CompositeDisposable so the next attach or the window's close disposes
            // them together.
            _formsetSubscriptions = subscriptions;

            // With no baseline loaded yet this only records the live formset as the comparison.
            _ = _regressionViewModel.LoadComparison(formset);
        }

        /// <summary>
        /// Once the formula parser shows a formula it follows the active cell by itself, so it is
        /// only given a cell while it has none.
        /// </summary>
        private void ShowActiveCellFormula(IActiveCellViewModel activeCellView)
        {
            if (_formulaParserTab.Content is FormulaParserView)
                return;

            var cell = activeCellView?.Cell;
            // Only a calculated cell has a formula worth parsing; other cells leave the tab as it
            // is.
            if (cell != null && cell.IsCalculated)
                _formulaParserTab.UpdateActiveElement(cell, cell.Formula);
        }

        private void ScratchPadSelectionChanged(object sender, EventArgs<IUniformId> e)
        {
            var item = _scratchPadViewModel.SelectedItem;
            // A selection with no cell or an empty formula leaves the formula parser unchanged.
            if (item?.Cell != null && !string.IsNullOrEmpty(item.Formula))
                _formulaParserTab.UpdateActiveElement(item.Cell, item.Formula);
        }

        private void ShowIntellisense(object sender, IntellisenseEventArgs e)
        {
            // Copied to a list so the list box keeps the entries of this event.
            IntellisenseList.ItemsSource = e.Entries.ToList();
            // The list is hidden while there is nothing to suggest.
            IntellisenseList.Visibility = e.HasEntries ? Visibility.Visible : Visibility.Collapsed;
        }

        private void IntellisenseList_OnMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (!(IntellisenseList.SelectedItem is string entry))
                return;

            // The entry is appended with a trailing space and the caret moved to the end, so
            // typing continues after it.
            CommandInput.Text += entry + " ";
            CommandInput.CaretIndex = CommandInput.Text.Length;
            CommandInput.Focus();
        }

        private void WatchList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Cleared so the array viewer does not keep showing a property of the previously
            // selected watch.
            _arrayViewerTab.Update(null);
        }

        private void WatchPropertyList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An array property opens in the array viewer.
            if (WatchPropertyList.SelectedItem is InspectorWatchItemProperty property && property.Value is DataTable)
            {
                _arrayViewerTab.Update(property);
                // Switches to the array viewer so the opened table is shown at once.
                Tabs.SelectedItem = _arrayViewerTab;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Undoes the constructor's attaches and the formset subscriptions, so the closed
            // window takes no more commands, console output or stream callbacks.
            _presenter.Detach();
            _outputRedirector.Detach();
            _formsetSubscriptions.Dispose();
            _scratchPadViewModel.OnClosing();
            base.OnClosed(e);
        }
    }
}
