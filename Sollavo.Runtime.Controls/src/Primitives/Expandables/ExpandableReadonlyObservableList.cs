/*
 * Presents a tree of expandable items as one flat, read-only list that grows and shrinks as items
 * are expanded or collapsed. It listens to PropertyChanged on every item it holds. When an item's
 * IsExpanded changes, its children, and recursively those already expanded, are inserted right
 * after it or removed, each with its own Add or Remove notification and a Count change. Every
 * mutating IList member throws NotSupportedException. DeferRefresh suppresses notifications until
 * the last open handle is disposed, and then raises a single Reset.
 */
using Sollavo.Core.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;

namespace Sollavo.Runtime.Controls.Primitives.Expandables
{
    public class ExpandableReadonlyObservableList<T> : IList<T>, IList, INotifyPropertyChanged, INotifyCollectionChanged where T : ExpandableItem<T>
    {
        protected List<T> _items;
        /// <summary>
        /// Number of open DeferRefresh handles; every notification is dropped while it is above
        /// zero.
        /// </summary>
        protected int _deferRefreshCount;
        
        public ExpandableReadonlyObservableList(IEnumerable<T> items)
        {
            // The initial items are copied as given, so children of items that are already
            // expanded are not added here.
            _items = new List<T>(items);
            foreach(var item in _items)
            {
                item.PropertyChanged += OnItemPropertyChanged;
            }
        }

        public IDisposable DeferRefresh()
        {
            Interlocked.Increment(ref _deferRefreshCount);
            return Disposable.Create(() =>
            {
                Interlocked.Decrement(ref _deferRefreshCount);
                // Only the dispose that brings the count back to zero raises Reset. For example,
                // with two nested handles, one Reset follows the second dispose.
                if (_deferRefreshCount == 0)
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            });
        }

        protected virtual void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes are ignored; only expanding or collapsing reshapes the list.
            if (e.PropertyName != "IsExpanded")
                return;

            var item = (T)sender;
            if (item.IsExpanded)
            {
                var insertIndex = _items.IndexOf(item);
                // An item that is no longer in the list, or has no children, needs no change.
                if (insertIndex == -1 || !item.Children.Any())
                    return;
                
                InsertChildren(insertIndex + 1, item);

            }
            else
            {
                var removeIndex = _items.IndexOf(item);
                if (removeIndex == -1 || !item.Children.Any())
                    return;

                RemoveChildren(item, removeIndex);
            }
        }

        /// <summary>
        /// Inserts the item's children in order from index, recursing into each expanded child so
        /// that its subtree follows it, and returns the index just past the last inserted entry.
        /// For example, index 4 with children A, which is expanded with two children, and B puts A
        /// at 4, A's children at 5 and 6, and B at 7, and returns 8.
        /// </summary>
        protected virtual int InsertChildren(int index, T item)
        {
            foreach (var child in item.Children)
            {
                _items.Insert(index, child);
                child.PropertyChanged += OnItemPropertyChanged;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, child, index));
                OnPropertyChanged("Count");
           
                index++;

                // Carrying the returned index forward makes the next sibling land after the whole
                // expanded subtree.
                if (child.IsExpanded)
                {
                    index = InsertChildren(index, child);
                }
            }

            return index;

        }

        /// <summary>
        /// Removes each child of item, then recurses into expanded children so that their visible
        /// descendants go too. Expanded flags are left as they are, so expanding the parent again
        /// restores the same subtree.
        /// </summary>
        protected void RemoveChildren(T item, int startIdx)
        {
            foreach (var child in item.Children)
            {
                // The search starts at the parent's position, skipping any equal entries before
                // it. If a child is not found, nothing is removed for it, but its expanded
                // descendants are still searched for.
                var actualRemoveIdx = _items.IndexOf(child, startIdx);
                if (actualRemoveIdx != -1)
                {
                    _items.RemoveAt(actualRemoveIdx);
                    child.PropertyChanged -= OnItemPropertyChanged;
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, child, actualRemoveIdx));
                    OnPropertyChanged("Count");
                }
                if (child.IsExpanded)
                {
                    // The same start index is reused because each removal shifts the later items
                    // back toward it.
                    RemoveChildren(child, startIdx);
                }
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public virtual int IndexOf(T item)
        {
            return _items.IndexOf(item);
        }

        public virtual void Insert(int index, T item)
        {
            throw new NotSupportedException("Collection is read-only.");
        }
        public virtual void Remove(object value)
        {
            throw new NotSupportedException("Collection is read-only.");
        }
        public virtual void RemoveAt(int index)
        {
            throw new NotSupportedException("Collection is read-only.");
        }

        /// <summary>
        /// The setter forwards to the typed indexer, which throws, so writes through IList fail as
        /// well.
        /// </summary>
        object IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (T)value; }
        }

        public virtual T this[int index]
        {
            get { return _items[index]; }
            set
            {
                throw new NotSupportedException("Collection is read-only.");
            }
        }

        public virtual void Add(T item)
        {
            throw new NotSupportedException("Collection is read-only.");
        }
        public virtual int Add(object value)
        {
            throw new NotSupportedException("Collection is read-only.");
        }

        public virtual bool Contains(object value)
        {
            return _items.Contains(value);
        }

        public virtual void Clear()
        {

            throw new NotSupportedException("Collection is read-only.");
        }

        public virtual int IndexOf(object value)
        {
            // A value that is not a T, including null, gives -1 instead of a cast exception.
            var item = value as T;
            if (item == null)
                return -1;
            return _items.IndexOf(item);

        }

        public virtual void Insert(int index, object value)
        {
            throw new NotSupportedException("Collection is read-only.");
        }

        public virtual bool Contains(T item)
        {
            return _items.Contains(item);
        }

        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        public virtual bool Remove(T item)
        {
            throw new NotSupportedException("Collection is read-only.");
        }

        public virtual void CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        public virtual int Count
        {
            get { return _items.Count; }
        }

        public virtual object SyncRoot
        {
            get { return ((ICollection)_items).SyncRoot; }
        }

        public virtual bool IsSynchronized
        {
            get { return ((ICollection)_items).IsSynchronized; }
        }

        public virtual bool IsReadOnly
        {
            get { return true; }
        }

        public virtual bool IsFixedSize
        {
            // The size is not fixed, because expanding and collapsing change Count even though
            // callers cannot.
            get { return false; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // While deferred, Count changes are not reported; the Reset raised at the end is the
            // only signal.
            if (_deferRefreshCount > 0)
                return;

            var propertyChanged = PropertyChanged;
            if (propertyChanged != null) propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
        {
            if (_deferRefreshCount > 0)
                return;

            var collectionChanged = CollectionChanged;
            if (collectionChanged != null) collectionChanged(this, args);
        }
    }



}
