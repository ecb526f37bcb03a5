/*
 * Exported to MEF as an IPlugin named "ClientFormsManager". It puts a "Print" entry under
 * "_Clients" in the top menu, with a "Change Printer..." item inside it, and binds Ctrl+H. Both
 * run the change-printer command of the shared PrintHelper.
 */
using System;
using System.Windows.Input;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.Printing.Services;
using System.ComponentModel.Composition;
using Sollavo.Runtime.Printing.Models;
using System.Reactive.Disposables;

namespace Sollavo.IntelliForms.Printing.Plugins
{
  [Export("ClientFormsManager", typeof(IPlugin))]
  internal class ClientFormsPrintPlugin : IPlugin
  {
    /// <summary>
    /// Lazy, so the PrintHelper is built only once Initialize reads Value.
    /// </summary>
    private readonly Lazy<PrintHelper> _printHelper;

    [ImportingConstructor]
    public ClientFormsPrintPlugin(Lazy<PrintHelper> printHelper)
    {
      _printHelper = printHelper;
    }

    public IDisposable Initialize(IPluginHost host)
    {
      host.AddMenuItem(new PluginCommand(), 4, "TopMenu", "_Clients", "Print");
      host.AddMenuItem(new PluginCommand { Caption = "C_hange Printer...", Command = _printHelper.Value.ChangePrinterCommand, CommandParameter = "ClientFormsManager.Menu", InputGesture = "Ctrl+H" }, 9, "TopMenu", "_Clients", "Print", "C_hange Printer...");

      host.AddKeyBinding(new PluginCommand { Command = _printHelper.Value.ChangePrinterCommand, CommandParameter = "ClientFormsManager.Keyboard", ShortcutKey = new KeyGesture(Key.H, ModifierKeys.Control) });

      // Nothing is subscribed, so disposing the result does nothing.
      return Disposable.Empty;
    }
  }
}
