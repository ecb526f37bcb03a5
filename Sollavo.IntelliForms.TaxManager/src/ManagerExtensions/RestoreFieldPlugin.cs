/*
 * Registers a "Restore Field" command that removes a user override from the active cell and then
 * refreshes the sheet display; it is reachable from Edit > Field, Ctrl+R and the cells context
 * menu. The view model and view are resolved once in Initialize and captured by the command. The
 * command's enabled state is re-evaluated on WPF's global requery event. Execution first clears
 * overrides on the view model side, then takes one of two refresh paths depending on whether the
 * cell belongs to a presentation group.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.BaseModels.UI.Forms;
using Sollavo.IntelliForms.TaxManager.UI;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Structure.Forms.Active;
using Sollavo.Runtime.UI.ViewModel;
using Sollavo.Runtime.UI.ViewModel.Sheet;
using Prism.Commands;

namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions {
    [Export("TaxManager", typeof (IPlugin))]
    public class RestoreFieldPlugin : IPlugin {
        public IDisposable Initialize(IPluginHost host) {
            var loginViewModel = host.Resolve<TaxManagerViewModel>();
            var view = host.Resolve<TaxManagerView>();
            // Both lambdas capture the instances resolved above, so the command keeps acting on
            // those objects for the plugin's lifetime.
            var command = new DelegateCommand<string>(s => RestoreFieldExecute(loginViewModel, view, s),
                                                   s => CanRestoreField(loginViewModel));
            // DelegateCommand does not listen to CommandManager by itself. Forwarding
            // RequerySuggested makes the enabled state follow focus and selection changes.
            EventHandler requery = (sender, args) => command.RaiseCanExecuteChanged();
            CommandManager.RequerySuggested += requery;
            // Registered with only a path and order 3, with no caption or command. It sits ahead
            // of the Restore Field item, which has order 4 under the same Edit > Field path.
            host.AddMenuItem(new PluginCommand {},
                             3,
                             "TopMenu",
                             "E_dit",
                             "Field"
                             );
            host.AddMenuItem(new PluginCommand {
                Caption = "_Restore Field",
                Command = command,
                CommandParameter = "Menu",
                InputGesture = "Ctrl+R"
            },
                             4,
                             "TopMenu",
                             "E_dit",
                             "Field",
                             "_Restore Field"
                             );

            host.AddKeyBinding(new PluginCommand {
                Command = command,
                CommandParameter = "Keyboard",
                ShortcutKey = new KeyGesture(Key.R, ModifierKeys.Control)
            });
            host.AddMenuItem(new PluginCommand {
                Caption = "_Restore Field",
                Command = command,
                CommandParameter = "Contextmenu",
            },
                             4,
                             "TaxManagerContextMenu",
                             "Cells",
                             "_Restore Field"
                             );
            // Disposing removes the requery subscription.
            return System.Reactive.Disposables.Disposable.Create(() => CommandManager.RequerySuggested -= requery);
        }


        /// <summary>
        /// Enabled whenever the formset has an active cell view. The execute path re-reads the cell
        /// from the active sheet and returns early if that cell is null.
        /// </summary>
        private static bool CanRestoreField(TaxManagerViewModel viewModel) {
            return viewModel.FormsetViewModel.ActiveCellView != null;
        }

        private static void RestoreFieldExecute(TaxManagerViewModel viewModel, TaxManagerView view, string source) {
            using(new MenuUsageMetric("{0} - Restore field".FormatWith(source ?? "Unspecified"), "Tax Manager")) {
                var sheetVM = viewModel.FormsetViewModel.ActiveSheetView;
                var cellVM = sheetVM.ActiveCellView;
                if (cellVM == null) {
                    return;
                }
                // The effective element is looked up before any override is cleared. It stays null
                // when the sheet has no calculation model adaptor.
                IRuntimeElement calcCell = null;

                if (sheetVM.CalcModelAdaptor != null) {
                    calcCell = sheetVM.CalcModelAdaptor.ResolveEffectiveElement(cellVM);
                }
                // For a calculated cell, the sheet's pending edit is cancelled before the
                // overrides are cleared.
                if (cellVM.IsCalculated) sheetVM.CancelEdit();
                // The effective element is cleared separately only when it is a different object
                // from the cell view, so the same element is not cleared twice by the next line.
                if (calcCell != null && !ReferenceEquals(calcCell, cellVM)) calcCell.ClearOverride();
                cellVM.ClearOverride();
                var activeFormSheetVM = sheetVM as IHasSelectedActiveModelCell;
                if (activeFormSheetVM != null && activeFormSheetVM.CurrentCellIsInvalid()) activeFormSheetVM.SetCurrentCellIsInvalid(false);
           
                // Cells with a positive presentation group id take the check-box restore path and
                // skip the regular refresh below. A group id of zero or less falls through.
                if (sheetVM.ActiveCellView.Presentation.PresentationGroupId > 0) {
                    OnRestoreOptionCheckBoxes(view);
                    return;
                }
     
                OnRestoredField(view);
            }
        }

        /// <summary>
        /// Resets the invalid state on the sheet control and on the sheet, forces a redraw and
        /// gives the sheet control focus. Last, it clears the sheet's overriding flag.
        /// </summary>
        private static void OnRestoredField(TaxManagerView view) {
            (view.SheetControl as IfDetailSheetControl)?.RefreshAce();
            (view.SheetControl as IfDetailSheetControl)?.SetInvalid(false);
            // Captured once, so the overriding flag at the end is reset on this sheet instance,
            // while the refresh steps re-read view.SheetControl.Sheet.
            var sheet = view.SheetControl.Sheet;
            if (sheet == null) return;
          
            // Only when the current cell was marked invalid is the flag cleared and both the inner
            // sheet and the control's sheet redrawn. The refresh further down runs either way.
            if (sheet.CurrentCellIsInvalid()) {
                sheet.SetCurrentCellIsInvalid(false);
                sheet.Sheet.Refresh(false);
                if (view.SheetControl.Sheet != null) view.SheetControl.Sheet.Refresh(false);
            }
            RefreshAce(view, true);
            if (view.SheetControl.Sheet != null) {
                view.SheetControl.Sheet.Refresh(false);
                view.SheetControl.Focus();
            }
           sheet.IsOverridingCalcCell = false; 
        }
        /// <summary>
        /// Path for grouped option cells: restores the group's check boxes, then invalidates the
        /// active cell and updates the formset before the redraw.
        /// </summary>
        private static void OnRestoreOptionCheckBoxes(TaxManagerView view) {
            view.SheetControl.Sheet.RestoreOptionCheckBoxes(false);
            RefreshAce(view, true);
            view.SheetControl.Sheet.Refresh(false);
        }
        /// <summary>
        /// Pushes the model value into the active edit control, if there is one. With invalidate
        /// set and an active cell present, it also invalidates that cell on the sheet and calls the
        /// formset's Update with false.
        /// </summary>
        private static void RefreshAce(TaxManagerView view, bool invalidate = false) {
            if (view.SheetControl != null && view.SheetControl.Sheet != null && view.SheetControl.Sheet.ActiveEditControl != null) view.SheetControl.Sheet.ActiveEditControl.RefreshValue();
            if (invalidate && view.ViewModel.FormsetViewModel != null && view.ViewModel.FormsetViewModel.ActiveCellView != null &&
                 view.ViewModel.FormsetViewModel.ActiveCellView.Cell != null) {
                if (view.SheetControl != null && view.SheetControl.Sheet != null) view.SheetControl.Sheet.InvalidateCell(view.ViewModel.FormsetViewModel.ActiveCellView.Cell, null);
                view.ViewModel.FormsetViewModel.Formset.Update(false);
            }
        }
    }
}
