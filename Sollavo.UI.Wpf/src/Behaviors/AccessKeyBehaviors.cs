/*
 * Lets a subtree demand that its access keys fire only while Alt is held. Setting RequireAltKey
 * adds or removes an access-key handler on the element, and because the value is inherited, the
 * handler can read it from each press's original source. A press without Alt is swallowed, so no
 * target is activated.
 */
using System.Windows;
using System.Windows.Input;

namespace Sollavo.UI.Wpf.Behaviors
{
    public static class AccessKeyBehaviors
    {
        public static readonly DependencyProperty RequireAltKeyProperty =
            DependencyProperty.RegisterAttached("RequireAltKey", typeof(bool), typeof(AccessKeyBehaviors),
                                                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits, OnRequireAltKeyChanged));

        public static bool GetRequireAltKey(this DependencyObject obj)
        {
            return (bool)obj.GetValue(RequireAltKeyProperty);
        }

        public static void SetRequireAltKey(this DependencyObject obj, bool value)
        {
            obj.SetValue(RequireAltKeyProperty, value);
        }

        private static void OnRequireAltKeyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                AccessKeyManager.AddAccessKeyPressedHandler(sender, OnAccessKeyPressed);
            }
            else
            {
                AccessKeyManager.RemoveAccessKeyPressedHandler(sender, OnAccessKeyPressed);
            }
        }

        /// <summary>
        /// Cancels the press by clearing the target and marking it handled. Alt combined with other
        /// modifiers still passes, because only the Alt bit is tested.
        /// </summary>
        private static void OnAccessKeyPressed(object sender, AccessKeyPressedEventArgs e)
        {
            var elem = e.OriginalSource as DependencyObject;
            if (elem == null || !GetRequireAltKey(elem) ||
                (Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
            {
                return;
            }

            e.Target = null;
            e.Handled = true;
        }
    }
}
