using System.Windows;
using System.Windows.Controls;

namespace Sollavo.Infrastructure.UI
{
    /// <summary>
    /// The canvas that holds a sheet's custom user elements (text fields and pictures). Each
    /// element says through CanBeResized whether the user may change its size there.
    /// </summary>
    public class DragCanvas : Canvas
    {
        public static readonly DependencyProperty CanBeResizedProperty =
            DependencyProperty.RegisterAttached("CanBeResized", typeof(bool), typeof(DragCanvas), new FrameworkPropertyMetadata(false));

        public static bool GetCanBeResized(UIElement element)
        {
            return (bool)element.GetValue(CanBeResizedProperty);
        }

        public static void SetCanBeResized(UIElement element, bool value)
        {
            element.SetValue(CanBeResizedProperty, value);
        }
    }
}
