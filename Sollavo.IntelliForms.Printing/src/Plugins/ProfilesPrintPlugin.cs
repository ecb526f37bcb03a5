/*
 * Registered with MEF as the "ProfilesManager" IPlugin. On Initialize it adds a "Printer" entry
 * under "_Profiles" in the top menu, then a "Change Printer..." item and a Ctrl+H binding, both
 * running the PrintHelper's change-printer command.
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
  [Export("ProfilesManager", typeof(IPlugin))]
  public class ProfilesPrintPlugin : IPlugin
  {
    /// <summary>
    /// Lazy, so the PrintHelper is created only when Initialize first reads Value.
    /// </summary>
    private readonly Lazy<PrintHelper> _printHelper;

    [ImportingConstructor]
    public ProfilesPrintPlugin(Lazy<PrintHelper> printHelper)
    {
      _printHelper = printHelper;
    }

    public IDisposable Initialize(IPluginHost host)
    {
      host.AddMenuItem(new PluginCommand(), 4, "TopMenu", "_Profiles", "Printer");
      host.AddMenuItem(new PluginCommand { Caption = "C_hange Printer...", Command = _printHelper.Value.ChangePrinterCommand, CommandParameter = "ProfilesManager.Menu", InputGesture = "Ctrl+H" }, 6, "TopMenu", "_Profiles", "Printer", "C_hange Printer");

      host.AddKeyBinding(new PluginCommand { Command = _printHelper.Value.ChangePrinterCommand, CommandParameter = "ProfilesManager.Keyboard", ShortcutKey = new KeyGesture(Key.H, ModifierKeys.Control) });

      // There is no subscription to end, so an empty disposable is returned.
      return Disposable.Empty;
    }

  }
}
