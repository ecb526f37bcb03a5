/*
 * Provides an attached bool property that makes a TextBox select all of its text when it gets
 * focus, whether by keyboard, by a first mouse click or by a double-click. Setting the property to
 * true adds three routed event handlers, and setting it to false removes the same three again.
 * SelectivelyIgnoreMouseButton turns the first click on an unfocused box into a plain focus
 * change, and SelectAllText then selects all of the text after the pending click handling has
 * finished.
 */
namespace Sollavo.Taxes.UI
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    [Obsolete("TextBoxBehaviors has been moved to Sollavo.UI.Wpf")]
    public class TextBoxBehaviors
    {
        public static readonly DependencyProperty SelectAllOnFocusProperty =
            DependencyProperty.RegisterAttached(
                "SelectAllOnFocus",
                typeof(bool),
                typeof(TextBoxBehaviors),
                new UIPropertyMetadata(false, SelectAllOnFocusChanged));

        public static bool GetSelectAllOnFocus(DependencyObject target)
        {
            return (bool)target.GetValue(SelectAllOnFocusProperty);
        }

        public static void SetSelectAllOnFocus(DependencyObject target, bool value)
        {
            target.SetValue(SelectAllOnFocusProperty, value);
        }

        private static void SelectAllOnFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as TextBox;
            if (textBox == null)
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                // Passing true registers the handlers even for events that other handlers have
                // already marked as handled.
                textBox.AddHandler(TextBox.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(SelectivelyIgnoreMouseButton), true);
                textBox.AddHandler(TextBox.GotKeyboardFocusEvent, new RoutedEventHandler(SelectAllText), true);
                textBox.AddHandler(Control.MouseDoubleClickEvent, new RoutedEventHandler(SelectAllText), true);
            }
            else
            {
                // The removals build new delegates, but delegates for the same static method
                // compare as equal, so these remove the ones added above.
                textBox.RemoveHandler(TextBox.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(SelectivelyIgnoreMouseButton));
                textBox.RemoveHandler(TextBox.GotKeyboardFocusEvent, new RoutedEventHandler(SelectAllText));
                textBox.RemoveHandler(Control.MouseDoubleClickEvent, new RoutedEventHandler(SelectAllText));
            }
        }

        private static void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            // Find the TextBox
            DependencyObject parent = e.OriginalSource as UIElement;
            // A click usually comes from an inner element of the TextBox's template, so the code
            // walks up the visual tree until it reaches the TextBox itself.
            while (parent != null && !(parent is TextBox))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            if (parent != null)
            {
                var textBox = (TextBox)parent;
                if (!textBox.IsKeyboardFocusWithin)
                {
                    // If the text box is not yet focussed, give it the focus and
                    // stop further processing of this click event.
                    textBox.Focus();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// The handler is registered both for GotKeyboardFocus and for MouseDoubleClick.
        /// </summary>
        private static void SelectAllText(object sender, RoutedEventArgs e)
        {
            TextBox textBox = e.OriginalSource as TextBox;
            if (textBox != null)
            {
                // Selection is deferred to ContextIdle priority so it runs after the current input
                // has been processed; an immediate SelectAll could be undone by the mouse placing
                // the caret.
                textBox.Dispatcher.BeginInvoke(
                    new Action(() => textBox.SelectAll()),
                    DispatcherPriority.ContextIdle,
                    null);
            }
        }
    }
}
