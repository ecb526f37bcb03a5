using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Sollavo.UI.Wpf.Extensions;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// A stack of filters over one list: an item of ItemsSource is shown when it passes every
    /// active, enabled filter. ReturnsView is the filtered view and FilteredItems the items it
    /// shows; FilterChanged passes on each change of a filter after the view is filtered again.
    /// </summary>
    [ContentProperty("Filters")]
    public class FilterStack : ItemsControl
    {
        public static readonly DependencyProperty ReturnsSourceProperty =
            DependencyProperty.Register("ReturnsSource", typeof(IEnumerable), typeof(FilterStack),
                                        new PropertyMetadata(null, (d, e) => ((FilterStack)d).OnReturnsSourceChanged((IEnumerable)e.NewValue)));

        private readonly ObservableCollection<IFilter> _filters = new ObservableCollection<IFilter>();

        public FilterStack()
        {
            FilteredItems = new ObservableCollection<object>();
            _filters.CollectionChanged += OnFiltersChanged;
            ItemsSource = _filters;
        }

        /// <summary>The filters, in the order they stand in the stack.</summary>
        public Collection<IFilter> Filters => _filters;

        /// <summary>The items that the filters apply to.</summary>
        public IEnumerable ReturnsSource
        {
            get { return (IEnumerable)GetValue(ReturnsSourceProperty); }
            set { SetValue(ReturnsSourceProperty, value); }
        }

        public ICollectionView ReturnsView { get; private set; }

        public ObservableCollection<object> FilteredItems { get; private set; }

        /// <summary>True when the item passes every active, enabled filter.</summary>
        public Predicate<object> Filter => item => _filters.Where(f => f.IsEnabled && f.IsActive).All(f => f.Filter(item));

        public event EventHandler<EventArgs<FilterChangeSource>> FilterChanged;

        /// <summary>Turns off every filter but those given.</summary>
        public void DeactivateFilters(IEnumerable<IFilter> keep)
        {
            var kept = keep.ToList();
            foreach (var filter in _filters.Where(f => !kept.Contains(f)).ToList())
                filter.IsActive = false;
        }

        public void DeactivateFilters(params IFilter[] keep)
        {
            DeactivateFilters((IEnumerable<IFilter>)keep);
        }

        private void OnReturnsSourceChanged(IEnumerable source)
        {
            ReturnsView = source == null ? null : CollectionViewSource.GetDefaultView(source);
            Refilter(FilterChangeSource.NotSpecified);
        }

        private void OnFiltersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (IFilter filter in e.OldItems)
                    filter.FilterChanged -= OnFilterChanged;
            if (e.NewItems != null)
                foreach (IFilter filter in e.NewItems)
                    filter.FilterChanged += OnFilterChanged;
        }

        private void OnFilterChanged(object sender, EventArgs<FilterChangeSource> e)
        {
            Refilter(e.Data);
        }

        private void Refilter(FilterChangeSource source)
        {
            if (ReturnsView != null)
            {
                ReturnsView.Filter = Filter;
                FilteredItems.ClearAndAddRange(ReturnsView.Cast<object>());
            }
            FilterChanged?.Invoke(this, new EventArgs<FilterChangeSource>(source));
        }
    }
}
