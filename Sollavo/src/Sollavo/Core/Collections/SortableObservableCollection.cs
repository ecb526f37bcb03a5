/*
 * Adds in-place sorting to an ObservableCollection. Items are moved one by one to their sorted
 * positions while change events are muted, then listeners get a single Reset instead of one event
 * per move.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Collections.Specialized;

namespace Sollavo.Core.Collections
{
    /// <summary>
    /// collection支持内部集合排序
    /// </summary>
    public class SortableObservableCollection<T> : ObservableCollection<T>
    {
        protected virtual bool IsCancelNotifyChanges { get; set; }

        public void Sort<TKey>(Func<T, TKey> keySelector)
        {
            InternalSort(Items.OrderBy(keySelector));
        }

        public void Sort<TKey>(Func<T, TKey> keySelector, IComparer<TKey> comparer)
        {
            InternalSort(Items.OrderBy(keySelector, comparer));
        }

        private void InternalSort(IEnumerable<T> sortedItems)
        {
            try
            {
                // Both overrides below check this flag, so the CollectionChanged and
                // PropertyChanged events raised by each Move are dropped while sorting.
                IsCancelNotifyChanges = true;
                // Takes a snapshot of the sorted order before any Move, so the target indexes stay
                // fixed. For example, with [c,a,b], a moves from 1 to 0 giving [a,c,b], b moves
                // from 2 to 1 giving [a,b,c], and c stays at 2.
                var sortedItemsList = sortedItems.ToList();
                foreach (var item in sortedItemsList)
                {
                    var oldIndex = IndexOf(item);
                    var newIndex = sortedItemsList.IndexOf(item);
                    if (oldIndex >= 0 && newIndex >= 0)
                    {
                        Move(oldIndex, newIndex);
                    }
                }
            }
            finally
            {
                // Cleared in finally so that a keySelector or comparer that throws does not leave
                // notifications off; in that case the Reset below is skipped.
                IsCancelNotifyChanges = false;
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!IsCancelNotifyChanges)
                base.OnCollectionChanged(e);
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (!IsCancelNotifyChanges)
                base.OnPropertyChanged(e);
        }
    }
}
