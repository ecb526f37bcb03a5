/*
 * Adds a sequence of items, each paired with its position and a created flag.
 */
using System.Collections.Generic;

namespace Sollavo.Core.Matrix
{
    public interface ICanAdaptToValueMatrixEnhanced<TItem> : ICanAdaptToValueMatrix<TItem> where TItem : class
    {
        IEnumerable<IItemWithMatrixPos<TItem>> AllMatrixItems { get; }
    }
}
