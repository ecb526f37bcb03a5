/*
 * Adds an Exit item under the Clients > App top menu of the client forms manager. Running it
 * records a menu-usage metric and closes the application's main window.
 */
using System;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using System.Windows;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;

namespace Sollavo.Intelliforms.ClientForms.ManagerExtensions
{
    [Export("ClientFormsManager", typeof(IPlugin))]
    internal class ExitPlugin : IPlugin
    {
        public IDisposable Initialize(IPluginHost host)
        {
            host.AddMenuItem(new PluginCommand()
                             {
                                     Caption = "E_xit",
                                     Command = new DelegateCommand<string>(source =>
                                     {
                                         // The metric is created before Close and disposed after
                                         // it, so it wraps the close call. A null source, from a
                                         // caller that passes no parameter, is logged as
                                         // Unspecified.
                                         using (new MenuUsageMetric("{0} - Exit program".FormatWith(source ?? "Unspecified"), "Client Forms Manager"))
                                             Application.Current.MainWindow.Close();
                                     }),
                                     CommandParameter = "Menu"
                             },
                             10.0, new[] { "TopMenu", "_Clients", "App", "E_xit" });
            // Nothing is subscribed here, so the host gets nothing to undo when it disposes the
            // result.
            return Disposable.Empty;
        }
    }
}
