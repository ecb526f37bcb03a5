/*
 * Holds what a dialog request shows, a title, message, buttons and optional icon, plus a Result
 * that starts as MessageBoxResult.None and is the only property settable after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public class SimpleDialogRequestArgs : EventArgs
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public ButtonBase[] Buttons { get; private set; }
        public FrameworkElement Icon { get; private set; }
        public MessageBoxResult Result { get; set; }

        public SimpleDialogRequestArgs(string title, string message, IEnumerable<ButtonBase> buttons = null, FrameworkElement icon = null)
        {
            Title = title;
            Message = message;
            // With no buttons given, one OK button tagged MessageBoxResult.OK is both default and
            // cancel, so Enter and Escape both press it; a given sequence is copied into an array.
            Buttons = (buttons == null)
                ? new ButtonBase[] { new Button { Content = "_OK", Tag = MessageBoxResult.OK, IsDefault = true, IsCancel = true } }
                : buttons.ToArray();
            Icon = icon;
            Result = MessageBoxResult.None;
        }
    }
}
