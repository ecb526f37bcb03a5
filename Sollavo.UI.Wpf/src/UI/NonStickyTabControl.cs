/*
 * Tab control that selects a tab itself when the mouse is pressed on it, and can lock the
 * selection. Each generated TabItem gets a preview left-button handler, plus a right-button
 * handler if SelectOnRightClick is true at that moment, and both are detached when the container
 * is cleared. Setting IsTabbingLocked disables every generated tab except the selected one, and
 * clearing it enables them all again.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace Sollavo.UI.Wpf.UI
{
    public class NonStickyTabControl : TabControl
    {
        public static DependencyProperty SelectOnRightClickProperty =
            DependencyProperty.Register(nameof(SelectOnRightClick), typeof(bool), typeof(NonStickyTabControl), new PropertyMetadata(false));

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            if (element is TabItem tabitem)
            {
                tabitem.PreviewMouseLeftButtonDown += SelectClickedTab;
                // This is read only while the container is prepared, so changing
                // SelectOnRightClick later affects only tabs generated afterwards.
                if (SelectOnRightClick)
                {
                    tabitem.MouseRightButtonDown += MouseRightButtonSelect;
                }
            }
        }

        private void SelectClickedTab(object sender, MouseButtonEventArgs e)
        {
            if (!UIHelper.IsButtonElement(sender, e.OriginalSource))
            {
                TabItem cont = sender as TabItem;
                // If the current selection is a TabItem, the tabs are the items themselves and the
                // container is selected. Otherwise, including when nothing is selected, the tab's
                // DataContext, which is its data item, is selected. Marking the event handled
                // stops it from continuing its route.
                this.SelectedItem = this.SelectedItem is TabItem ? cont : cont.DataContext;
                e.Handled = true;
            }
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);

            if (element is TabItem tabitem)
            {
                tabitem.PreviewMouseLeftButtonDown -= SelectClickedTab;
                // Removing a handler that was never attached does nothing, so the right-button
                // handler can be removed without checking.
                tabitem.MouseRightButtonDown -= MouseRightButtonSelect;
            }
        }

        public bool SelectOnRightClick
        {
            get { return (bool)GetValue(SelectOnRightClickProperty); }
            set { SetValue(SelectOnRightClickProperty, value); }
        }

        public static DependencyProperty IsTabbingLockedProperty =
            DependencyProperty.Register(nameof(IsTabbingLocked), typeof(bool), typeof(NonStickyTabControl), new PropertyMetadata(false));

        public bool IsTabbingLocked
        {
            get => (bool)GetValue(IsTabbingLockedProperty);
            set
            {
                var oldValue = IsTabbingLocked;
                SetValue(IsTabbingLockedProperty, value);
                // SetValue reports a change only when the value differs, so this call makes the
                // enable pass run on every set through this property, even when the value is
                // unchanged.
                OnPropertyChanged(new DependencyPropertyChangedEventArgs(IsTabbingLockedProperty, oldValue, value));
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == IsTabbingLockedProperty)
            {
                var selectedIndex = this.SelectedIndex;
                for (int i = 0; i < Items.Count; i++)
                {
                    // Containers not yet generated come back null and are skipped, so those tabs
                    // keep their current enabled state.
                    var item = ItemContainerGenerator.ContainerFromIndex(i) as TabItem;
                    // While locked every tab other than the selected one is disabled; when
                    // unlocked, all are enabled again.
                    if (IsTabbingLocked && i != selectedIndex)
                    {
                        if (item != null)
                        {
                            item.IsEnabled = false;
                        }
                    }
                    else
                    {
                        if (item != null)
                        {
                            item.IsEnabled = true;
                        }
                    }
                }
            }
        }

        private void MouseRightButtonSelect(object sender, MouseButtonEventArgs e)
        {
            TabItem cont = sender as TabItem;
            if (cont == null) return;

            this.SelectedItem = this.SelectedItem is TabItem ? cont : cont.DataContext;
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeer(this);
        }
    }
}
