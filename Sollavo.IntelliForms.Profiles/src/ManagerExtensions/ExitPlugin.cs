/*
 * Adds an Exit item to the Profiles menu that closes the application's main window, and records a
 * usage metric around the close.
 */
using System;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using System.Windows;
using Prism.Commands;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;

namespace Sollavo.IntelliForms.Profiles.ManagerExtensions
{
    [Export("ProfilesManager", typeof(IPlugin))]
    public class ExitPlugin : IPlugin
    {
        public IDisposable Initialize(IPluginHost host)
        {
            var exitCommand = new DelegateCommand<string>(ExitCommandExecute);
            // An entry with no caption or command is registered at the "App" path, ahead of the
            // Exit item that uses the same path.
            host.AddMenuItem(new PluginCommand(), 5, "TopMenu", "_Profiles", "App");
            host.AddMenuItem(new PluginCommand
            {
                Caption = "E_xit",
                Command = exitCommand,
                CommandParameter = "Menu",
            }, 7, "TopMenu", "_Profiles", "App", "E_xit");
            return Disposable.Empty;
        }

        private void ExitCommandExecute(string source)
        {
            using (new MenuUsageMetric("{0} - Exit program".FormatWith(source ?? "Unspecified"), "Profiles Manager"))
            {
                // Window.Close raises the window's Closing event, which can cancel the close, so
                // this asks the window to close rather than forcing the process to end.
                Application.Current.MainWindow.Close();
            }
        }
    }
}
