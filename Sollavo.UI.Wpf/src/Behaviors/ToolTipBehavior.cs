/*
 * Defines an inheritable attached boolean, default true, whose change callback copies the new
 * value into ToolTipService.IsEnabled, so setting it on a container switches tooltips for the
 * elements below it.
 */
namespace Sollavo.UI.Wpf.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// This behavior allows setting the ToolTipService.IsEnabled globally.
    /// </summary>
    public static class ToolTipBehavior
    {
        public static readonly DependencyProperty ToolTipsEnabledProperty = DependencyProperty.RegisterAttached(
            "ToolTipsEnabled",
            typeof(bool),
            typeof(ToolTipBehavior),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits, (s, e) =>
            {
                // Objects that are not FrameworkElements are skipped.
                if (s is FrameworkElement element)
                {
                    element.SetValue(ToolTipService.IsEnabledProperty, e.NewValue);
                }
            }));

        public static bool GetToolTipsEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(ToolTipsEnabledProperty);
        }

        public static void SetToolTipsEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(ToolTipsEnabledProperty, value);
        }
    }
}
