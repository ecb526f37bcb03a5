/*
 * Adds a command that renames the active form's tab, reachable from a Rename submenu under Edit
 * and from the form tab context menu. Both entries share one command, which shows a dialog seeded
 * with the active form view's nickname and writes the entered tab name back when the user confirms
 * the rename. Nothing is subscribed, so an empty disposable is returned.
 */
namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions
{
    #region Using Directives

    using System;
    using System.ComponentModel.Composition;
    using System.Reactive.Disposables;
    using Core.Diagnostics.Metrics.EventMetrics;
    using BaseModels.Interfaces;
    using BaseModels.Plugins;
    using Prism.Commands;
    using UI;

    #endregion

    [Export("TaxManager", typeof(IPlugin))]
    public class RenameFormPlugin : IPlugin
    {
        #region Interface Implementations

        #region IPlugin

        public IDisposable Initialize(IPluginHost host)
        {
            var viewModel = host.Resolve<TaxManagerViewModel>();
            var renameFormCommand = new DelegateCommand<string>(s => RenameFormExecute(viewModel, s));
            // An empty PluginCommand at the "Rename" path gives the submenu entry under which the
            // next item is nested.
            host.AddMenuItem(new PluginCommand(), 5, "TopMenu", "E_dit", "Rename");
            host.AddMenuItem(
                new PluginCommand
                {
                    Caption = "Re_name Current Form Tab",
                    Command = renameFormCommand,
                    CommandParameter = "Menu"
                }, 8, "TopMenu", "E_dit", "Rename", "Re_name Current Form Tab");
            host.AddMenuItem(
                new PluginCommand
                {
                    Caption = "Rename Form",
                    Command = renameFormCommand,
                    CommandParameter = "Contextmenu"
                }, 1, "FormTabContextMenu", "ChangeForms", "Rename Form");
            return Disposable.Empty;
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// The source string is the menu entry's CommandParameter, used only for the metric label.
        /// </summary>
        private static void RenameFormExecute(TaxManagerViewModel viewModel, string source) {
            using (new MenuUsageMetric(
                "{0} - Rename Form".FormatWith(source ?? "Unspecified"), "Tax Manager")) {
                var dialogViewModel = new RenameFormDialogViewModel(viewModel.FormsetViewModel.ActiveFormView.NickName);
                var dialog = new RenameFormDialog(dialogViewModel);
                var showDialog = dialog.ShowDialog();
                // Returns when the dialog result is false or the chosen option is not Rename. E.g.
                // true with Rename goes on to rename, while true with another option or false
                // returns; a null result also goes on to rename.
                if (showDialog != null && (!showDialog.Value || dialogViewModel.SelectedOption != RenameFormResult.Rename))
                    return;
                var activeFormView = viewModel.FormsetViewModel.ActiveFormView;
                // The active form view is read again here, and its nickname is set to the tab name
                // from the dialog.
                activeFormView.NickName = dialogViewModel.TabName;
            }
        }

        #endregion
    }
}
