/*
 * Hides chosen entries in a DocumentViewer's find-toolbar options menu. The attached string is
 * split on commas into header texts. Once the template exists, the find toolbar host part is
 * looked up and its items are searched depth-first for the element named OptionsMenuItem. Each
 * submenu item is then collapsed when its header, with underscores removed, is in the list, and
 * made visible otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace Sollavo.UI.Wpf.Behaviors
{
    public static class DocumentViewerBehavior
    {
        public static readonly DependencyProperty UndesiredFindItemsProperty =
          DependencyProperty.RegisterAttached("UndesiredFindItems",
              typeof(string),
              typeof(DocumentViewerBehavior),
              new PropertyMetadata(new PropertyChangedCallback(UndesiredFindItemsChanged)));

        private static void UndesiredFindItemsChanged(
            DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs e)
        {
            var dv = dependencyObject as DocumentViewer;
            if (dv == null)
            {
                throw new InvalidOperationException(
                    "UndesiredFindItems can only be set on DocumentViewer");
            }
            // Null or empty gives an empty list, so every option becomes visible again. Parts are
            // not trimmed, so "A, B" yields " B", which does not match a header "B".
            var undesiredFindItems = e.NewValue as string;
            var list = string.IsNullOrEmpty(undesiredFindItems) ?
                new List<string>() :
                undesiredFindItems.Split(',').ToList();
            // If the template is still missing after ApplyTemplate, the work is queued on the
            // dispatcher at ApplicationIdle, so it runs after the higher-priority work that is
            // pending.
            dv.ApplyTemplate();
            if (dv.Template == null)
            {
                // Applying the template not complete yet - need to delay
                Application.Current.Dispatcher.BeginInvoke(
                    DispatcherPriority.ApplicationIdle,
                    new Action(() => HideMenus(dv, list)));
            }
            else
            {
                HideMenus(dv, list);
            }
        }

        private static void HideMenus(DocumentViewer dv, List<string> list)
        {
            try
            {
                var menuContainer = dv.Template.FindName("PART_FindToolBarHost", dv) as ContentControl;
                var menuPanel = menuContainer.Content as ItemsControl;
                var menuItems = menuPanel.Items.OfType<UIElement>();
                var optionsMenuParent = menuItems.Select(c => FindNamedChild(c, "OptionsMenuItem"));
                var optionsMenuContainers = optionsMenuParent.WhereNotNull();
                var optionsMenuItems = optionsMenuContainers.OfType<MenuItem>().FirstOrDefault();

                // Underscores mark access keys in headers, so a header "_Abc" compares as "Abc".
                // Unlisted items are set Visible, which undoes an earlier hide when the property
                // changes.
                foreach (MenuItem item in optionsMenuItems.Items.OfType<MenuItem>())
                {
                    item.Visibility = list.Contains(
                        item.Header.ToString().Replace("_", "")) ?
                        Visibility.Collapsed :
                        Visibility.Visible;
                }
            }
            catch (Exception) // minimal robustness - in case the style does not apply at all
            {
            }
        }

        /// <summary>
        /// Runs a depth-first, pre-order search of the visual tree: each child's Name is tested
        /// before its own children are searched, and the first match wins. Returns null when
        /// nothing matches.
        /// </summary>
        private static DependencyObject FindNamedChild(DependencyObject obj, string targetName)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                var name = child.GetValue(FrameworkElement.NameProperty) as string;
                if (!string.IsNullOrEmpty(name) && name == targetName)
                {
                    return child;
                }
                var res = FindNamedChild(child, targetName);
                if (res != null)
                {
                    return res;
                }
            }
            return null;
        }

        public static void SetUndesiredFindItems(UIElement element, string value)
        {
            element.SetValue(UndesiredFindItemsProperty, value);
        }

        public static string GetUndesiredFindItems(UIElement element)
        {
            return (string)element.GetValue(UndesiredFindItemsProperty);
        }
    }
}
