/*
 * Keeps a ScrollViewer pinned to the bottom while its content grows, and stops following once the
 * offset leaves the bottom. Turning AutoScroll on jumps to the end and listens to ScrollChanged.
 * Turning it off unhooks that handler and adds a MoveToEnd command binding whose execution
 * switches following back on. The static cache remembers each viewer's binding so it can be
 * removed when following resumes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sollavo.UI.Wpf.Behaviors
{
    public static class AutoScrollBehavior
    {
        public static readonly DependencyProperty AutoScrollProperty =
            DependencyProperty.RegisterAttached("AutoScroll", typeof(bool), typeof(AutoScrollBehavior),
                                                new UIPropertyMetadata(false, AutoScrollChanged));

        /// <summary>
        /// Holds one entry per viewer whose following is off. An entry is added only on a
        /// true-to-false change and removed on the next change to true, so in that sequence Add
        /// does not meet an existing key.
        /// </summary>
        private static readonly Dictionary<ScrollViewer, CommandBinding> bindingsCache = new Dictionary<ScrollViewer, CommandBinding>();

        public static bool GetAutoScroll(DependencyObject obj)
        {
            return (bool) obj.GetValue(AutoScrollProperty);
        }

        public static void SetAutoScroll(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoScrollProperty, value);
        }

        private static void AutoScrollChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var scroll = d as ScrollViewer;
            if (scroll == null)
            {
                return;
            }

            if ((bool) e.NewValue)
            {
                scroll.ScrollToEnd();
                scroll.ScrollChanged += ScrollViewer_ScrollChanged;

                if (bindingsCache.ContainsKey(scroll))
                {
                    CommandBinding binding = bindingsCache[scroll];
                    bindingsCache.Remove(scroll);
                    scroll.CommandBindings.Remove(binding);
                }
            }
            else if ((bool) e.OldValue)
            {
                scroll.ScrollChanged -= ScrollViewer_ScrollChanged;
                var binding = new CommandBinding(ComponentCommands.MoveToEnd, TurnOnAutoScroll);
                bindingsCache.Add(scroll, binding);

                scroll.CommandBindings.Add(binding);
            }
        }

        /// <summary>
        /// Executing MoveToEnd on a viewer that stopped following sets the property back to true,
        /// which runs the on branch above and drops this binding.
        /// </summary>
        private static void TurnOnAutoScroll(object sender, ExecutedRoutedEventArgs e)
        {
            SetAutoScroll(sender as ScrollViewer, true);
        }

        private static void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scroll = sender as ScrollViewer;

            // Growing content keeps following the end; any other offset than the bottom,
            // including user scrolling, turns following off.
            if (e.ExtentHeightChange != 0)
            {
                scroll.ScrollToEnd();
            }
            else if (scroll.VerticalOffset != scroll.ScrollableHeight)
            {
                SetAutoScroll(scroll, false);
            }
        }
    }
}
