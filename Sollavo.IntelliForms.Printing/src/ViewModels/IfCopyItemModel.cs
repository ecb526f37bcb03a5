/*
 * Extends the shared copy-item view model with three switches that filter the printable-item tree
 * by category: forms (formsets and electronic filing), statements and worksheets. LoadCopyItems
 * installs FilterItem as the filter on the copy's view and on every nested children view. Each
 * switch change refreshes the views depth-first and then recomputes parent check states from the
 * root. Filtering also changes check state: hidden items are unchecked and visible ones regain
 * their initial state, so only visible items stay selected for printing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Sollavo.Runtime.Printing.Models;
using Sollavo.Runtime.Printing.ViewModels;

namespace Sollavo.IntelliForms.Printing.ViewModels
{
    public class IfCopyItemViewModel : CopyItemViewModel
    {
        private bool _showForms;
        private bool _showStatements;
        private bool _showWorksheets;

        public bool ShowForms
        {
            get { return _showForms; }
            // Refreshing runs FilterItem again over the tree, and that can change check states, so
            // parent check states must be recomputed after it and not before.
            set
            {
                _showForms = value;
                RefreshCollectionView(this);
                RefreshParentCollectionView(_rootPrintableItemVm);
                OnPropertyChanged();
            }
        }

        public bool ShowStatements
        {
            get { return _showStatements; }
            set
            {
                _showStatements = value;
                RefreshCollectionView(this);
                RefreshParentCollectionView(_rootPrintableItemVm);
                OnPropertyChanged();
            }
        }

        public bool ShowWorksheets
        {
            get { return _showWorksheets; }
            set
            {
                _showWorksheets = value;
                RefreshCollectionView(this);
                RefreshParentCollectionView(_rootPrintableItemVm);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Because this hides the base method with new, the filter is installed only when the call
        /// goes through an IfCopyItemViewModel reference. A call through a CopyItemViewModel
        /// reference skips it.
        /// </summary>
        public new void LoadCopyItems(PrintableItemViewModel rootTreeItemVm)
        {
            base.LoadCopyItems(rootTreeItemVm);
            this.SetFilter(FilterItem);
        }

        public bool FilterItem(object item)
        {
            PrintableItemViewModel printableItemModel = item as PrintableItemViewModel;
            // Objects that are not printable-item view models are never filtered out.
            if (printableItemModel == null) return true;

            var groupItem = printableItemModel.Item as PrintableItemGroup;
            if (groupItem != null)
            {
                // A group is visible only while its filtered children view has entries. This
                // depends on child views being refreshed before the parent view, which the
                // depth-first RefreshCollectionView guarantees.
                return !printableItemModel.ChildrenView.IsEmpty;
            }

            var isVisible = ShouldBeVisible(printableItemModel);

            if (isVisible)
            {
                // A null InitialState leaves the current check state unchanged.
                if (printableItemModel.InitialState != null)
                    printableItemModel.IsChecked = printableItemModel.InitialState;
            }
            else
                printableItemModel.IsChecked = false;

            return isVisible;
        }

        private bool ShouldBeVisible(PrintableItemViewModel item)
        {
            // Any category not listed in this switch stays visible whatever the three switches are
            // set to.
            switch (item.Item.GroupCategory)
            {
                case PrintGroupCategory.Statement:
                    return ShowStatements;
                case PrintGroupCategory.Worksheet:
                    return ShowWorksheets;
                case PrintGroupCategory.ElectronicFiling:
                case PrintGroupCategory.Formset:
                    return ShowForms;
            }
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            NotifyPropertyChanged(propertyName);
        }

        protected void RefreshCollectionView(IfCopyItemViewModel copyItemViewModel)
        {
            // Children are refreshed before the copy's own view, so group visibility sees the
            // updated child views.
            copyItemViewModel.CopyItems.ForEach(RefreshCollectionView);
            copyItemViewModel.CopyItemsView.Refresh();
            // Filtering can uncheck items, so SomeItemsChecked is re-announced.
            OnPropertyChanged(nameof(SomeItemsChecked));
        }

        protected void RefreshCollectionView(PrintableItemViewModel printableItemModel)
        {
            printableItemModel.Children.ForEach(RefreshCollectionView);
            printableItemModel.ChildrenView.Refresh();
        }

        protected void RefreshParentCollectionView(PrintableItemViewModel printableItemModel)
        {
            // The recursion runs first, so the deepest items recompute their check state before
            // their parents do.
            printableItemModel.Children.ForEach(RefreshParentCollectionView);
            printableItemModel.RefreshParentCheckState();
        }

        /// <summary>
        /// The print dialog's single copy: it offers no duplex, staple or watermark choice.
        /// </summary>
        public IfCopyItemViewModel(IPrintCopyItem copyItemModel, string copyHeader, IEnumerable<IPrintDevice> printers,
                                   string printDeviceName, PrintableItemViewModel rootPrintableItem)
            : base(copyItemModel, copyHeader, false, false, false, printers, printDeviceName, rootPrintableItem)
        {
        }
    }

    /// <summary>
    /// Applies one predicate to the copy's top-level view and to every nested ChildrenView, so a
    /// single call filters the whole tree.
    /// </summary>
    static class IfCopyItemViewModelExtensions
    {
        public static void SetFilter(this IfCopyItemViewModel copyItemViewModel, Predicate<object> filter)
        {
            copyItemViewModel.CopyItems.ForEach(c => SetFilter(c, filter));
            copyItemViewModel.CopyItemsView.Filter = filter;
        }

        private static void SetFilter(this PrintableItemViewModel printableItemModel, Predicate<object> filter)
        {
            printableItemModel.Children.ForEach(c => SetFilter(c, filter));
            printableItemModel.ChildrenView.Filter = filter;
        }
    }
}
