using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Windows.Controls;
using Sollavo.UI.Wpf.Extensions;
using Sollavo.UI.Wpf.UI.FilterStack;
using Expression = System.Linq.Expressions.Expression;

namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    /// <summary>
    /// A group of filters that stands in a queryable filter stack as one filter: its condition
    /// is true when no filter of the section is active, else one of the active filters' conditions
    /// must hold. VisibleFilters are the enabled filters, the ones the section shows; they are
    /// taken when the section loads, and again on a Load change while it is loaded.
    /// Notifications can be suspended; the sources of the changes made meanwhile are combined
    /// into one event.
    /// </summary>
    public class FilterSection : Control, IFilter
    {
        private readonly ObservableCollection<IFilter> _filters = new ObservableCollection<IFilter>();
        private int _suspendNotifications;
        private FilterChangeSource _notifications;

        public FilterSection()
        {
            VisibleFilters = new ObservableCollection<IFilter>();
            _filters.CollectionChanged += OnFiltersChanged;
            Loaded += (s, e) => RefreshVisibleFilters();
        }

        public ObservableCollection<IFilter> Filters => _filters;

        public ObservableCollection<IFilter> VisibleFilters { get; private set; }

        public event EventHandler<EventArgs<FilterChangeSource>> FilterChanged;

        public bool IsActive
        {
            get { return _filters.Any(f => f.IsEnabled && f.IsActive); }
            set
            {
                using (SuspendChangeNotifications(FilterChangeSource.IsActiveChanged))
                {
                    foreach (var filter in _filters)
                        filter.IsActive = value;
                }
            }
        }

        public Expression Filter(ParameterExpression param)
        {
            var conditions = _filters.Where(f => f.IsEnabled && f.IsActive).Select(f => f.Filter(param)).ToList();
            return conditions.Any() ? conditions.Aggregate(Expression.OrElse) : Expression.Constant(true);
        }

        protected virtual void RefreshVisibleFilters()
        {
            VisibleFilters.ClearAndAddRange(_filters.Where(f => f.IsEnabled));
            OnFilterSectionChanged(FilterChangeSource.AffectsVisibleFilters);
        }

        /// <summary>
        /// Holds back notifications until the returned scope is disposed; the change is then
        /// reported once, with source and the sources raised meanwhile.
        /// </summary>
        protected IDisposable SuspendChangeNotifications(FilterChangeSource source)
        {
            if (_suspendNotifications == 0)
                _notifications = FilterChangeSource.None;
            _suspendNotifications++;
            return Disposable.Create(() =>
            {
                _suspendNotifications--;
                if (_suspendNotifications == 0 && _notifications != FilterChangeSource.None)
                {
                    var notifications = _notifications | source;
                    _notifications = FilterChangeSource.None;
                    FilterChanged?.Invoke(this, new EventArgs<FilterChangeSource>(notifications));
                }
            });
        }

        protected void OnFilterSectionChanged(FilterChangeSource source)
        {
            if (_suspendNotifications != 0)
            {
                _notifications |= source;
                return;
            }

            if (source.HasFlag(FilterChangeSource.Load) && IsLoaded)
            {
                // The filters are built again before the change is reported.
                using (SuspendChangeNotifications(source))
                {
                    RefreshVisibleFilters();
                }
                return;
            }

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
            OnFilterSectionChanged(FilterChangeSource.Filter);
        }

        private void OnChildFilterChanged(object sender, EventArgs<FilterChangeSource> e)
        {
            OnFilterSectionChanged(e.Data);
        }
    }
}
