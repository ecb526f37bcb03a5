/*
 * Adds a "Go to Page 1" item to the sheet context menu. The item makes the first sheet view of the
 * active form the active sheet and clears the active cell, and the move is recorded as a menu
 * usage metric. Nothing is subscribed, so Initialize returns an empty disposable.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reactive.Disposables;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.TaxManager.UI;

namespace Sollavo.IntelliForms.TaxManager.ManagerExtensions
{
    [Export("TaxManager", typeof(IPlugin))]
    public class NavigateToFirstPagePlugin : IPlugin
    {
        #region Implementation of IPlugin

        public IDisposable Initialize(IPluginHost host)
        {
            var taxManagerView = host.Resolve<TaxManagerView>();
            // The lambda captures the resolved view, so each command run acts on that same view
            // instance.
            var goToFirstPageCommand = new DelegateCommand<string>(s => NavigateToFirstPage(taxManagerView, s));
            host.AddMenuItem(new PluginCommand(), 1d, "TaxManagerContextMenu", "Page1");

            host.AddMenuItem(
                new PluginCommand
                    {
                        Caption = "Go to Page 1",
                        Command = goToFirstPageCommand,
                        CommandParameter = "Contextmenu"
                    },
                1d, "TaxManagerContextMenu", "Page1", "Go to Page 1");

            return Disposable.Empty;
        }

        #endregion

        private void NavigateToFirstPage(TaxManagerView taxManagerView, string source)
        {
            using (new MenuUsageMetric("{0} - Navigate to Page1".FormatWith(source ?? "Unspecified"),
                                       "Tax Manager"))
            {
                // First throws if the active form has no sheet views.
                taxManagerView.ViewModel.FormsetViewModel.ActiveSheetView =
                    taxManagerView.ViewModel.FormsetViewModel.ActiveFormView.SheetViews.First();
                // Clearing the active cell leaves no cell selected on the newly shown page.
                taxManagerView.SheetControl.ActiveCell = null;
            }
        }
    }
}
