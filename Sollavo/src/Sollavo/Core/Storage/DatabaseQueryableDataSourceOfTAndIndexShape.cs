/*
 * Keeps the settings of a filtered, sorted and paged view and queries the database only when
 * asked. The setters just store a value and raise PropertyChanged, so Items, TotalCount and
 * FilteredCount keep their old values until Refresh runs. Every query is built in the same order:
 * Source picks the index or document query, Filtered adds the filter on TIndexShape and narrows to
 * T, and Sorted adds OrderBy and ThenBy calls by property name. Refresh runs the parts its flags
 * choose over one session, which it disposes; Any opens and disposes a session of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;
using Sollavo.Core.Data;

namespace Sollavo.Core.Storage
{
    /// <summary>
    /// A data source over a database: the documents of type T, or, with an index name, the results
    /// of that index, whose entries have the shape TIndexShape that filters are written against.
    /// The source is filtered, then sorted (SortDescription, then StableSortDescription), then
    /// paged (PageSize items of page Page, counting from 0; PageSize 0 means one page with all).
    /// Counts and items are read from a new session on Refresh, and a change notified by the
    /// database for the index (or any document, without an index) is passed on by
    /// ChangesDetected.
    /// </summary>
    public class DatabaseQueryableDataSource<T, TIndexShape> : IQueryableDataSource<T, TIndexShape>
    {
        private readonly IDatabase _database;
        private readonly string _indexName;
        private readonly TimeSpan? _nonStaleResultsTimeout;
        private Expression<Func<TIndexShape, bool>> _filterExpression;
        private SortDescription? _sortDescription;
        private SortDescription? _stableSortDescription;
        private int _pageSize;
        private int _page;
        private int _totalCount;
        private int _filteredCount;
        /// <summary>
        /// Starts empty, so Items is not null before the first Refresh. Each Refresh assigns a new
        /// list rather than changing this one, so an enumeration already handed out keeps the old
        /// items.
        /// </summary>
        private List<T> _items = new List<T>();

        public DatabaseQueryableDataSource(IDatabase database, string indexName, TimeSpan? nonStaleResultsTimeout = null)
        {
            if (database == null)
                throw new ArgumentNullException(nameof(database));
            _database = database;
            _indexName = indexName ?? string.Empty;
            _nonStaleResultsTimeout = nonStaleResultsTimeout;

            // The change feed is set up once, here. Each notification is mapped to true, so
            // subscribers learn only that something changed, not what.
            var changes = database.Changes();
            ChangesDetected = _indexName.Length == 0
                ? changes.ForAllDocuments().Select(_ => true)
                : changes.ForIndex(_indexName).Select(_ => true);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IEnumerable<T> Items
        {
            get { return _items; }
        }

        IEnumerable IQueryableDataSource.Items
        {
            get { return _items; }
        }

        /// <summary>
        /// The filtered and sorted query, before paging, over a session of its own.
        /// </summary>
        public IQueryable<T> Query
        {
            get { return Sorted(Filtered(_database.OpenSession())); }
        }

        IQueryable IQueryableDataSource.Query
        {
            get { return Query; }
        }

        public Type DataType
        {
            get { return typeof(T); }
        }

        public Expression<Func<TIndexShape, bool>> FilterExpression
        {
            get { return _filterExpression; }
            set
            {
                _filterExpression = value;
                OnPropertyChanged(nameof(FilterExpression));
            }
        }

        LambdaExpression IQueryableDataSource.FilterExpression
        {
            get { return _filterExpression; }
            // The cast throws when the lambda is not a Func of TIndexShape returning bool.
            set { FilterExpression = (Expression<Func<TIndexShape, bool>>)value; }
        }

        public SortDescription? SortDescription
        {
            get { return _sortDescription; }
            set
            {
                _sortDescription = value;
                OnPropertyChanged(nameof(SortDescription));
            }
        }

        public SortDescription? StableSortDescription
        {
            get { return _stableSortDescription; }
            set
            {
                _stableSortDescription = value;
                OnPropertyChanged(nameof(StableSortDescription));
            }
        }

        public int TotalCount
        {
            get { return _totalCount; }
        }

        public int FilteredCount
        {
            get { return _filteredCount; }
        }

        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                OnPropertyChanged(nameof(PageSize));
            }
        }

        public int Page
        {
            get { return _page; }
            set
            {
                _page = value;
                OnPropertyChanged(nameof(Page));
            }
        }

        public IObservable<bool> ChangesDetected { get; private set; }

        public bool Any(Expression<Func<TIndexShape, bool>> expression)
        {
            // Tests the expression against the whole source; the current FilterExpression is not
            // applied.
            using (var session = _database.OpenSession())
                return Source(session).Any(expression);
        }

        bool IQueryableDataSource.Any(LambdaExpression expression)
        {
            return Any((Expression<Func<TIndexShape, bool>>)expression);
        }

        public void Refresh(QueryableDataSourceRefreshArgs args = QueryableDataSourceRefreshArgs.All)
        {
            using (var session = _database.OpenSession())
            {
                // The flags are tested one by one, so any mix of TotalCount, FilteredCount and
                // Items can be refreshed, each raising its own PropertyChanged.
                if ((args & QueryableDataSourceRefreshArgs.TotalCount) != 0)
                {
                    // Counts every entry of the source before both the filter and the narrowing to
                    // T, so it can exceed FilteredCount even when no filter is set.
                    _totalCount = Source(session).Count();
                    OnPropertyChanged(nameof(TotalCount));
                }

                if ((args & QueryableDataSourceRefreshArgs.FilteredCount) != 0)
                {
                    _filteredCount = Filtered(session).Count();
                    OnPropertyChanged(nameof(FilteredCount));
                }

                if ((args & QueryableDataSourceRefreshArgs.Items) != 0)
                {
                    var query = Sorted(Filtered(session));
                    // E.g. PageSize 20 and Page 2 skip 40 items and take items 41 to 60.
                    if (_pageSize > 0)
                        query = query.Skip(_page * _pageSize).Take(_pageSize);
                    _items = query.ToList();
                    OnPropertyChanged(nameof(Items));
                }
            }
        }

        private IQueryable<TIndexShape> Source(IDatabaseSession session)
        {
            // With an index, the timeout is passed on as it is, null included; without one, it
            // picks which session overload to call.
            if (_indexName.Length > 0)
                return session.Query<TIndexShape>(_indexName, _nonStaleResultsTimeout);

            return _nonStaleResultsTimeout.HasValue
                ? session.Query<TIndexShape>(_nonStaleResultsTimeout.Value)
                : session.Query<TIndexShape>();
        }

        private IQueryable<T> Filtered(IDatabaseSession session)
        {
            var source = Source(session);
            if (_filterExpression != null)
                source = source.Where(_filterExpression);
            // The filter runs on the index shape, and OfType then keeps only results that are T,
            // so matches that are not T are left out of the counts and the items.
            return source.OfType<T>();
        }

        private IQueryable<T> Sorted(IQueryable<T> query)
        {
            IOrderedQueryable<T> ordered = null;
            // The first description with a property name becomes OrderBy or OrderByDescending, and
            // the second becomes ThenBy or ThenByDescending. A StableSortDescription set on its
            // own is therefore the only ordering.
            foreach (var sort in new[] { _sortDescription, _stableSortDescription })
            {
                if (!sort.HasValue || string.IsNullOrEmpty(sort.Value.PropertyName))
                    continue;

                var item = Expression.Parameter(typeof(T), "item");
                // The member is looked up on T, not TIndexShape, because sorting comes after
                // OfType; Expression.PropertyOrField throws when T has no such member.
                var key = Expression.Lambda(Expression.PropertyOrField(item, sort.Value.PropertyName), item);
                var descending = sort.Value.Direction == ListSortDirection.Descending;
                var method = ordered == null
                    ? (descending ? "OrderByDescending" : "OrderBy")
                    : (descending ? "ThenByDescending" : "ThenBy");
                // The key's return type is the TKey type argument, and Quote wraps the lambda as
                // the expression tree that Queryable's methods take.
                var call = Expression.Call(typeof(Queryable), method, new[] { typeof(T), key.ReturnType },
                    (ordered ?? query).Expression, Expression.Quote(key));
                // Building the call through the query's own provider keeps the ordering in the
                // same query as the filter, for the provider to translate.
                ordered = (IOrderedQueryable<T>)(ordered ?? query).Provider.CreateQuery<T>(call);
            }

            // With no usable description, the query comes back unsorted.
            return ordered ?? query;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
