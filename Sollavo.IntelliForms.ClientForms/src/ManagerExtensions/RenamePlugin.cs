/*
 * Adds a "Rename Selected Client" menu item under Clients > Client. It starts an edit of the
 * selected client through BeginEdit and records a menu-usage metric around the awaited call. The
 * command is enabled while a client is selected. It is re-evaluated when either the selected
 * client or the selected form changes.
 */
using System;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.ClientForms;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;

namespace Sollavo.Intelliforms.ClientForms.ManagerExtensions
{
    [Export("ClientFormsManager", typeof(IPlugin))]
    internal class RenamePlugin : IPlugin
    {
        public IDisposable Initialize(IPluginHost host)
        {
            var clientFormsManagerViewModel = host.Resolve<ClientFormsManagerViewModel>();

            var renameSelectedClientCommand = new DelegateCommand<string>(async source =>
                                                                          {
                                                                              // The metric stays open until BeginEdit's task
                                                                              // completes, so it spans the awaited call. A null
                                                                              // source is logged as Unspecified.
                                                                              using (new MenuUsageMetric("{0} - Rename Selected Client".FormatWith(source ?? "Unspecified"), "Client Forms Manager"))
                                                                              {
                                                                                  await clientFormsManagerViewModel.SelectedClient.BeginEdit();
                                                                              }
                                                                          }, _ => clientFormsManagerViewModel.SelectedClient != null);

            // Both subscriptions' disposables are discarded and Disposable.Empty is returned, so
            // disposing the result leaves them attached.
            clientFormsManagerViewModel
                    .OnSelectedClientChanged
                    .Subscribe(unit => renameSelectedClientCommand.RaiseCanExecuteChanged());

            clientFormsManagerViewModel
                    .OnSelectedFormChanged
                    .Subscribe(unit => renameSelectedClientCommand.RaiseCanExecuteChanged());

            host.AddMenuItem(new PluginCommand()
                             {
                                     Caption = "_Rename Selected Client",
                                     Command = renameSelectedClientCommand,
                                     CommandParameter = "Menu"
                             },
                             2, new[] { "TopMenu", "_Clients", "Client", "_Rename Selected Client" });

            return Disposable.Empty;
        }
    }
}
