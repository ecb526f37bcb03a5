/*
 * A data source exposing items and a query, shaped by a filter expression, sort descriptions and
 * paging, with total and filtered counts. ChangesDetected signals changes, and Refresh recomputes
 * as its args direct.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace Sollavo.Core.Storage
{
    public interface IQueryableDataSource : INotifyPropertyChanged
    {
        IEnumerable Items { get; }
        IQueryable Query { get; }

        Type DataType { get; }

        /// <summary>
        /// Nullable, so null clears the filter expression.
        /// </summary>
        LambdaExpression? FilterExpression { get; set; }
        SortDescription? SortDescription { get; set; }
        SortDescription? StableSortDescription { get; set; }

        int TotalCount { get; }

        int FilteredCount { get; }

        int PageSize { get; set; }
        int Page { get; set; }

        IObservable<bool> ChangesDetected { get; }

        bool Any(LambdaExpression expression);

        /// <summary>
        /// The default All is compiled into each call site, so changing it means rebuilding callers
        /// that rely on it.
        /// </summary>
        void Refresh(QueryableDataSourceRefreshArgs args = QueryableDataSourceRefreshArgs.All);
    }
}
