/*
 * Shows modal message dialogs for the rest of the program behind the exported IMessagePresenter
 * interface. The first overload forwards its enum-based buttons and icon, plus optional footnotes
 * and a help keyword, to the BaseModels SimpleMessageBox. The other two build the dialog through
 * SimpleMessage from caller-supplied button text or button controls, parented to the application's
 * active window.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls.Primitives;
using Sollavo.IntelliForms.BaseModels.UI;
using Sollavo.IntelliForms.Infrastructure.Interfaces;
using Sollavo.Runtime.Windows;
using Sollavo.UI.Wpf.UI;
using SimpleMessage = Sollavo.UI.Wpf.UI.SimpleMessage;
using UiSimpleMessageBox = Sollavo.IntelliForms.BaseModels.UI.SimpleMessageBox;
using FootnoteViewModel = Sollavo.IntelliForms.BaseModels.UI.FootnoteViewModel;

namespace Sollavo.IntelliForms.Infrastructure
{
  /// <summary>
  /// Exported under the interface type, so importers ask for IMessagePresenter rather than this
  /// class.
  /// </summary>
  [Export(typeof(IMessagePresenter))]
  public class MessagePresenter : IMessagePresenter
  {
    public UiSimpleMessageBox.SimpleMessageBoxResult ShowMessageBox(string message, string title, UiSimpleMessageBox.SimpleMessageBoxButtons buttons,
                                                                    UiSimpleMessageBox.SimpleMessageBoxIcon icon,
                                                                    IEnumerable<FootnoteViewModel>? footnoteViewModels = null, string helpKeyword = "")
    {
      // Footnotes and help keyword pass through unchanged; their defaults are null and an empty
      // string.
      return UiSimpleMessageBox.Show(message, title, buttons, icon, footnoteViewModels, helpKeyword);
    }

    /// <summary>
    /// Returns the text of the clicked button. The active window owns the dialog.
    /// </summary>
    public string? ShowMessageBox(string message, string title, FrameworkElement icon, params string[] buttons)
    {
      return SimpleMessage.ShowDialog(Application.Current.GetCurrentActiveWindow(), title, message, icon, buttons);
    }

    /// <summary>
    /// Returns the clicked button instance, or null. The dialog is owned by the active window.
    /// </summary>
    public ButtonBase? ShowMessageBox(string message, string title, FrameworkElement icon, params ButtonBase[] buttons)
    {
      return SimpleMessage.ShowDialog(Application.Current.GetCurrentActiveWindow(), title, message, icon, buttons);
    }
  }
}
