/*
 * Holds a shared command that, when executed, shows an information dialog saying the feature is
 * not yet implemented, owned by the current active window.
 */
using System.Windows;
using Prism.Commands;
using Sollavo.Core;
using Sollavo.Runtime.Windows;
using Sollavo.UI.Wpf.UI;

namespace Sollavo.IntelliForms.Infrastructure
{
  public static class Commands
  {
    public static DelegateCommand FeatureNotImplementedCommand = new DelegateCommand(()
      => SimpleMessage.ShowDialog(Application.Current.GetCurrentActiveWindow(), "Information",
        "Feature not yet implemented", SollavoDialogIcons.Information));
  }
}
