using System;
using System.Linq;
using Sollavo.Core;
using Sollavo.Core.Collections;

namespace Sollavo.Runtime.Structure
{
    /// <summary>
    /// An item provider whose items can also be queried with LINQ, by a store that can run the
    /// query itself where there is one.
    /// </summary>
    public interface IQueryableItemProvider<TKey, TItem> : IItemProvider<TKey, TItem>
        where TKey : IComparable<TKey>, IEquatable<TKey>
        where TItem : IIdentifiable<TKey>
    {
        IQueryable<TItem> QueryableItems { get; }
    }
}
