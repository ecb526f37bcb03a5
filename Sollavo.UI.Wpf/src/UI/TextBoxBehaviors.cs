/*
 * Provides the attached SelectAllOnFocus behavior for text and password boxes. Turning it on
 * attaches handlers, and turning it off removes them. The first click on an unfocused box only
 * gives it focus, instead of placing the caret. Focus and double click then select all the text,
 * deferred through the dispatcher so the control's own mouse and focus handling cannot undo the
 * selection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Sollavo.UI.Wpf.UI
{
    public class TextBoxBehaviors
    {
        public static readonly DependencyProperty SelectAllOnFocusProperty;

        [AttachedPropertyBrowsableForType(typeof(System.Windows.Controls.TextBox))]
        [AttachedPropertyBrowsableForType(typeof(System.Windows.Controls.PasswordBox))]
        public static bool GetSelectAllOnFocus(DependencyObject target)
        {
            return (bool)target.GetValue(SelectAllOnFocusProperty);
        }
        public static void SetSelectAllOnFocus(DependencyObject target, bool value)
        {
            target.SetValue(SelectAllOnFocusProperty, value);
        }
        /// <summary>
        /// Each handler is a static method, so RemoveHandler can use new delegate instances and
        /// still match the ones added earlier, because delegate equality compares target and
        /// method.
        /// </summary>
        private static void SelectAllOnFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Control control = d as Control;

            // Targets that are not Controls are silently ignored.
            if (control == null)
                return;

            if ((bool)e.NewValue)
            {
                // handledEventsToo is true because the box may mark these mouse and focus events
                // handled itself, which would otherwise suppress these handlers.
                control.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent,
                    new MouseButtonEventHandler(SelectivelyIgnoreMouseButton), handledEventsToo: true);
                control.AddHandler(UIElement.GotKeyboardFocusEvent,
                    new RoutedEventHandler(SelectAllText), handledEventsToo: true);
                control.AddHandler(Control.MouseDoubleClickEvent,
                    new RoutedEventHandler(SelectAllText), handledEventsToo: true);
            }
            else
            {
                control.RemoveHandler(UIElement.PreviewMouseLeftButtonDownEvent,
                    new MouseButtonEventHandler(SelectivelyIgnoreMouseButton));
                control.RemoveHandler(UIElement.GotKeyboardFocusEvent,
                    new RoutedEventHandler(SelectAllText));
                control.RemoveHandler(Control.MouseDoubleClickEvent,
                    new RoutedEventHandler(SelectAllText));
            }
        }

        /// <summary>
        /// Registers the attached property with a default of false, so nothing is hooked until a
        /// true value is set.
        /// </summary>
        static TextBoxBehaviors()
        {
            SelectAllOnFocusProperty =
                DependencyProperty.RegisterAttached("SelectAllOnFocus", typeof(bool), typeof(TextBoxBehaviors),
                                                    new UIPropertyMetadata(false, SelectAllOnFocusChanged));
        }

        /// <summary>
        /// The click may land on an element inside the box's template, so the code walks up the
        /// visual tree to the nearest TextBox or PasswordBox.
        /// </summary>
        private static void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
        {
            // Find the TextBox
            DependencyObject parent = e.OriginalSource as UIElement;

            while (parent != null && !(parent is System.Windows.Controls.TextBox || parent is System.Windows.Controls.PasswordBox))
                parent = VisualTreeHelper.GetParent(parent);
            if (parent != null)
            {
                var textBox = (Control)parent;
                // Marking the first click handled stops the box from placing the caret. The focus
                // change then triggers SelectAllText, while later clicks on a focused box behave
                // normally.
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
        /// Deferring SelectAll to ContextIdle lets pending input processing finish first. Otherwise
        /// a mouse-up that moves the caret could clear the selection.
        /// </summary>
        private static void SelectAllText(object sender, RoutedEventArgs e)
        {
            var textBox = e.OriginalSource as TextBox;
            if (textBox != null)
            {
                textBox.Dispatcher.BeginInvoke(new Action(() => textBox.SelectAll()), DispatcherPriority.ContextIdle);
                return;
            }

            var passwordBox = e.OriginalSource as PasswordBox;
            if (passwordBox != null)
            {
                passwordBox.Dispatcher.BeginInvoke(new Action(() => passwordBox.SelectAll()), DispatcherPriority.ContextIdle);
                return;
            }
        }
    }
}
