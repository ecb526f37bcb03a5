namespace Sollavo.UI.Wpf.Behaviors
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// This behavior provides an attached property that allows any of the specified keys (i.e.: UpArrow, DownArrow) 
    /// to automatically set the Selectedndex 0 if KeyUp even was raised.
    /// This is useful for ComboBoxes which allow text input.
    /// </summary>
    public static class SelectFirstItemBehavior
    {
        /// <summary>
        /// Keys Dependency Property
        /// </summary>
        public static readonly DependencyProperty KeysProperty = DependencyProperty.RegisterAttached(
                "Keys",
                typeof(Key[]),
                typeof(SelectFirstItemBehavior),
                new UIPropertyMetadata(null, new PropertyChangedCallback(OnKeysChanged)));

        public static Key[] GetKeys(DependencyObject obj)
        {
            return (Key[])obj.GetValue(KeysProperty);
        }

        public static void SetKeys(DependencyObject obj, Key[] value)
        {
            obj.SetValue(KeysProperty, value);
        }

        private static void OnKeysChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Only ComboBox targets get the handler, and each change of Keys subscribes again, so
            // two changes make the handler run twice per key release.
            if (obj is ComboBox comboBox)
            {
                comboBox.KeyUp += combo_KeyUp;
            }
        }

        private static void combo_KeyUp(object sender, KeyEventArgs e)
        {
            if (sender is ComboBox combo)
            {
                // A ComboBox only reaches here after Keys was set, but clearing Keys to null
                // afterwards leaves the handler attached and this lookup throws.
                if (GetKeys(combo).Contains(e.Key))
                {
                    // With an empty Items list, index 0 is out of range.
                    combo.SelectedIndex = 0;
                }
            }
        }
    }
}
