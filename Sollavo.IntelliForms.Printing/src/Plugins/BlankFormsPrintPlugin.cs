/*
 * MEF exports this as an IPlugin under the "BlankFormsManager" contract. Initialize adds a
 * "Printer" entry under "_Forms" in the top menu, a "Change Printer..." item beneath it and a
 * Ctrl+H key binding, both running the shared PrintHelper's change-printer command.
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
  [Export("BlankFormsManager", typeof(IPlugin))]
  internal class BlankFormsPrintPlugin : IPlugin
  {
    /// <summary>
    /// Lazy, so the PrintHelper is only created when Initialize first reads Value.
    /// </summary>
    private readonly Lazy<PrintHelper> _printHelper;

    [ImportingConstructor]
    public BlankFormsPrintPlugin(Lazy<PrintHelper> printHelper)
    {
      _printHelper = printHelper;
    }

    public IDisposable Initialize(IPluginHost host)
    {
      host.AddMenuItem(new PluginCommand(), 2, "TopMenu", "_Forms", "Printer");
      host.AddMenuItem(new PluginCommand { Caption = "C_hange Printer...", Command = _printHelper.Value.ChangePrinterCommand, CommandParameter = "BlankFormsManager.Menu", InputGesture = "Ctrl+H" }, 3, "TopMenu", "_Forms", "Printer", "C_hange Printer...");

      host.AddKeyBinding(new PluginCommand { Command = _printHelper.Value.ChangePrinterCommand, CommandParameter = "BlankFormsManager.Keyboard", ShortcutKey = new KeyGesture(Key.H, ModifierKeys.Control) });

      // No subscription is made here, so an empty disposable is returned.
      return Disposable.Empty;
    }
  }
}
