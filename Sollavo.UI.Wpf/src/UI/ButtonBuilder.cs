/*
 * Creates WPF buttons for a dialog, either from a standard MessageBoxButton choice or from a list
 * of captions, and tags each button with the value that identifies it. Both caption overloads pass
 * their text through GetButtonContent, which adds access-key underscores to the whole list or to
 * none of it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Sollavo.UI.Wpf.UI
{
    public static class ButtonBuilder
    {
        /// <summary>
        /// Buttons come out in the order Yes, No, OK, Cancel, whichever apply; for example,
        /// YesNoCancel yields Yes as default, then No, then Cancel as the cancel button.
        /// </summary>
        public static IEnumerable<Button> Build(MessageBoxButton buttonTypes)
        {
            // Yes/No/etc.
            if (buttonTypes == MessageBoxButton.YesNo || buttonTypes == MessageBoxButton.YesNoCancel)
            {
                yield return new Button { Content = "_Yes", Tag = MessageBoxResult.Yes, IsDefault = true };
                // No is the cancel button only for YesNo, where no Cancel button follows.
                yield return new Button { Content = "_No", Tag = MessageBoxResult.No, IsCancel = (buttonTypes == MessageBoxButton.YesNo) };
            }

            // OK/OK-Cancel
            if (buttonTypes == MessageBoxButton.OK || buttonTypes == MessageBoxButton.OKCancel)
            {
                // With OK alone, the single button is both default and cancel, so Enter and Escape
                // both give OK.
                yield return new Button { Content = "_OK", Tag = MessageBoxResult.OK, IsDefault = true, IsCancel = (buttonTypes == MessageBoxButton.OK) };
            }

            // Cancel (more than just OK)
            if (buttonTypes == MessageBoxButton.OKCancel || buttonTypes == MessageBoxButton.YesNoCancel)
            {
                yield return new Button { Content = "_Cancel", Tag = MessageBoxResult.Cancel, IsCancel = true };
            }
        }


        public static IEnumerable<ButtonBase> Build(IEnumerable<string> buttons)
        {
            // Tag keeps the caption without any added underscore, so the caller can match a
            // clicked button to the text it passed in.
            return buttons.GetButtonContent().Select(item => new Button { Content = item.Item1, Tag = item.Item2 });
        }

        public static IEnumerable<ButtonBase> Build(IEnumerable<string> buttons, string defaultButton, string cancelButton)
        {
            // defaultButton and cancelButton are compared with the displayed content, which
            // includes any underscore GetButtonContent added.
            return buttons.GetButtonContent().Select(item => new Button 
                { Content = item.Item1, Tag = item.Item2, 
                  IsDefault = item.Item1.Equals(defaultButton), 
                  IsCancel = item.Item1.Equals(cancelButton)
                });
        }

        // Uses a '_' for the display string to make the display string be the tag
        private static IEnumerable<System.Tuple<string, string>> GetButtonContent(this IEnumerable<string> buttonText)
        {
            // If any caption already contains an underscore, all captions are used as written;
            // otherwise each gets a leading one. For example, Save and Later become content _Save
            // and _Later with tags Save and Later.
            return buttonText.Any(t => t.Contains("_")) 
                ? buttonText.Select(t => System.Tuple.Create(t, t)) 
                : buttonText.Select(t => System.Tuple.Create("_" + t, t));
        }
    }
}
