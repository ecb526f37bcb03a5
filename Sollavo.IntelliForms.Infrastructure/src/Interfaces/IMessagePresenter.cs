/*
 * Contract for showing message boxes in three ways. The first uses the library's standard buttons
 * and icon and can add footnotes and a help keyword. The second takes its buttons as caption
 * strings and returns a string, and the third takes ready-made WPF buttons and returns a button.
 */
using System.Collections.Generic;
using Sollavo.IntelliForms.BaseModels.UI;
using static Sollavo.IntelliForms.BaseModels.UI.SimpleMessageBox;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public interface IMessagePresenter
    {
        SimpleMessageBoxResult ShowMessageBox(string message, string title, SimpleMessageBoxButtons buttons, SimpleMessageBoxIcon icon, IEnumerable<FootnoteViewModel> footnoteViewModels = null, string helpKeyword = "");
        string ShowMessageBox(string message, string title, FrameworkElement icon, params string[] buttons);
        ButtonBase ShowMessageBox(string message, string title, FrameworkElement icon, params ButtonBase[] buttons);
    }
}
