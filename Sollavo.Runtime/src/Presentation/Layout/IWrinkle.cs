/*
 * An enumerable collection of items looked up by key, whose updates are bracketed by StartUpdate
 * and FinishUpdate, with GetOrCreateItem and FindItem lookups and emptiness flags.
 */
using System.Collections.Generic;

namespace Sollavo.Runtime.Presentation.Layout
{
    public interface IWrinkle<out TItem, in TKey> : IEnumerable<TItem>
    {
        void StartUpdate();
        TItem GetOrCreateItem(TKey key);
        void FinishUpdate();
        TItem FindItem(TKey key);
        bool IsEmpty { get; }
        bool NotEmpty { get; }
    }
}
