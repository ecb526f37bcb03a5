/*
 * Registers an attached boolean whose change callback works only on a TabItem: it applies the
 * item's template, searches the resulting visual tree for a ContentPresenter, and sets that
 * presenter's horizontal alignment to Stretch. Setting it on any other element does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sollavo.UI.Wpf.Behaviors
{
    /// <summary>
    /// This class contains properties that a parent can use to implement tab behavior.
    /// </summary>
    public static class TabBehaviors
    {
        public static bool GetStretchTabHeader(DependencyObject d)
        {
            return (bool)d.GetValue(StretchTabHeaderProperty);
        }

        public static void SetStretchTabHeader(DependencyObject d, bool value)
        {
            d.SetValue(StretchTabHeaderProperty, value);
        }

        // Using a DependencyProperty as the backing store for StretchTab.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty StretchTabHeaderProperty =
            DependencyProperty.RegisterAttached("StretchTabHeader", typeof(bool), typeof(TabBehaviors), new PropertyMetadata(
                new PropertyChangedCallback(StretchTabHeaderChanged)));

        /// <summary>
        /// Looks first at the direct children for a ContentPresenter and only then recurses into
        /// each child in order, so a presenter one level down wins over deeper ones; returns null
        /// when no presenter exists.
        /// </summary>
        private static DependencyObject DrillForPresenter(DependencyObject element)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                if (child is ContentPresenter)
                {
                    return child;
                }
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                DependencyObject child = DrillForPresenter(VisualTreeHelper.GetChild(element, i));
                if (child != null)
                {
                    return child;
                }
            }

            return null;
        }

        private static void StretchTabHeaderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tabItem = d as TabItem;
            if (tabItem == null)
            {
                return;
            }

            // Building the template first lets the search find the presenter even if the property
            // is set before the item has been loaded.
            tabItem.ApplyTemplate();

            var presenter = DrillForPresenter(tabItem) as ContentPresenter;
            if (presenter != null)
            {
                presenter.HorizontalAlignment = HorizontalAlignment.Stretch;
            }
        }
    }
}
