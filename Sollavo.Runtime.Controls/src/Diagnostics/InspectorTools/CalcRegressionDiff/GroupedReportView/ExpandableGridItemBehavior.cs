/*
 * Lets the user expand and collapse the selected ExpandableDiffItem of a Selector with the mouse
 * and keyboard. Handlers are hooked in OnAttached and unhooked in OnDetaching, and both return
 * early when there is no associated object.
 */
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Sollavo.Runtime.Windows;

namespace Sollavo.Runtime.Controls.Diagnostics.InspectorTools.CalcRegressionDiff.GroupedReportView
{
    internal class ExpandableGridItemBehavior : Behavior<Selector>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            if (AssociatedObject == null)
            {
                return;
            }

            AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
            AssociatedObject.MouseDoubleClick += OnMouseDoubleClick;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            if (AssociatedObject == null)
            {
                return;
            }

            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
            AssociatedObject.MouseDoubleClick -= OnMouseDoubleClick;
        }

        /// <summary>
        /// Double-click toggles IsExpanded on the selected item, leaves without children included;
        /// a selection of any other type is ignored.
        /// </summary>
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!(AssociatedObject.SelectedItem is ExpandableDiffItem selectedItem))
            {
                return;
            }

            selectedItem.IsExpanded = !selectedItem.IsExpanded;
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(AssociatedObject.SelectedItem is ExpandableDiffItem selectedItem))
            {
                return;
            }

            // Left collapses and Right expands only items that have children and are in the
            // opposite state, and only then is the key marked handled. Other keys, leaves and
            // items already in the wanted state fall through to the Selector's normal navigation.
            switch (e.Key)
            {
                case Key.Left:
                    if (selectedItem.Children.Any() && selectedItem.IsExpanded)
                    {
                        selectedItem.IsExpanded = false;
                        e.Handled = true;
                    }

                    break;
                case Key.Right:
                    if (selectedItem.Children.Any() && !selectedItem.IsExpanded)
                    {
                        selectedItem.IsExpanded = true;
                        e.Handled = true;
                    }

                    break;
            }
        }
    }
}
