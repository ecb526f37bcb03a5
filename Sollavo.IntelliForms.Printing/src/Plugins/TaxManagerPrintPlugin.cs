/*
 * Adds printing commands for an opened client to the top menu, toolbar, keyboard and tax-manager
 * context menu, but only when the host also exposes the opened client's information. Three
 * commands print the whole formset, the active form or the active sheet's page, each through the
 * lazily created PrintHelper, which also supplies the change-printer command. The form and page
 * commands re-query their enabled state whenever the formset's active sheet changes. Initialize
 * returns that subscription, so disposing it stops the updates.
 */
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Sollavo.IntelliForms.BaseModels.Extensions;
using Sollavo.IntelliForms.BaseModels.Interfaces;
using Sollavo.IntelliForms.BaseModels.Interfaces.Forms;
using Sollavo.IntelliForms.BaseModels.Plugins;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.IntelliForms.Printing.Services;
using System.ComponentModel.Composition;
using System.Reactive.Disposables;
using Sollavo.Core.Diagnostics.Metrics;
using EventMetrics = Sollavo.Core.Diagnostics.Metrics.EventMetrics;
using Sollavo.Runtime.Printing.ViewModels;

namespace Sollavo.IntelliForms.Printing.Plugins
{
  [Export("TaxManager", typeof(IPlugin))]
  internal class TaxManagerPrintPlugin : IPlugin
  {
    private readonly Lazy<PrintHelper> _printHelper;

    [ImportingConstructor]
    public TaxManagerPrintPlugin(Lazy<PrintHelper> printHelper)
    {
      _printHelper = printHelper;
    }

    public IDisposable Initialize(IPluginHost host)
    {
      var clientInfo = host as IOpenedClientInfo;
      // A host that is not an IOpenedClientInfo gets no printing entries at all.
      if (clientInfo == null) return Disposable.Empty;

      // The parameter names where the command was invoked and labels the usage metric, so "Menu"
      // gives "Menu - Print". The using block ends the metric once PrintFormset returns or throws.
      var printClientFormsCommand = new DelegateCommand<string>(s => 
      {
        using(new EventMetrics.MenuUsageMetric("{0} - Print".FormatWith(s), "TaxManager"))
        {
          _printHelper.Value.PrintFormset(clientInfo.FormsetViewModel);
        }
      });
      // Enabled only while there is an active form view and it is an IIfTaxViewViewModel (as
      // 011's IfFormViewModel is).
      var printActiveSheetCommand = new DelegateCommand<string>(s => _printHelper.Value.PrintForms(((IIfTaxViewViewModel)clientInfo.FormsetViewModel.ActiveFormView).DisplayName, new List<IIfFormViewModel> { clientInfo.FormsetViewModel.ActiveFormView }), s => clientInfo.FormsetViewModel.ActiveFormView is IIfTaxViewViewModel);
      // Prints the active sheet's page for the client's year and name, and is enabled only while
      // CanPrintPage holds.
      var printActiveSheetPageCommand = new DelegateCommand<string>(s => _printHelper.Value.PrintPage(clientInfo.Year, clientInfo.ClientName, clientInfo.FormsetViewModel.ActiveFormView, clientInfo.FormsetViewModel.ActiveSheetView), s => CanPrintPage(clientInfo));

      // Without this, the page and form menu, toolbar and context items would keep the enabled
      // state they had when first queried. A change of the active form changes the active sheet too.
      var subscription = clientInfo.FormsetViewModel.ActiveSheetViewChanged.Subscribe(model => { printActiveSheetPageCommand.RaiseCanExecuteChanged(); printActiveSheetCommand.RaiseCanExecuteChanged(); });

      // An item with an empty command sits at the "_Client" > "Print" path, and the items that
      // follow extend that path.
      host.AddMenuItem(new PluginCommand(), 2, "TopMenu", "_Client", "Print");
      host.AddMenuItem(new PluginCommand { Command = _printHelper.Value.ChangePrinterCommand, Caption = "C_hange Printer...", CommandParameter = "TaxManager.Menu", InputGesture = "Ctrl+H" }, 3, "TopMenu", "_Client", "Print", "C_hange Printer...");

      host.AddKeyBinding(new PluginCommand { Command = _printHelper.Value.ChangePrinterCommand, CommandParameter = "TaxManager.Keyboard", ShortcutKey = new KeyGesture(Key.H, ModifierKeys.Control) });

      // The menu item and the Ctrl+P binding run the same whole-formset command and differ only in
      // the parameter logged to the metric.
      host.AddMenuItem(new PluginCommand { Caption = "_Print Client/Create PDF...", Command = printClientFormsCommand, CommandParameter = "Menu", InputGesture = "Ctrl+P" }, 4, "TopMenu", "_Client", "Print", "_Print Client/Create PDF...");

      host.AddKeyBinding(new PluginCommand { Command = printClientFormsCommand, CommandParameter = "Keyboard", ShortcutKey = new KeyGesture(Key.P, ModifierKeys.Control) });

      host.AddMenuItem(new PluginCommand { Command = printActiveSheetCommand, Caption = "Print Current _Form", CommandParameter = "Menu"}, 5, "TopMenu", "_Client", "Print", "Print Current _Form");
      host.AddMenuItem(new PluginCommand { Command = printActiveSheetPageCommand, Caption = "P_rint Current Page", CommandParameter = "Menu" }, 6, "TopMenu", "_Client", "Print", "P_rint Current Page");

      // Unlike the menu and keyboard entries, the toolbar button sets no CommandParameter.
      var printToolbarCommand = new PluginCommand { Caption = "Print\\PDF", ToolTip = "Print Client Forms/Create PDF", Command = printClientFormsCommand };
      printToolbarCommand.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Printer.png");
      host.AddToolbarItem(printToolbarCommand, 7, "default", "default", "Print");

      // The form and page buttons share the Print_page image, so only their captions and tooltips
      // tell them apart.
      var printFormToolbarCommand = new PluginCommand { Caption = "Print Form", ToolTip = "Print Current Form", Command = printActiveSheetCommand };
      printFormToolbarCommand.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Print_page.png");
      host.AddToolbarItem(printFormToolbarCommand, 8, "default", "default", "Print Form");

      var printPageToolbarCommand = new PluginCommand { Command = printActiveSheetPageCommand, Caption = "Page", ToolTip = "Print Current Page" };
      printPageToolbarCommand.SetImageFromPackUri("/Sollavo.IntelliForms.BaseModels;component/Images/Print_page.png");
      host.AddToolbarItem(printPageToolbarCommand, 9, "default", "default", "Page");

      host.AddMenuItem(new PluginCommand(), 5, "TaxManagerContextMenu", "Miscellaneous");
      host.AddMenuItem(new PluginCommand { Caption = "Print Current Page", Command = printActiveSheetPageCommand, CommandParameter = "Contextmenu" }, 2, "TaxManagerContextMenu", "Miscellaneous", "Print Current Page");

      // Disposing the result ends the active-sheet subscription and does nothing to the items
      // added to the host.
      return subscription;
    }

    /// <summary>
    /// True only when the formset, the active sheet and the active form are all set and the sheet
    /// reports itself printable when given true. The &amp;&amp; chain stops at the first null, so
    /// no member is read through a null.
    /// </summary>
    private bool CanPrintPage(IOpenedClientInfo clientInfo)
    {
      return clientInfo.FormsetViewModel != null && clientInfo.FormsetViewModel.ActiveSheetView != null && clientInfo.FormsetViewModel.ActiveSheetView.IsPrintable(true) && clientInfo.FormsetViewModel.ActiveFormView != null;
    }
  }
}
