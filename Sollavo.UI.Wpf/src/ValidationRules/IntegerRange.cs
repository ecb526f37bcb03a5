/*
 * DependencyObject holding a minimum and maximum as dependency properties so XAML can bind them.
 * It tests whether an integer lies inside the inclusive range.
 */
using System;
using System.Windows;

namespace Sollavo.UI.Wpf.ValidationRules
{
    public class IntegerRange : DependencyObject
    {
        // Dependency properties

        public static readonly DependencyProperty MinimumValueProperty = 
            DependencyProperty.Register("MinimumValue", typeof(int), typeof(IntegerRange));
        public static readonly DependencyProperty MaximumValueProperty =
            DependencyProperty.Register("MaximumValue", typeof(int), typeof(IntegerRange));

        // Public Bindings

        public int MinimumValue
        {
            get { return (int)GetValue(MinimumValueProperty); }
            set { SetValue(MinimumValueProperty, value); }
        }

        public int MaximumValue
        {
            get { return (int)GetValue(MaximumValueProperty); }
            set { SetValue(MaximumValueProperty, value); }
        }

        public bool IsInRange(int value)
        {
            // The bounds are ordered first, so a reversed pair still works: Minimum 10 and Maximum
            // 1 accept 1 through 10. With both unset at 0, only 0 passes.
            var minimum = Math.Min(MinimumValue, MaximumValue);
            var maximum = Math.Max(MinimumValue, MaximumValue);
            return value >= minimum && value <= maximum;
        }
    }
}
