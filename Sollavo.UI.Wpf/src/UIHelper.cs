using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;

namespace Sollavo.UI.Wpf
{
    /// <summary>
    /// Searches of the visual tree, and the screen the application is on.
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// The first descendant of type T, breadth first; with a name, the first of type T with
        /// that name. Null when there is none.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            var queue = new Queue<DependencyObject>();
            queue.Enqueue(parent);
            while (queue.Count > 0)
            {
                var current = queue.Dequeue();
                foreach (var child in Children(current))
                {
                    var typed = child as T;
                    if (typed != null)
                    {
                        if (string.IsNullOrEmpty(childName))
                        {
                            return typed;
                        }
                        var element = child as FrameworkElement;
                        if (element != null && element.Name == childName)
                        {
                            return typed;
                        }
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        /// <summary>
        /// Every descendant of type T, in visual-tree order. Below a match the search goes on, so
        /// nested matches are found too.
        /// </summary>
        public static IEnumerable<T> FindChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
            {
                yield break;
            }

            foreach (var child in Children(parent))
            {
                var typed = child as T;
                if (typed != null)
                {
                    yield return typed;
                }
                foreach (var descendant in FindChildren<T>(child))
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// True when the element clicked (originalSource) is, or lies inside, a button that is
        /// itself inside sender: the click belongs to that button.
        /// </summary>
        public static bool IsButtonElement(object sender, object originalSource)
        {
            var current = originalSource as DependencyObject;
            while (current != null && !ReferenceEquals(current, sender))
            {
                if (current is ButtonBase)
                {
                    return true;
                }
                current = Parent(current);
            }
            return false;
        }

        /// <summary>
        /// The index in System.Windows.Forms.Screen.AllScreens of the screen that holds the main
        /// window; 0 without a main window.
        /// </summary>
        public static int IndexOfCurrentScreen()
        {
            var window = Application.Current == null ? null : Application.Current.MainWindow;
            if (window == null)
            {
                return 0;
            }

            var handle = new WindowInteropHelper(window).Handle;
            var screen = System.Windows.Forms.Screen.FromHandle(handle);
            var index = System.Windows.Forms.Screen.AllScreens.ToList().FindIndex(s => s.DeviceName == screen.DeviceName);
            return index < 0 ? 0 : index;
        }

        private static IEnumerable<DependencyObject> Children(DependencyObject parent)
        {
            if (parent is Visual || parent is System.Windows.Media.Media3D.Visual3D)
            {
                var count = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < count; i++)
                {
                    yield return VisualTreeHelper.GetChild(parent, i);
                }
            }
        }

        private static DependencyObject Parent(DependencyObject element)
        {
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
            {
                return VisualTreeHelper.GetParent(element);
            }
            var content = element as FrameworkContentElement;
            return content == null ? null : content.Parent;
        }
    }
}
