/*
 * Attached properties for the formula tree view. One set continues alternating row colors across
 * nested TreeViewItems, and LockRightEdge sizes a TextBlock so its right side stops at a given x
 * within the TreeView. Setting ContinueAlternatingColors on an element inside an item takes the
 * next index from the TreeView's CurrentAlternationIndexEx counter and stores it in the item's
 * AlternationIndexEx. As a result, the order in which items set the property decides their colors.
 */
namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.FormulaParserTool
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    internal static class TreeviewBehavior
    {
        #region Dependency properties

        /// <summary>
        /// Per-item alternation index for styles to bind to. It is written by the
        /// ContinueAlternatingColors callback.
        /// </summary>
        public static readonly DependencyProperty AlternationIndexExProperty =
            DependencyProperty.RegisterAttached(
                "AlternationIndexEx",
                typeof(int),
                typeof(TreeviewBehavior));

        /// <summary>
        /// Running counter kept on the TreeView that holds the last index handed out.
        /// </summary>
        public static readonly DependencyProperty CurrentAlternationIndexExProperty =
            DependencyProperty.RegisterAttached(
                "CurrentAlternationIndexEx",
                typeof(int),
                typeof(TreeviewBehavior));

        /// <summary>
        /// The callback runs on every change of value, to true or back to false, and each run
        /// advances the counter.
        /// </summary>
        public static readonly DependencyProperty ContinueAlternatingColorsProperty =
            DependencyProperty.RegisterAttached(
                "ContinueAlternatingColors",
                typeof(bool),
                typeof(TreeviewBehavior),
                new UIPropertyMetadata(false, ContinueAlternatingColors));

        public static readonly DependencyProperty LockRightEdgeProperty =
            DependencyProperty.RegisterAttached(
                "LockRightEdge",
                typeof(double),
                typeof(TreeviewBehavior),
                new PropertyMetadata(LockRightEdgeChanged));

        #endregion

        #region Property accessors

        public static int GetAlternationIndexEx(DependencyObject d)
        {
            return (int)d.GetValue(AlternationIndexExProperty);
        }

        public static void SetAlternationIndexEx(DependencyObject d, int value)
        {
            d.SetValue(AlternationIndexExProperty, value);
        }

        public static int GetCurrentAlternationIndexEx(DependencyObject d)
        {
            return (int)d.GetValue(CurrentAlternationIndexExProperty);
        }

        public static void SetCurrentAlternationIndexEx(DependencyObject d, int value)
        {
            d.SetValue(CurrentAlternationIndexExProperty, value);
        }

        public static bool GetContinueAlternatingColors(DependencyObject target)
        {
            return (bool)target.GetValue(ContinueAlternatingColorsProperty);
        }

        public static void SetContinueAlternatingColors(DependencyObject target, bool value)
        {
            target.SetValue(ContinueAlternatingColorsProperty, value);
        }

        #endregion

        #region ContinueAlternatingColors property

        /// <summary>
        /// Starts from the parent of d, so d itself is never returned. Yields null when no
        /// TreeViewItem lies above it.
        /// </summary>
        private static TreeViewItem GetParentItem(DependencyObject d)
        {
            var parent = VisualTreeHelper.GetParent(d);

            while (parent != null && !(parent is TreeViewItem))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as TreeViewItem;
        }

        /// <summary>
        /// Same upward walk as GetParentItem, stopping at the first TreeView.
        /// </summary>
        private static TreeView GetParentTreeView(DependencyObject d)
        {
            var parent = VisualTreeHelper.GetParent(d);

            while (parent != null && !(parent is TreeView))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as TreeView;
        }

        private static void ContinueAlternatingColors(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = GetParentItem(d);
            var view = GetParentTreeView(item);
            // The modulo keeps the index within 0..AlternationCount-1: with AlternationCount 2 and
            // counter 1, the item gets 0. Requires the element to sit inside a TreeViewItem within
            // a TreeView whose AlternationCount is above zero.
            var index = (GetCurrentAlternationIndexEx(view) + 1) % view.AlternationCount;
            SetAlternationIndexEx(item, index);
            SetCurrentAlternationIndexEx(view, index);
        }



        #endregion

        #region LockRightEdge property

        public static double GetLockRightEdge(DependencyObject target)
        {
            return (double)target.GetValue(LockRightEdgeProperty);
        }

        public static void SetLockRightEdge(DependencyObject target, double value)
        {
            target.SetValue(LockRightEdgeProperty, value);
        }

        /// <summary>
        /// Only TextBlocks are handled. The block's left edge is measured in TreeView coordinates,
        /// and its width is set to reach the locked edge.
        /// </summary>
        private static void LockRightEdgeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = d as TextBlock;

            if (textBlock == null)
            {
                return;
            }

            var view = GetParentTreeView(GetParentItem(d));
            var x = textBlock.TranslatePoint(new Point(0, 0), view).X;
            // For example, edge 300 and x 120 give width 180, and a block already past the edge
            // gets width 0 rather than a negative width.
            textBlock.Width = Math.Max((double)e.NewValue - x, 0);
        }

        #endregion
    }
}
