/*
 * Registers the Tax Manager's menu entries, keyboard shortcuts and toolbar button with a plugin
 * host. The constructor builds the close-all-clients command from the injected TaxManagerOpener.
 * Initialize then resolves TaxManagerViewModel from the host and binds its save, close and jump-to
 * commands to each entry, each with a CommandParameter naming where it was invoked.
 */
using Microsoft.Xaml.Behaviors.Core;
using Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using System;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using System.Windows.Input;

namespace Sollavo.IntelliForms.TaxManager
{
    /// <summary>
    /// The "TaxManager" contract name is what TaxManagerViewFactory's Plugins import collects.
    /// </summary>
    [Export("TaxManager", typeof(IPlugin))]
    public class TaxManagerPlugin : IPlugin
    {
        private readonly ICommand _closeAllClientsCommand;

        [ImportingConstructor]
        public TaxManagerPlugin(TaxManagerOpener taxManager)
        {
            // The command parameter becomes the metric label, which is also passed to
            // CloseAllClients: "Menu" gives "Menu - Close All Open Clients", and null gives
            // "Unspecified - Close All Open Clients".
            _closeAllClientsCommand = new ActionCommand(async source =>
            {
                var src = $"{source ?? "Unspecified"} - Close All Open Clients";

                // The metric is disposed only after the await finishes, so it spans the whole
                // close, including a cancelled one.
                using (new MenuUsageMetric(src, "Tax Manager"))
                {
                    // Cancellation is swallowed so a cancelled close ends quietly; any other
                    // exception is not caught here.
                    try
                    {
                        await taxManager.CloseAllClients(src);
                    }
                    catch (OperationCanceledException) { }
                }
            });
        }

        public IDisposable Initialize(IPluginHost host)
        {
            var taxManagerViewModel = host.Resolve<TaxManagerViewModel>();

            // An empty PluginCommand at TopMenu/_Client/Client; the Save and Close items below
            // extend this path.
            host.AddMenuItem(new PluginCommand(), 1, "TopMenu", "_Client", "Client");

            host.AddMenuItem(new PluginCommand
            {
                Caption = "_Save Client",
                Command = taxManagerViewModel.SaveClientCommand,
                CommandParameter = "Menu",
                InputGesture = "Ctrl+S"
            }, 1, "TopMenu", "_Client", "Client", "_Save Client");

            // Ctrl+S reaches the same SaveClientCommand through this separate binding, with
            // "Keyboard" as its parameter instead of "Menu" or "Toolbar".
            host.AddKeyBinding(new PluginCommand
            {
                Command = taxManagerViewModel.SaveClientCommand,
                CommandParameter = "Keyboard",
                ShortcutKey = new KeyGesture(Key.S, ModifierKeys.Control),
            });

            host.AddMenuItem(new PluginCommand
            {
                Caption = "_Close Client",
                Command = taxManagerViewModel.CloseClientCommand,
                CommandParameter = "Menu"
            }, 3, "TopMenu", "_Client", "Client", "_Close Client");

            host.AddMenuItem(new PluginCommand(), 1.5, "TopMenu", "_Client", "Clients");

            // This item uses the plugin's own command, so its metric label starts with "Menu".
            host.AddMenuItem(new PluginCommand
            {
                Caption = "Close All _Open Clients",
                Command = _closeAllClientsCommand,
                CommandParameter = "Menu",
            }, 1.0, "TopMenu", "_Client", "Clients", "Close All _Open Clients");

            host.AddMenuItem(new PluginCommand(), 4, "TopMenu", "E_dit", "Operations");
            host.AddMenuItem(new PluginCommand(), 1, "TopMenu", "_Tools", "Page");
            host.AddMenuItem(new PluginCommand(), 3, "TopMenu", "_Tools", "Profiles");
            host.AddMenuItem(new PluginCommand(), 1, "TopMenu", "_Navigate", "Operations");
            host.AddMenuItem(new PluginCommand
            {
                Caption = "_Jump To",
                Command = taxManagerViewModel.JumpToCommand,
                CommandParameter = "Menu",
                InputGesture = "F6",
            }, 2, "TopMenu", "_Navigate", "Operations", "_JumpTo");
            // F6 runs Jump To from the keyboard, as the menu item's InputGesture shows.
            host.AddKeyBinding(new PluginCommand
            {
                Command = taxManagerViewModel.JumpToCommand,
                CommandParameter = "Keyboard",
                ShortcutKey = new KeyGesture(Key.F6)
            });

            var pluginCommand = new PluginCommand
            {
                Caption = "Save",
                ToolTip = "Save Client Forms",
                Command = taxManagerViewModel.SaveClientCommand,
                CommandParameter = "Toolbar"
            };
            // The image path is a pack URI into the BaseModels assembly's resources, not this one.
            pluginCommand.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/save.png");
            host.AddToolbarItem(pluginCommand, 1, "default", "operations", "Save");

            // Disposing the returned value undoes nothing; the registrations above are not tied to
            // it.
            return Disposable.Empty;
        }
    }
}
