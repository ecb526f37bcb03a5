/*
 * Multi-select dialog view model. Each source item is wrapped in a Selectable through a creator
 * function, and the wrapper's selection events are subscribed. SelectedItems is a live query over
 * Items, and AtLeastOneItemSelected is recomputed whenever a selection changes. The constructor
 * fills Items without raising notifications, while SetItems replaces the whole collection and
 * notifies. Derived classes can react to selection changes through two virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Sollavo.Core.Model;

namespace Sollavo.UI.Wpf.UI
{
    public class StandardDialogMultiSelectViewModel<T> : StandardDialogViewModel<T>
    {
        /// <summary>
        /// Cached so that PropertyChanged fires only when the value actually flips.
        /// </summary>
        private bool _atLeastOneItemSelected;

        /// <summary>
        /// Kept so that later SetItems calls wrap new items the same way; it must be assigned
        /// before the first SetItemsAndNotify call.
        /// </summary>
        private readonly Func<T, Selectable<T>> _selectableCreator;

        public ObservableCollection<Selectable<T>> Items { get; private set; }

        /// <summary>
        /// Re-evaluated on every enumeration, so it always reflects the current IsSelected flags
        /// rather than a snapshot.
        /// </summary>
        public IEnumerable<T> SelectedItems
        {
            get { return Items.Where(o => o.IsSelected).Select(o => o.Item); }
        }

        public bool AtLeastOneItemSelected
        {
            get { return _atLeastOneItemSelected; }
            private set
            {
                if (_atLeastOneItemSelected == value) return;
                _atLeastOneItemSelected = value;
                OnPropertyChanged("AtLeastOneItemSelected");
            }
        }

        /// <summary>
        /// Uses a plain Selectable&lt;T&gt; wrapper for each item.
        /// </summary>
        public StandardDialogMultiSelectViewModel(IEnumerable<T> items) : this(items, t => new Selectable<T>(t)) { }

        public StandardDialogMultiSelectViewModel(IEnumerable<T> items, Func<T, Selectable<T>> selectableCreator)
        {
            _selectableCreator = selectableCreator;
            // The constructor raises no notifications; AtLeastOneItemSelected is computed from the
            // initial items, so preselected items returned by the creator are reflected.
            SetItemsAndNotify(items, false);
            _atLeastOneItemSelected = SelectedItems.Any();
        }

        public void SetItems(IEnumerable<T> items)
        {
            SetItemsAndNotify(items, true);
        }

        private void SetItemsAndNotify(IEnumerable<T> items, bool notify)
        {
            // A null sequence yields an empty Items collection rather than an exception.
            items = items ?? Enumerable.Empty<T>();
            // Each wrapper is subscribed to both selection events, so later toggles through Items
            // update SelectedItems and AtLeastOneItemSelected.
            var selectables = items.Select(i => _selectableCreator(i))
                                   .Do(s =>
                                           {
                                               s.IsSelectedChanging += SelectedItemChanging;
                                               s.IsSelectedChanged += SelectedItemChangedInternals;
                                           });
            Items = new ObservableCollection<Selectable<T>>(selectables);
            if (!notify) return;

            OnPropertyChanged("Items");
            OnPropertyChanged("SelectedItems");
            // Runs after the Items and SelectedItems notifications; it raises its own notification
            // only if the flag changes, for example when the new items have no selection after the
            // old ones did.
            UpdateAtLeastOneItemSelected();
        }

        private void UpdateAtLeastOneItemSelected()
        {
            AtLeastOneItemSelected = SelectedItems.Any();
        }

        /// <summary>
        /// Hook for derived classes, called after the internal bookkeeping for each change; the
        /// base does nothing.
        /// </summary>
        protected virtual void SelectedItemChanged(object selectableItem, IsSelectedChangedEventArgs e)
        {
        }

        /// <summary>
        /// Subscribed directly to each wrapper's changing event with CancelEventArgs; the base does
        /// nothing.
        /// </summary>
        protected virtual void SelectedItemChanging(object selectableItem, CancelEventArgs<Selectable<T>> e)
        {
        }

        /// <summary>
        /// The flag is recomputed before SelectedItems is announced and before the derived hook
        /// runs, so all of them see the updated selection.
        /// </summary>
        private void SelectedItemChangedInternals(object sender, IsSelectedChangedEventArgs e)
        {
            var selectableItem = (Selectable<T>) sender;
            //update the at-least-one prop
            UpdateAtLeastOneItemSelected();
            //fire the changed prop so things are updated consistently
            OnPropertyChanged("SelectedItems");
            //call up - this must process and return quickly
            SelectedItemChanged(selectableItem, e);
        }
    }
}
