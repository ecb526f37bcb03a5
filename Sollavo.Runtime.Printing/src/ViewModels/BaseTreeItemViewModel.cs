/*
 * Backs a node of a WPF tree: each node holds a typed parent, a child list, a child view sorted by
 * PositionIndex, and a lazily built PrintableItemModel whose Order is the node's position. Setters
 * raise PropertyChanged only when the value really changes. A change to IsExpanded re-raises the
 * two HasItemsInView flags on the node and on every ancestor up to the root.
 * RecursiveToggleIsExpanded turns off that per-node walk and lets only the outermost call climb
 * the tree. The reordering methods write Order values and then refresh the parent's view so its
 * sort runs again.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;

using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

using Sollavo.Runtime.Printing.Models;

#endregion

namespace Sollavo.Runtime.Printing.ViewModels
{
    /// <summary>
    /// The self-referencing constraint types Parent, Children and the lookup results as the
    /// concrete subclass.
    /// </summary>
    public abstract class BaseTreeItemViewModel<T> : INotifyPropertyChanged where T : BaseTreeItemViewModel<T>
    {
        protected string _name;
        protected bool _isSelected;
        protected bool _isEnabled;
        protected bool _isExpanded;
        protected bool _isVisible;
        protected T _parent;
        protected List<T> _children;
        protected ICollectionView _childrenView;

        private PrintableItemModel _itemModel;
        /// <summary>
        /// Set while RecursiveToggleIsExpanded works on this node, so the IsExpanded setter skips
        /// its own walk to the root.
        /// </summary>
        private bool _isRecursiveUpdating;

        public string Name
        {
            get { return _name; }
            set
            {
                if (value == _name) { return; }

                _name = value;
                NotifyPropertyChanged("Name");
            }
        }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value == _isSelected) { return; }

                _isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (value == _isEnabled) { return; }
                // The base only stores the value, and the notification is raised after the virtual
                // call has run.
                SetIsEnabled(value);
                NotifyPropertyChanged("IsEnabled");
            }
        }
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded == value) { return; }

                _isExpanded = value;
                NotifyPropertyChanged("IsExpanded");

                if (!_isRecursiveUpdating) { UpdateExpandCollapseStates(); }
            }
        }
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                if (value == _isVisible) { return; }

                _isVisible = value;
                NotifyPropertyChanged(nameof(IsVisible));
            }
        }
        public bool HasItemsInViewToExpand
        {
            // This is recursive: a visible child that has children counts when it is collapsed or
            // when any of its descendants can still expand. For example, an expanded child whose
            // own child is collapsed but has children gives true.
            get { return !ChildrenView.IsEmpty && ChildrenView.OfType<T>().Any(c => c.IsVisible && !c.ChildrenView.IsEmpty && (!c.IsExpanded || c.HasItemsInViewToExpand)); }
        }
        public bool HasItemsInViewToCollapse
        {
            get { return !ChildrenView.IsEmpty && ChildrenView.OfType<T>().Any(c => c.IsVisible && !c.ChildrenView.IsEmpty && c.IsExpanded); }
        }

        public virtual T Parent
        {
            get { return _parent; }
        }
        public int Level
        {
            // Counts the ancestors, so a root is 0 and its children are 1.
            get { return Parent == null ? 0 : Parent.Level + 1; }
        }

        public virtual List<T> Children
        {
            get { return _children; }
        }
        public virtual ICollectionView ChildrenView
        {
            get
            {
                if (_childrenView == null)
                {
                    // Built on first access and cached, so Children must already be set by then.
                    // The sort is by property name and is only reapplied when Refresh is called.
                    _childrenView = CollectionViewSource.GetDefaultView(Children);
                    _childrenView.SortDescriptions.Add(new SortDescription("PositionIndex", ListSortDirection.Ascending));
                }
                return _childrenView;
            }
        }

        public int PositionIndex
        {
            // Reading or writing the position creates the item model if none exists yet.
            get { return PrintableItemModel.Order; }
            protected set { PrintableItemModel.Order = value; }
        }
        public PrintableItemModel PrintableItemModel
        {
            get 
            { 
                return _itemModel ?? (_itemModel = CreatePrintableItemModel());
            }
            protected set
            {
                _itemModel = value;
            }
        }

        protected BaseTreeItemViewModel()
        {
            _isVisible = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public void RecursiveToggleIsExpanded(bool value)
        {
            try
            {
                _isRecursiveUpdating = true;
                IsExpanded = value;

                Children.ForEach(c => c.RecursiveToggleIsExpanded(value));
            }
            finally
            {
                 // Clearing the flag in finally stops an exception from leaving notifications
                 // turned off for this node.
                 _isRecursiveUpdating = false;
            }

            // Each node of the subtree refreshes its own states; only the outermost call walks
            // up to the ancestors.
            if (Parent != null && Parent._isRecursiveUpdating)
            {
                NotifyPropertyChanged("HasItemsInViewToExpand");
                NotifyPropertyChanged("HasItemsInViewToCollapse");
            }
            else
            {
                UpdateExpandCollapseStates();
            }
        }

        public virtual void SwitchPositionWith(T item)
        {
            if (item == null) { return; }

            // Swaps the two orders: if this is 2 and item is 5, this becomes 5 and item becomes 2.
            // Parent must not be null.
            int positionIndex = PositionIndex;

            PositionIndex = item.PositionIndex;
            item.PositionIndex = positionIndex;

            Parent.ChildrenView.Refresh();
        }

        public virtual void UpdatePosition(int position)
        {
            // Moves every other sibling at or after the target up by one. For example, with
            // siblings at 1, 2 and 3, moving the third to 1 gives them 2 and 3, and this node then
            // takes 1.
            Parent.Children.Where(c => c.PositionIndex >= position && c != this).ForEach(c => c.PositionIndex++);

            PositionIndex = position;
            Parent.ChildrenView.Refresh();
        }

        public T GetPreviousItemInView(int index)
        {
            // Searches only the items the view exposes and returns the one with the highest order
            // below index, or null if there is none.
            return ChildrenView.OfType<T>().Where(child => child.PositionIndex < index).OrderBy(child => child.PositionIndex).LastOrDefault();
        }
        public T GetNextItemInView(int index)
        {
            return ChildrenView.OfType<T>().Where(child => child.PositionIndex > index).OrderBy(child => child.PositionIndex).FirstOrDefault();
        }

        public T GetFirstItemInView()
        {
            // MinBy gives the first item with the lowest order; this is null for an empty view.
            return ChildrenView.OfType<T>().MinBy(c => c.PositionIndex);
        }
        public T GetLastItemInView()
        {
            return ChildrenView.OfType<T>().MaxBy(c => c.PositionIndex);
        }

        protected virtual void SetIsEnabled(bool value)
        {
            _isEnabled = value;
        }

        protected void UpdateExpandCollapseStates()
        {
            // An ancestor's flags depend on its descendants, so the notification is repeated up to
            // the root.
            NotifyPropertyChanged("HasItemsInViewToExpand");
            NotifyPropertyChanged("HasItemsInViewToCollapse");

            if (Parent != null)
            {
                Parent.UpdateExpandCollapseStates();
            }
        }

        protected virtual PrintableItemModel CreatePrintableItemModel()
        {
            // The order is the 1-based index in the parent's child list, so the third child gets
            // 3. A root gets 0, and a node missing from the list gets IndexOf's -1 plus 1, which
            // is also 0.
            return new PrintableItemModel(Name, false)
            {
                Order = Parent == null ? 0 : Parent.Children.IndexOf(this as T) + 1
            };
        }
        protected void ClearModel(PrintableItemModel printableItemModel)
        {
            List<T> childrenViewModels = Children;

            // The loop runs backwards so that deleting an entry doesn't shift the ones still to be
            // checked. A model child is removed when no child view model has the same Name.
            for (int i = printableItemModel.Children.Count - 1; i >= 0; i--)
            {
                PrintableItemModel itemModel = printableItemModel.Children[i];
                if (childrenViewModels.FirstOrDefault(child => child.Name == itemModel.Name) == null)
                {
                    printableItemModel.DeleteChild(itemModel);
                }
            }
        }
    }
}
