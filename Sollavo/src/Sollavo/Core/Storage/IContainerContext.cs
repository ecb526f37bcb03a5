using Sollavo.Core.Collections;
using Sollavo.Core.Values;
using System;
using System.Linq;

namespace Sollavo.Core.Storage
{
    /// <summary>
    /// Shared storage context that supplies queries and the data filter.
    /// </summary>
    public interface IContainerContext
    {
        Variant Configuration { get; }

        void Open();
        void Close();

        /// <summary>
        /// Builds a query provider over an item provider.
        /// </summary>
        IQueryProvider GetQueryProvider<TKey, TInput>(IItemProvider<TKey, TInput> itemProvider)
            where TKey : IComparable<TKey>, IEquatable<TKey>
            where TInput : IIdentifiable<TKey>;

        /// <summary>
        /// Transform the stored data into a usable format will be supplied by the underlying storage or method.
        /// </summary>
        bool ApplyDataFilter { get; set; }
        /// <summary>
        /// A two-way byte converter, applied only when ApplyDataFilter is set.
        /// </summary>
        IReversableConverter<byte[], byte[]> DataFilter { get; set; }
    }
}
