/*
 * Connects WPF routed events on a framework element to the sheet UI event handler exposed by the
 * element's data context. WireUp subscribes static handlers chosen by the hosted control type, and
 * TearDown removes the same set, so both must be called with the same type for a given element.
 * Each handler reads DataContext when the event fires, casts it to TDataContext, and forwards the
 * event along with the context. Mouse button and move events also pass the pointer position
 * relative to the element. A missing context or handler makes the event a no-op.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Sollavo.Runtime.UI.ViewModel.Sheet.Interactivity;

namespace Sollavo.Runtime.UI.Views.Interactivity
{
    /// <summary>
    /// The class constraint allows the as-cast in each handler, and the interface constraint
    /// supplies the SheetUiEventHandler property.
    /// </summary>
    public static class UiEventHandler<TDataContext>
        where TDataContext: class, ISupportUiEventHandler<TDataContext>
    {
        /// <summary>
        /// Elements wired this way must be torn down with HostedControlType.Default.
        /// </summary>
        public static void WireUp(FrameworkElement element)
        {
            WireUp(element, HostedControlType.Default);
        }

        public static void WireUp(FrameworkElement element, HostedControlType hostedControlType)
        {
            // Button adds Click, TextBox adds its own PreviewKeyDown handler, and Default adds the
            // plain one. All three then take the shared set below. Canvas returns early and gets
            // mouse events only, with no keyboard or text events.
            switch (hostedControlType)
            {
                case HostedControlType.Button:
                    // A non-Button element fails here before any handler is attached, so nothing
                    // is left half-wired.
                    if(!(element is Button button)) {
                        throw new Exception(string.Format("Expected a Button control but got {0}", element.GetType().FullName));
                    }
                    button.Click += ButtonClickClickHandler;
                    break;
                
                case HostedControlType.TextBox:
                    element.PreviewKeyDown += TextBoxPreviewKeyDownHandler;
                    break;

                case HostedControlType.Canvas:
                    element.PreviewMouseLeftButtonDown += PreviewMouseLeftButtonDownHandler;
                    element.MouseLeftButtonDown += MouseLeftButtonDownHandler;
                    element.MouseLeftButtonUp += MouseLeftButtonUpHandler;
                    element.PreviewMouseRightButtonDown += PreviewMouseRightButtonDownHandler;
                    element.MouseRightButtonDown += MouseRightButtonDownHandler;
                    element.MouseRightButtonUp += MouseRightButtonUpHandler;
                    element.MouseMove += MouseMoveHandler;
                    element.MouseWheel += MouseWheelHandler;
                    element.MouseLeave += MouseLeaveHandler;
                    element.MouseEnter += MouseEnterHandler;
                    // Returning skips the shared block, which would otherwise subscribe the same
                    // mouse handlers a second time.
                    return;

                default:
                    element.PreviewKeyDown += PreviewKeyDownHandler;
                    break;
            }

            // These subscriptions are shared by every type except Canvas.
            element.PreviewTextInput += PreviewTextInputHandler;
            element.TextInput += TextInputHandler;
            element.KeyDown += KeyDownHandler;
            element.KeyUp += KeyUpHandler;
            element.PreviewMouseLeftButtonDown += PreviewMouseLeftButtonDownHandler;
            element.MouseLeftButtonDown += MouseLeftButtonDownHandler;
            element.MouseLeftButtonUp += MouseLeftButtonUpHandler;
            element.PreviewMouseRightButtonDown += PreviewMouseRightButtonDownHandler;
            element.MouseRightButtonDown += MouseRightButtonDownHandler;
            element.MouseRightButtonUp += MouseRightButtonUpHandler;
            element.MouseMove += MouseMoveHandler;
            element.MouseWheel += MouseWheelHandler;
            element.MouseLeave += MouseLeaveHandler;
            element.MouseEnter += MouseEnterHandler;
        }

        private static void MouseEnterHandler(object sender, MouseEventArgs e)
        {
            // Sender is the element the handler was attached to, and WireUp only accepts a
            // FrameworkElement.
            var element = (FrameworkElement)sender;
            // DataContext is read on every event, so rebinding the element redirects events
            // without rewiring. A context of another type is ignored.
            var dc = element.DataContext as TDataContext;

            if (dc == null) {
                return;
            }

            // A null handler drops the event silently, as in every handler below.
            dc.SheetUiEventHandler?.MouseEnter(dc, e);
        }

        private static void MouseLeaveHandler(object sender, MouseEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var dc = element.DataContext as TDataContext;

            if (dc == null) {
                return;
            }

            dc.SheetUiEventHandler?.MouseLeave(dc, e);
        }

        private static void MouseWheelHandler(object sender, MouseWheelEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var dc = element.DataContext as TDataContext;

            if (dc == null) {
                return;
            }

            dc.SheetUiEventHandler?.MouseWheel(dc, e);
        }

        private static void ButtonClickClickHandler(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var dc = element.DataContext as TDataContext;

            if (dc == null) {
                return;
            }

            // Click passes no pointer position, unlike the button and move callbacks.
            dc.SheetUiEventHandler?.Click(dc, e);
        }

        private static void MouseMoveHandler(object sender, MouseEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var dc = element.DataContext as TDataContext;

            if (dc == null) {
                return;
            }

            // The position is relative to the element itself, not to the window or the sheet.
            dc.SheetUiEventHandler?.MouseMove(dc, e, e.GetPosition(element));
        }

        private static void MouseRightButtonUpHandler(object sender, MouseButtonEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var dc = element.DataContext as TDataContext;

            if (dc == null) {
                return;
            }

            dc.SheetUiEventHandler?.RightButtonUp(dc, e, e.GetPosition(element));
        }

        private static void MouseRightButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var dc = element.DataContext as TDataContext;

            if (dc == null) {
                return;
            }

            dc.SheetUiEventHandler?.RightButtonDown(dc, e, e.GetPosition(element));
        }

        private static void PreviewMouseRightButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var dc = element.DataContext as TDataContext;

            if (dc == null) {
                return;
            }

            // The tunnelling preview event and the bubbling event reach separate callbacks, so a
            // handler can act before or after the element's own processing.
            dc.SheetUiEventHandler?.PreviewRightButtonDown(dc, e, e.GetPosition(element));
        }

        private static void MouseLeftButtonUpHandler(object sender, MouseButtonEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var dc = element.DataContext as TDataContext;

            if (dc == null) {
                return;
            }

            dc.SheetUiEventHandler?.LeftButtonUp(dc, e, e.GetPosition(element));
        }

        private static void MouseLeftButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var dc = element.DataContext as TDataContext;

            if (dc == null) {
                return;
            }

            dc.SheetUiEventHandler?.LeftButtonDown(dc, e, e.GetPosition(element));
        }

        private static void PreviewMouseLeftButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var dc = element.DataContext as TDataContext;

            if (dc == null) {
                return;
            }

            var interactor = dc.SheetUiEventHandler;

            if (interactor == null) {
                return;
            }

            // A double click is reported from the preview press, before PreviewLeftButtonDown. If
            // MouseDoubleClick marks the event handled, the single-press handling is skipped, so
            // focus and BeginEdit are not triggered. A ClickCount of 1 or 3 reaches only
            // PreviewLeftButtonDown.
            if (e.ClickCount == 2) {
                interactor.MouseDoubleClick(dc, e, e.GetPosition(element));
            }

            // Handled is checked on single clicks too, so an earlier handler that marked the press
            // handled also suppresses this call.
            if (!e.Handled) {
                interactor.PreviewLeftButtonDown(dc, e, e.GetPosition(element));
            }
        }

        private static void KeyUpHandler(object sender, KeyEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var dc = element.DataContext as TDataContext;

            if (dc == null) {
                return;
            }

            dc.SheetUiEventHandler?.KeyUp(dc, e);
        }

        private static void TextInputHandler(object sender, TextCompositionEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var dc = element.DataContext as TDataContext;

            if (dc == null) {
                return;
            }

            // WPF skips this handler when PreviewTextInput has already marked the text handled.
            dc.SheetUiEventHandler?.TextInput(dc, e);
        }

        private static void PreviewTextInputHandler(object sender, TextCompositionEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var dc = element.DataContext as TDataContext;

            if (dc == null) {
                return;
            }

            dc.SheetUiEventHandler?.PreviewTextInput(dc, e);
        }

        private static void KeyDownHandler(object sender, KeyEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var dc = element.DataContext as TDataContext;

            if (dc == null) {
                return;
            }

            dc.SheetUiEventHandler?.KeyDown(dc, e);
        }

        private static void PreviewKeyDownHandler(object sender, KeyEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var dc = element.DataContext as TDataContext;

            if(dc == null) {
                return;
            }

            dc.SheetUiEventHandler?.PreviewKeyDown(dc, e);
        }

        private static void TextBoxPreviewKeyDownHandler(object sender, KeyEventArgs keyEventArgs)
        {
            var element = (FrameworkElement)sender;
            var dc = element.DataContext as TDataContext;

            // Unlike the other handlers, a null context is folded into the null-handler check.
            var interactor = dc?.SheetUiEventHandler;

            if (interactor == null) {
                return;
            }

            // Space runs through four callbacks in turn (preview key, key, preview text, text) and
            // stops at the first one that marks it handled.
            if (keyEventArgs.Key == Key.Space) {
                // How we call these doesn't matter as they just pass through to do the BooleanView.
                // It is all the same to them.
                interactor.PreviewKeyDown(dc, keyEventArgs);
                if(keyEventArgs.Handled) {
                    return;
                }
                interactor.KeyDown(dc, keyEventArgs);
                if(keyEventArgs.Handled) {
                    return;
                }

                // But the space isn't the same for the text box so we need to have one of them do that.
                TextComposition composition = new System.Windows.Input.TextComposition(InputManager.Current, Keyboard.FocusedElement, " ");
                // The synthetic args reuse the key's device. They are tagged as PreviewTextInput
                // for the first call and retagged as TextInput for the second, so one instance
                // serves both callbacks.
                TextCompositionEventArgs textArgs = new TextCompositionEventArgs(keyEventArgs.Device, composition)
                    {RoutedEvent = UIElement.PreviewTextInputEvent};

                interactor.PreviewTextInput(dc, textArgs);
                if (textArgs.Handled)
                {
                    // Marking the key handled keeps the TextBox from typing the space as well. If
                    // neither text callback handles it, the key continues unhandled and the
                    // TextBox inserts the space itself.
                    keyEventArgs.Handled = true;
                    return;
                }

                textArgs.RoutedEvent = UIElement.TextInputEvent;
                interactor.TextInput(dc, textArgs);
                if (textArgs.Handled)
                {
                    keyEventArgs.Handled = true;
                    return;
                }
            }
            else
            {
                // Every other key gets the same PreviewKeyDown forwarding as the default wiring.
                // KeyDown still arrives through the shared subscription.
                interactor.PreviewKeyDown(dc, keyEventArgs);
            }
        }



        /// <summary>
        /// Mirror of WireUp, so it needs the same hostedControlType. Passing a different type
        /// leaves some handlers attached, and removing a handler that was never added does nothing
        /// in WPF.
        /// </summary>
        public static void TearDown(FrameworkElement element, HostedControlType hostedControlType)
        {
            switch(hostedControlType) {
                case HostedControlType.Button:
                    // Throws before any handler is removed, just as WireUp throws before
                    // attaching.
                    if(!(element is Button button)) {
                        throw new Exception(string.Format("Expected a Button control but got {0}", element.GetType().FullName));
                    }
                    button.Click -= ButtonClickClickHandler;
                    break;

                case HostedControlType.TextBox:
                    element.PreviewKeyDown -= TextBoxPreviewKeyDownHandler;
                    break;

                case HostedControlType.Canvas:
                    element.PreviewMouseLeftButtonDown -= PreviewMouseLeftButtonDownHandler;
                    element.MouseLeftButtonDown -= MouseLeftButtonDownHandler;
                    element.MouseLeftButtonUp -= MouseLeftButtonUpHandler;
                    element.PreviewMouseRightButtonDown -= PreviewMouseRightButtonDownHandler;
                    element.MouseRightButtonDown -= MouseRightButtonDownHandler;
                    element.MouseRightButtonUp -= MouseRightButtonUpHandler;
                    element.MouseMove -= MouseMoveHandler;
                    element.MouseWheel -= MouseWheelHandler;
                    element.MouseLeave -= MouseLeaveHandler;
                    element.MouseEnter -= MouseEnterHandler;
                    // The early return matches WireUp's Canvas case, which never subscribed the
                    // shared set.
                    return;

                default:
                    element.PreviewKeyDown -= PreviewKeyDownHandler;
                    break;
            }

            element.PreviewTextInput -= PreviewTextInputHandler;
            element.TextInput -= TextInputHandler;
            element.KeyDown -= KeyDownHandler;
            element.KeyUp -= KeyUpHandler;
            element.PreviewMouseLeftButtonDown -= PreviewMouseLeftButtonDownHandler;
            element.MouseLeftButtonDown -= MouseLeftButtonDownHandler;
            element.MouseLeftButtonUp -= MouseLeftButtonUpHandler;
            element.PreviewMouseRightButtonDown -= PreviewMouseRightButtonDownHandler;
            element.MouseRightButtonDown -= MouseRightButtonDownHandler;
            element.MouseRightButtonUp -= MouseRightButtonUpHandler;
            element.MouseMove -= MouseMoveHandler;
            element.MouseWheel -= MouseWheelHandler;
            element.MouseLeave -= MouseLeaveHandler;
            element.MouseEnter -= MouseEnterHandler;
        }
    }
}
