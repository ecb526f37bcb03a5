/*
 * Gives the tax manager back and forward navigation between the form sheets the user has visited.
 * Each change of active sheet records the active form and its sheet as a history point, unless the
 * change comes from a back or forward command, which the _isNavigating flag suppresses. The
 * commands step through the history and select the stored form on the view model, and the
 * Navigated handler then restores the stored sheet. The commands' enabled state follows the
 * history's CanNavigate properties, closing a form drops its points, and disposing the returned
 * object ends the subscriptions and detaches the history handlers.
 */
namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions {
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Reactive.Disposables;
    using System.Windows.Input;
    using BaseModels.Extensions;
    using Core.Diagnostics.Metrics.EventMetrics;
    using BaseModels.Interfaces;
    using BaseModels.Interfaces.Forms;
    using BaseModels.Plugins;
    using Prism.Commands;
    using Runtime.Structure.Forms.Common;
    using Sollavo.Taxes;

    #endregion

    /// <summary>
    /// NonShared gives every import its own instance, so each import has a separate history and its
    /// own pair of commands.
    /// </summary>
    [Export("TaxManager", typeof (IPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class NavigatePlugin : IPlugin {
        #region Fields

        private History<TaxManagerHistory> _history;
        private TaxManagerViewModel _viewModel;
        /// <summary>
        /// True only while a back or forward command applies a stored point, so that the sheet
        /// change it causes is not recorded again as a new point.
        /// </summary>
        private bool _isNavigating;

        #endregion

        #region Properties

        /// <summary>
        /// The string parameter only names the UI source for the usage metric; the can-execute
        /// predicate ignores it and reads the history.
        /// </summary>
        public DelegateCommand<string> BackCommand { get; private set; }

        public DelegateCommand<string> ForwardCommand { get; private set; }

        #endregion

        #region Interface Implementations

        #region IPlugin

        /// <summary>
        /// The commands are null until this runs, so it must come before anything binds to them.
        /// </summary>
        public IDisposable Initialize(IPluginHost host) {
            _viewModel = host.Resolve<TaxManagerViewModel>();
            _history = new History<TaxManagerHistory>();
            BackCommand =
                new DelegateCommand<string>(NavigateBackwardExecute, _ => _history.CanNavigateBackward);
            ForwardCommand =
                new DelegateCommand<string>(NavigateForwardExecute, _ => _history.CanNavigateForward);
            // These handlers are detached again by the Disposable.Create entry below, which runs
            // when the returned object is disposed.
            _history.PropertyChanged += HistoryPropertyChanged;
            _history.Navigated += HistoryNavigated;
            var compositeDisposable = new CompositeDisposable {
                _viewModel.FormsetViewModel.ActiveSheetViewChanged.Subscribe(OnActiveSheetViewChanged),
                _viewModel.FormClosed.Subscribe(ResetHistory),
                Disposable.Create(() => {
                    _history.PropertyChanged -= HistoryPropertyChanged;
                    _history.Navigated -= HistoryNavigated;
                })
            };
            // The "Ctrl+B" text here is only the gesture shown in the menu; the key binding added
            // next is what makes the shortcut work. Forward gets a menu entry and a toolbar button
            // but no key binding.
            host.AddMenuItem(new PluginCommand {
                Caption = "_Back",
                Command = BackCommand,
                CommandParameter = "Menu",
                InputGesture = "Ctrl+B"
            }, 3, "TopMenu", "_Navigate", "Operations", "_Back");
            host.AddKeyBinding(new PluginCommand {
                Command = BackCommand,
                CommandParameter = "Keyboard",
                ShortcutKey = new KeyGesture(Key.B, ModifierKeys.Control)
            });
            host.AddMenuItem(new PluginCommand {
                Caption = "_Forward",
                Command = ForwardCommand,
                CommandParameter = "Menu"
            }, 4, "TopMenu", "_Navigate", "Operations", "_Forward");
            // The toolbar commands set no CommandParameter, so their metric label falls back to
            // "Unspecified".
            var previousToolbarCommand = new PluginCommand {
                Caption = "Back",
                Command = BackCommand,
                ToolTip = "Navigate Back"
            };
            previousToolbarCommand.SetImageFromPackUri(@"/Sollavo.IntelliForms.BaseModels;component/Images/Previous.png");
            host.AddToolbarItem(previousToolbarCommand, 4, "default", "operations", "Back");
            var nextToolbarCommand = new PluginCommand {
                Caption = "Forward",
                Command = ForwardCommand,
                ToolTip = "Navigate Forward"
            };
            nextToolbarCommand.SetImageFromPackUri(@"/Sollavo.IntelliForms.BaseModels;component/Images/Next.png");
            host.AddToolbarItem(nextToolbarCommand, 5, "default", "operations", "Forward");
            return compositeDisposable;
        }

        #endregion

        #endregion

        #region Methods

        private void NavigateForwardExecute(string source) {
            using (new MenuUsageMetric(
                "{0} - Forward".FormatWith(source ?? "Unspecified"), "Tax Manager")) {
                _isNavigating = true;
                // SelectedItem is set while the flag is up, so any AddHistoryPoint call it
                // triggers returns early instead of recording the point being visited.
                _viewModel.SelectedItem = _history.NavigateForward().Data.Form;
                _isNavigating = false;
            }
        }

        private void NavigateBackwardExecute(string source) {
            using (new MenuUsageMetric(
                "{0} - Backward".FormatWith(source ?? "Unspecified"), "Tax Manager")) {
                _isNavigating = true;
                _viewModel.SelectedItem = _history.NavigateBackward().Data.Form;
                _isNavigating = false;
            }
        }

        /// <summary>
        /// Turns the history's property changes into RaiseCanExecuteChanged calls so the menu and
        /// toolbar entries enable or disable; other property names are ignored.
        /// </summary>
        private void HistoryPropertyChanged(object sender, PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
                case nameof(History<TaxManagerHistory>.CanNavigateBackward):
                    BackCommand.RaiseCanExecuteChanged();
                    break;
                case nameof(History<TaxManagerHistory>.CanNavigateForward):
                    ForwardCommand.RaiseCanExecuteChanged();
                    break;
            }
        }

        /// <summary>
        /// Returns without recording while a navigation is in progress or when no form is active;
        /// otherwise it stores the active form paired with that form's active sheet.
        /// </summary>
        public void AddHistoryPoint() {
            if (_isNavigating)
                return;
            var activeFormView = _viewModel.FormsetViewModel.ActiveFormView;
            if (activeFormView == null)
                return;

            _history.AddHistoryPoint(new TaxManagerHistory {
                Form = activeFormView,
                Sheet = activeFormView.ActiveSheetView
            });
        }

        /// <summary>
        /// The form has already been selected by the Execute method; this restores the sheet stored
        /// with the point.
        /// </summary>
        private void HistoryNavigated(object sender, HistoryNavigatedEventArgs<TaxManagerHistory> e) {
            _viewModel.FormsetViewModel.ActiveSheetView = e.HistoryPoint.Data.Sheet;
        }

        private void OnActiveSheetViewChanged(IIfSheetViewModel sheetViewModel) {
            AddHistoryPoint();
        }

        /// <summary>
        /// Removes every point whose form has the closed form's key, e.g. closing one form leaves
        /// only the points of the forms still open.
        /// </summary>
        private void ResetHistory(FormKey key) {
            _history.RemoveStaleHistoryPoints(history => history.Form.FormKey == key);
        }

        #endregion
    }
}
