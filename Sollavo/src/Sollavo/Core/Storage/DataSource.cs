/*
 * Declares contracts for data sources: a factory that creates typed sources, optionally by index
 * name; a source that exposes its items and a query filtered by an expression over an index shape;
 * a converter that maps values both ways through registered operations; and bit flags naming which
 * parts of a source to refresh.
 */
using Sollavo.Core.Identity;
using Sollavo.Core.Text;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;

namespace Sollavo.Core.Storage
{
    public interface IQueryableDataSourceFactory
    {
        IQueryableDataSource<T> Create<T>();

        IQueryableDataSource<T> Create<T>(string index);
        IQueryableDataSource<T, TIndexShape> Create<T, TIndexShape>(string index,
            TimeSpan? nonStaleResultsTimeout = null);
    }

    public interface IQueryableDataSource<T, TIndexShape> : IQueryableDataSource,
        INotifyPropertyChanged
    {
        IEnumerable<T> Items { get; }
        IQueryable<T> Query { get; }
        Expression<Func<TIndexShape, bool>> FilterExpression { get; set; }
        bool Any(Expression<System.Func<TIndexShape, bool>> expression);
    }

    public interface IReversableConverter<TInput, TOutput>
    {
        void RegisterConverter(IOperation<TInput> operation);
        void RegisterUnconverter(IOperation<TInput> operation);
        TOutput Convert(TInput input);
        TInput Unconvert(TOutput input);
    }
    
    /// <summary>
    /// The values are bits that combine: FilteredCount 1 and TotalCount 2 give AllCounts 3, and
    /// adding Items 4 gives All 7.
    /// </summary>
    [Flags]
    public enum QueryableDataSourceRefreshArgs
    {
        None = 0,
        FilteredCount = 0x01,
        TotalCount = 0x02,
        AllCounts = FilteredCount | TotalCount,
        Items = 4,
        All = FilteredCount | TotalCount | Items
    }
}
