/*
 * Adds many items to an observable collection with a single change notification. While the flag is
 * set, the per-item CollectionChanged events from Clear and Add are dropped. After the loop, one
 * Reset event tells listeners to re-read the whole list. The Count and indexer PropertyChanged
 * events raised by the base class are not suppressed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Sollavo.UI.Wpf.Collections
{
    public class RangeObservableCollection<T> : ObservableCollection<T>
    {
        private bool _suppressNotification = false;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_suppressNotification)
            {
                base.OnCollectionChanged(e);
            }
        }

        public void ClearAndAddRange(IEnumerable<T> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            _suppressNotification = true;

            Clear();
            foreach (T item in list)
            {
                Add(item);
            }

            _suppressNotification = false;
            // An empty sequence still raises Reset.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void AddRange(IEnumerable<T> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }

            _suppressNotification = true;

            foreach (T item in list)
            {
                Add(item);
            }

            _suppressNotification = false;
            // Reset is raised rather than one multi-item Add, because WPF collection views reject
            // range Add notifications.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
