/*
 * Adds a "Print Alignment" toolbar button that is visible only on sheets whose form has a true
 * PRAlign cell and that are either record based or among the form's alignment pages. Clicking it
 * creates a print-alignment presenter for the active form and sheet; a second click while one is
 * open resumes it instead of creating another. The presenter runs with a cancellation token that
 * is cancelled when the selected manager or the active form changes or when the plugin is
 * disposed. Only when it completes without cancellation is the user asked whether to save the
 * adjustments. Alignment page headers are cached per form master id.
 */
namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions {
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Reactive.Disposables;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using BaseModels.Extensions;
    using Core.Diagnostics.Metrics.EventMetrics;
    using Infrastructure.Interfaces;
    using BaseModels.Interfaces;
    using BaseModels.Interfaces.Forms;
    using PrintAlignment;
    using Runtime.Controls.UI;
    using Runtime.Structure.Forms;
    using Runtime.Structure.Forms.Common;
    using Runtime.Structure.Forms.Masters;
    using Runtime.UI.ViewModel;
    using Runtime.UI.ViewModel.Sheet;
    using static BaseModels.UI.SimpleMessageBox;

    #endregion

    [Export("TaxManager", typeof (IPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PrintAlignmentPlugin : IPlugin {
        #region Fields

        private readonly IPrintAlignmentSaver _printAlignmentSaver;
        private readonly IMessagePresenter _messagePresenter;
        /// <summary>
        /// Lazy, so the factory is only resolved when a dialog is first opened.
        /// </summary>
        private readonly Lazy<IPrintAlignmentPresenterFactory> _printAlignmentPresenterFactory;

        /// <summary>
        /// Filled on the first check of a non-record-based sheet of each form master and never
        /// cleared, so later sheets of the same master reuse the list.
        /// </summary>
        private readonly Dictionary<FormMasterId, IList<string>> _alignPages =
            new Dictionary<FormMasterId, IList<string>>();

        private IOpenedClientInfo _clientInfo;
        /// <summary>
        /// Both this and _presenterCancellation are non-null only while a dialog is in progress and
        /// are cleared together when it ends.
        /// </summary>
        private IPrintAlignmentPresenter _activePresenter;
        private CancellationTokenSource _presenterCancellation;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public PrintAlignmentPlugin(
            IPrintAlignmentSaver printAlignmentSaver,
            IMessagePresenter messagePresenter,
            Lazy<IPrintAlignmentPresenterFactory> printAlignmentPresenterFactory) {
            _printAlignmentSaver = printAlignmentSaver;
            _messagePresenter = messagePresenter;
            _printAlignmentPresenterFactory = printAlignmentPresenterFactory;
        }

        #endregion

        #region Interface Implementations

        #region IPlugin

        public IDisposable Initialize(IPluginHost host) {
            _clientInfo = host.Resolve<IOpenedClientInfo>();
            // The button takes the toolbar button style from this theme dictionary; if the key
            // holds no Style, the as-cast yields null and the default style applies.
            var toolBar = new ResourceDictionary
            {
                Source = new Uri(@"/Sollavo.Runtime.Controls;component/Themes/ToolbarStyles.xaml", UriKind.RelativeOrAbsolute)
            };
            var printAlignmentButton = new Button
            {
                Content = "Print Alignment",
                Margin = new Thickness(10, -1, 0, 0),
                VerticalAlignment = VerticalAlignment.Center,
                Style = toolBar[ToolBar.ButtonStyleKey] as Style
            };
            printAlignmentButton.Click += PrintAlignmentButtonOnClick;

            var regionManager = host.Resolve<ITopLevelRegionManager>();
            // Disposing detaches the click handler, cancels any open dialog, ends the
            // subscriptions and disposes the registration returned by AddUiElement.
            return new CompositeDisposable
            {
                System.Reactive.Disposables.Disposable.Create(() => {
                    printAlignmentButton.Click -= PrintAlignmentButtonOnClick;
                    CloseCurrentDialog();
                }),
                regionManager.SelectedManagerChanged.Subscribe(_ => CloseCurrentDialog()),
                _clientInfo
                    .FormsetViewModel.ActiveFormViewChanged.Subscribe(model => CloseCurrentDialog()),
                host.AddUiElement("ToolbarPlugins", printAlignmentButton),
                _clientInfo.FormsetViewModel.ActiveSheetViewChanged.Subscribe(ifSheetViewModel => {
                    var sheetViewModel = ifSheetViewModel as SheetViewModel;
                    var visible = false;
                    if (sheetViewModel != null) {
                        var paCell = sheetViewModel.ActiveForm.GetCellByName("PRAlign");
                        // The && chain means IsAlignmentPage, and so the cache, is only reached
                        // when PRAlign is true and the sheet is not record based; a sheet that is
                        // not a SheetViewModel, or a form without the cell, leaves the button
                        // collapsed.
                        visible = paCell != null && paCell.Value.AsBool &&
                                  (sheetViewModel.IsRecordBased || IsAlignmentPage(sheetViewModel));
                    }

                   printAlignmentButton.Visibility = visible
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                })
            };
        }

        #endregion

        #endregion

        #region Methods

        private IList<string> AlignmentPages(SheetViewModel sheetViewModel) {
            var printAlignmentExtractor = new PrintAlignmentValueExtractor(sheetViewModel.ActiveForm);
            // Looks up a sheet by name among the SheetViewModel sheets of the active form view,
            // giving null when none matches.
            Func<string, ISheetViewModel> findSheetViewModel = sName => {
                var key = _clientInfo.FormsetViewModel.ActiveFormView.GetSheetViews()
                    .OfType<SheetViewModel>()
                    .FirstOrDefault(s => s.Name == sName);
                return key;
            };
            // Only the page headers are kept; IsAlignmentPage compares them with sheet names, so a
            // sheet counts as an alignment page when its name equals a header.
            return printAlignmentExtractor.GetAvailablePages(findSheetViewModel)
                .Select(p => p.Header)
                .ToList();
        }

        private bool IsAlignmentPage(SheetViewModel sheetViewModel) {
            var key = sheetViewModel.ActiveForm.MasterId;
            IList<string> value;
            // E.g. the first sheet of master M computes and stores M's list; later sheets of M
            // read the stored list without calling the extractor.
            if (!_alignPages.TryGetValue(key, out value)) {
                value = AlignmentPages(sheetViewModel);
                _alignPages.Add(key, value);
            }

            return value.Contains(sheetViewModel.Name);
        }

        private void PrintAlignmentButtonOnClick(object sender, RoutedEventArgs routedEventArgs) {
            ShowPrintAlignmentDialog();
        }

        private void CloseCurrentDialog() {
            // Does nothing when no dialog is running; otherwise it signals the token handed to the
            // presenter, and the resulting OperationCanceledException is swallowed below so
            // nothing is saved.
            if (_presenterCancellation != null)
                _presenterCancellation.Cancel();
        }

        /// <summary>
        /// async void because it is started from the click handler; exceptions other than
        /// cancellation are not caught here.
        /// </summary>
        private async void ShowPrintAlignmentDialog() {
            // A dialog is already open, so it is brought back rather than a second presenter being
            // created.
            if (_activePresenter != null) {
                _activePresenter.Resume();
                return;
            }
            var sheetViewModel = _clientInfo.FormsetViewModel.ActiveSheetView;
            var activeFormView = _clientInfo.FormsetViewModel.ActiveFormView;
            _activePresenter = _printAlignmentPresenterFactory.Value
                .Create(activeFormView, sheetViewModel.Name);
            using (var _ = new MenuUsageMetric($"Print Alignment - {activeFormView.FormKey.Name}", "VCR Toolbar")) {
                try {
                    _presenterCancellation = new CancellationTokenSource();
                    await _activePresenter.MakeAdjustmentsAsync(_presenterCancellation.Token);
                    // Reached only when MakeAdjustmentsAsync completes without throwing, so the
                    // save prompt never appears after a cancel.
                    SavePrintAlignment(activeFormView.Form);
                }
                catch (OperationCanceledException) {
                }
                finally {
                    // Clearing both fields lets the next click create a fresh presenter and makes
                    // CloseCurrentDialog a no-op until then.
                    _activePresenter = null;
                    _presenterCancellation = null;
                }
            }
        }

        private void SavePrintAlignment(IForm form) {
            const string caption = "Print Alignment";
            const string message =
                "Do you want to apply the print adjustments to all future returns?";
            var choice = _messagePresenter.ShowMessageBox(message, caption, SimpleMessageBoxButtons.YesNo,
                SimpleMessageBoxIcon.Question);
            // Adjustments are saved only on Yes; No leaves them unsaved.
            if (choice == SimpleMessageBoxResult.Yes)
                _printAlignmentSaver.Save(form);
        }

        #endregion
    }
}
