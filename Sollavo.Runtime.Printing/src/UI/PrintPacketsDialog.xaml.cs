namespace Sollavo.Runtime.Printing.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Messages;
    using Sollavo.UI.Wpf;
    using Sollavo.UI.Wpf.UI;
    using UI.Controls;
    using ViewModels.PrintPackets;

    /// <summary>
    /// Represents user interface for working with print packets.
    /// </summary>
    public partial class PrintPacketsDialog : StandardDialog
    {
        #region Private Members

        /// <summary>
        /// Represents the starting position of the drag event.
        /// </summary>
        private Point _dragStartPoint;

        /// <summary>
        /// Represents a flag that allows or deny drag'n drop of item.
        /// </summary>
        private bool _isDragingAllowed;

        /// <summary>
        /// Represents the item which is most recently dragged over or just became NULL 
        /// when an item was dragged out of treeview.
        /// </summary>
        private PrintPacketsTreeItemViewModel _onDraggedOverItem;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        public PrintPacketsViewModel ViewModel
        {
            get
            {
                return DataContext as PrintPacketsViewModel;
            }

            private set
            {
                DataContext = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="PrintPacketsDialog"/> class.
        /// </summary>
        public PrintPacketsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PrintPacketsDialog"/> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public PrintPacketsDialog(PrintPacketsViewModel viewModel)
        {
            InitializeComponent();
            ViewModel = viewModel;
            // The dialog closes whenever the view model asks it to.
            ViewModel.RequestClose += 
                (s, e) => 
                {
                    Close();
                };
            ViewModel.RequestReset += 
                (s, e) => 
                {
                    // The reset confirmation runs synchronously inside the event, so the view
                    // model reads args.Cancel as soon as the event returns.
                    ShowResetMessageDialog(e);
                };
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the PreviewMouseDown event of the TreeView control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void TreeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            PrintPacketsCopyViewModel viewModel = (sender as FrameworkElement).DataContext as PrintPacketsCopyViewModel;
            if (viewModel == null)
            {
                return;
            }

            PrintPacketsTreeItemViewModel itemClicked = (e.OriginalSource as FrameworkElement).DataContext != null ?
                (e.OriginalSource as FrameworkElement).DataContext as PrintPacketsTreeItemViewModel :
                null;
            if (e.ChangedButton == MouseButton.Left && itemClicked != null)
            {
                viewModel.ChangeSelection(
                    itemClicked,
                    Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl),
                    Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift));
            }
            else if (e.ChangedButton == MouseButton.Right)
            {
                // A right click on an item already in the selection keeps the selection, so the
                // context menu acts on all selected items; a right click elsewhere selects only
                // the clicked item, or nothing.
                if (itemClicked == null || !itemClicked.IsSelected)
                {
                    viewModel.ChangeSelection(itemClicked, false);
                }
            }

            // Dragging needs the left button down, a non-empty selection whose items are all
            // printable, and a press on an item; a press on empty space clears the flag, so a
            // later mouse move never starts a drag.
            _isDragingAllowed = (e.LeftButton == MouseButtonState.Pressed &&
                viewModel.SelectedItems.Count() > 0 &&
                viewModel.SelectedItems.All(i => i.IsPrintable)) ? itemClicked != null : false;
            // The start point is taken relative to the tree view, the same element
            // PreviewMouseMove measures against, so the two positions can be compared directly.
            _dragStartPoint = e.GetPosition(sender as UIElement);
        }

        /// <summary>
        /// Handles the PreviewMouseMove event of the TreeView control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void TreeView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            PrintPacketsCopyViewModel viewModel = (sender as FrameworkElement).DataContext as PrintPacketsCopyViewModel;
            UIElement senderElement = sender as UIElement;
            if (senderElement == null ||
                viewModel == null ||
                !_isDragingAllowed ||
                e.LeftButton != MouseButtonState.Pressed ||
                viewModel.SelectedItems.Count() == 0)
            {
                return;
            }

            Point currentPointToElement = e.GetPosition(sender as UIElement);
            // A drag starts only once the pointer moves past the system drag threshold on either
            // axis, so a plain click that wobbles a pixel or two still only selects.
            if (Math.Abs(currentPointToElement.X - _dragStartPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(currentPointToElement.Y - _dragStartPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                // The selection is copied into a list because DragOver and Drop look the payload
                // up by the exact type List<PrintPacketsTreeItemViewModel>; any other payload type
                // is refused.
                List<PrintPacketsTreeItemViewModel> selected = viewModel.SelectedItems.ToList();
                DragDrop.DoDragDrop(senderElement, selected, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Handles the DragEnter event of the TreeView control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        private void TreeView_DragEnter(object sender, DragEventArgs e)
        {
            FrameworkElement originalSource = e.OriginalSource as FrameworkElement;
            if (originalSource != null)
            {
                // The rectangle reaches 50 units above the element and 130 in height, so the rows
                // around the one dragged over are scrolled into view as well.
                originalSource.BringIntoView(new Rect(0.0, -50.0, 100.0, 130.0));
            }

            e.Handled = true;
        }

        /// <summary>
        /// Handles the DragLeave event of the TreeView control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        private void TreeView_DragLeave(object sender, DragEventArgs e)
        {
            PrintPacketsTreeItemViewModel itemViewModel = (e.OriginalSource as FrameworkElement).DataContext as PrintPacketsTreeItemViewModel;
            if (itemViewModel != null)
            {
                itemViewModel.IsUnderlined = false;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Handles the DragOver event of the TreeView control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        private void TreeView_DragOver(object sender, DragEventArgs e)
        {
            PrintPacketsTreeItemViewModel itemOver = (e.OriginalSource as FrameworkElement).DataContext as PrintPacketsTreeItemViewModel;
            if (itemOver != null && sender == uiFormsTreeView)
            {
                // Check if drop is allowed.
                bool isDropAllowed = false;
                
                if (e.Data.GetDataPresent(typeof(List<PrintPacketsTreeItemViewModel>)))
                {
                    List<PrintPacketsTreeItemViewModel> dataContext =
                    e.Data.GetData(typeof(List<PrintPacketsTreeItemViewModel>)) as List<PrintPacketsTreeItemViewModel>;
                    if (dataContext != null)
                    {
                        // A drop is allowed only on an item outside the dragged set that has the
                        // same parent as every dragged item, so items are reordered within one
                        // parent and never moved to another.
                        isDropAllowed = !dataContext.Contains(itemOver) 
                            && dataContext.All(i => i.Parent == itemOver.Parent);
                    }
                }

                if (isDropAllowed)
                {
                    itemOver.IsUnderlined = true;
                }

                e.Effects = isDropAllowed ? DragDropEffects.Move : DragDropEffects.None;

                // The last item under the pointer is kept so that Drop can clear its underline
                // when the drop lands on something that is not a tree item.
                _onDraggedOverItem = itemOver;
            }

            e.Handled = true;
        }

        /// <summary>
        /// Handles the Drop event of the TreeView control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        private void TreeView_Drop(object sender, DragEventArgs e)
        {
            // Effects is set to None before the move, so the drag source is never told to remove
            // the items on its own; the reorder happens only through MoveItemsAt.
            e.Effects = DragDropEffects.None;
            PrintPacketsTreeItemViewModel itemTarget = 
                (e.OriginalSource as FrameworkElement).DataContext as PrintPacketsTreeItemViewModel;
            if (itemTarget != null)
            {
                itemTarget.IsUnderlined = false;
                PrintPacketsCopyViewModel viewModel = (sender as FrameworkElement).DataContext as PrintPacketsCopyViewModel;
                if (viewModel != null)
                {
                    if (e.Data.GetDataPresent(typeof(List<PrintPacketsTreeItemViewModel>)))
                    {
                        // The dragged items go just after the target, at its PositionIndex plus
                        // one; dropping on the item at index 2 moves the selection to start at
                        // index 3.
                        viewModel.MoveItemsAt(
                            e.Data.GetData(typeof(List<PrintPacketsTreeItemViewModel>)) as List<PrintPacketsTreeItemViewModel>,
                            itemTarget.PositionIndex + 1);
                    }
                }
            }
            else
            {
                // With no tree item under the drop point, the underline left on the last hovered
                // item would stay visible, so it is cleared here.
                if (_onDraggedOverItem != null)
                {
                    _onDraggedOverItem.IsUnderlined = false;
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Handles the PreviewKeyUp event of the TreeView control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void TreeView_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            PrintPacketsCopyViewModel viewModel = (sender as FrameworkElement).DataContext as PrintPacketsCopyViewModel;
            if (viewModel != null && 
                (e.OriginalSource as FrameworkElement).DataContext != null && 
                (e.OriginalSource as FrameworkElement).DataContext is PrintPacketsTreeItemViewModel)
            {
                // Only the arrow keys change the selection here; the item with focus after the key
                // is released becomes the clicked item, with Ctrl and Shift read as for a mouse
                // click.
                if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right)
                {
                    PrintPacketsTreeItemViewModel itemClicked = (e.OriginalSource as FrameworkElement).DataContext as PrintPacketsTreeItemViewModel;
                    viewModel.ChangeSelection(
                        itemClicked,
                        Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl),
                        Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift));
                }
            }
        }

        /// <summary>
        /// Handles the ContextMenuOpening event of the TreeView control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ContextMenuEventArgs"/> instance containing the event data.</param>
        private void TreeListView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            PrintPacketsCopyViewModel sourceDataContext = (sender as FrameworkElement).DataContext as PrintPacketsCopyViewModel;
            if (sourceDataContext == null || sourceDataContext.SelectedItems.Count() == 0)
            {
                // Marking the event handled stops the context menu from opening when no copy is
                // bound or nothing is selected.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Unwire/Wire item moved event of the UI Forms treeview DataContext.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void TreeView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The handler is removed from the old copy before it is added to the new one, so a
            // copy that is no longer shown does not keep the dialog subscribed or scroll the tree.
            PrintPacketsCopyViewModel printPacketCopyViewModel = e.OldValue as PrintPacketsCopyViewModel;
            if (printPacketCopyViewModel != null)
            {
                printPacketCopyViewModel.ItemsMoved -= OnTreeViewItemsMoved;
            }

            printPacketCopyViewModel = e.NewValue as PrintPacketsCopyViewModel;
            if (printPacketCopyViewModel != null)
            {
                printPacketCopyViewModel.ItemsMoved += OnTreeViewItemsMoved;
            }
        }

        /// <summary>
        /// Handles the ItemsMoved event of the forms treeview DataContext.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The data.</param>
        private void OnTreeViewItemsMoved(object sender, EventArgs<IEnumerable<PrintPacketsTreeItemViewModel>> e)
        {
            if (e.Data == null || e.Data.Count() == 0)
            {
                return;
            }

            // Resync tree view for last item changed.
            BringIntoViewTreeViewItem(uiFormsTreeView, e.Data.LastOrDefault());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Shows reset messages dialog.
        /// </summary>
        /// <param name="args">Reset event arguments.</param>
        private void ShowResetMessageDialog(ShowResetPrintPacketsEventArgs args)
        {
            string title = args.ResetAllPackets ? 
                Properties.Resources.ResetPacketsDialogTitle :
                Properties.Resources.ResetPacketDialogTitle;
            string text = args.ResetAllPackets ?
                Properties.Resources.ResetPacketsDialogContentMessage :
                Properties.Resources.ResetPacketDialogContentMessage;
            const string reset = "_Reset";
            const string cancel = "_Cancel";
            
            // Add action buttons.
            Button buttonReset = new Button { Content = reset, IsDefault = true, TabIndex = 1 };
            Button buttonCancel = new Button { Content = cancel, IsCancel = true, TabIndex = 2 };
            Image icon = SollavoDialogIcons.Question;

            SimpleMessage warningDialog =
                new SimpleMessage(new SimpleMessageViewModel(title, text, icon, buttonReset, buttonCancel));
            bool ok = warningDialog.ShowDialog().GetValueOrDefault();

            // Setting Cancel tells the view model whether to go on with the reset; closing the
            // message box in any way other than Reset counts as a cancel.
            args.Cancel = !ok;
        }

        /// <summary>
        /// Brings into view of treeview item and expands items to root if needed.
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="item">The item to be brought into view.</param>
        /// <returns>TreeViewItem that contains the given view model.</returns>
        private TreeViewItem BringIntoViewTreeViewItem(ItemsControl container, PrintPacketsTreeItemViewModel item)
        {
            if (item == null)
            {
                return null;
            }

            // Recursing on the parent first realizes every ancestor container from the root down;
            // a root item's null parent yields null, so the tree view itself is the container.
            ItemsControl itemContainer = BringIntoViewTreeViewItem(container, item.Parent) ?? container;
            ItemsControl ic = itemContainer.ItemContainerGenerator.ContainerFromItem(item) as ItemsControl;
            // With virtualization a container exists only for realized rows, so an item scrolled
            // out of view has none until the panel scrolls to its index.
            if (ic == null)
            {
                // Container have not initialized yet, try to bring the container into view.
                int idx = itemContainer.Items.IndexOf(item);
                TreeViewVirtualizingStackPanel vsp = UIHelper.FindChild<TreeViewVirtualizingStackPanel>(itemContainer, null);
                if (vsp != null)
                {
                    // Virtual scroll panel have been initialized.
                    if (idx >= 0 && idx < itemContainer.Items.Count)
                    {
                        ItemsControl result = null;
                        vsp.BringIntoView(idx);
                        // The synchronous dispatcher call runs after the panel has scrolled to the
                        // index, and only then is the generated container looked up by index.
                        itemContainer.Dispatcher.Invoke(() => 
                        {
                            result = (ItemsControl)itemContainer.ItemContainerGenerator.ContainerFromIndex(idx);
                        });
                        ic = result;
                    }
                }
            }

            // Null is returned when the item's container still cannot be made, for instance when
            // the item is not among its parent's items; the recursion then treats the parent as
            // the tree view itself.
            return ic as TreeViewItem;
        }

        #endregion
    }
}
