using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;
using Sollavo.UI.Wpf.Extensions;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// A group of filters that stands in a filter stack as one filter: an item passes when no
    /// filter of the section is active or when it passes one of the active ones. VisibleFilters
    /// are the enabled filters, the ones the section shows; RefreshVisibleFilters takes them
    /// again and tells the stack to filter again.
    /// </summary>
    public class FilterSection : Control, IFilter
    {
        private readonly ObservableCollection<IFilter> _filters = new ObservableCollection<IFilter>();

        public FilterSection()
        {
            VisibleFilters = new ObservableCollection<IFilter>();
            _filters.CollectionChanged += OnFiltersChanged;
        }

        public ObservableCollection<IFilter> Filters => _filters;

        public ObservableCollection<IFilter> VisibleFilters { get; private set; }

        public event EventHandler<EventArgs<FilterChangeSource>> FilterChanged;

        public bool IsActive
        {
            get { return _filters.Any(f => f.IsEnabled && f.IsActive); }
            set
            {
                foreach (var filter in _filters)
                    filter.IsActive = value;
            }
        }

        public void ClearFilter()
        {
            foreach (var filter in _filters)
                filter.ClearFilter();
        }

        public bool Filter(object item)
        {
            var anyActive = false;
            foreach (var filter in _filters.Where(f => f.IsEnabled && f.IsActive))
            {
                if (filter.Filter(item))
                    return true;
                anyActive = true;
            }
            return !anyActive;
        }

        protected virtual void RefreshVisibleFilters()
        {
            TakeVisibleFilters();
            OnFilterChanged(FilterChangeSource.AffectsVisibleFilters);
        }

        private void TakeVisibleFilters()
        {
            VisibleFilters.ClearAndAddRange(_filters.Where(f => f.IsEnabled));
        }

        protected void OnFilterChanged(FilterChangeSource source)
        {
            FilterChanged?.Invoke(this, new EventArgs<FilterChangeSource>(source));
        }

        private void OnFiltersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (IFilter filter in e.OldItems)
                    filter.FilterChanged -= OnChildFilterChanged;
            if (e.NewItems != null)
                foreach (IFilter filter in e.NewItems)
                    filter.FilterChanged += OnChildFilterChanged;
            TakeVisibleFilters();
            OnFilterChanged(FilterChangeSource.Filter);
        }

        private void OnChildFilterChanged(object sender, EventArgs<FilterChangeSource> e)
        {
            OnFilterChanged(e.Data);
        }
    }
}
