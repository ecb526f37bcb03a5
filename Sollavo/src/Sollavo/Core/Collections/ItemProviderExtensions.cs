using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Diagnostics;

namespace Sollavo.Core.Collections {
    public static class ItemProviderExtensions {
        /// <summary>
        /// This is not the same as Contains, which Dictionaries have, because Contains only checks key not values
        /// </summary>
        public static bool HasItem<TKey, TItem>(
            this IItemProvider<TKey, TItem> collection, TKey key)
            where TKey : IComparable<TKey>, IEquatable<TKey> where TItem : class, IIdentifiable<TKey> {
            // Goes through GetItem, so a stored null item counts as absent.
            return collection.GetItem(key) != null;
        }

        public static TItem GetItem<TKey, TItem>(
            this IItemProvider<TKey, TItem> collection, TKey key, bool createIfNotFound)
            where TKey : IComparable<TKey>, IEquatable<TKey> where TItem : IIdentifiable<TKey> {
            if (createIfNotFound)
                return collection.GetOrCreateItem(key, out bool created);
            return collection.GetItem(key);
        }

        /// <summary>
        /// Copies contents of source collection into dest, with a delegate to actually perform the copying (this way you can copy e.g. from one type 
        /// of InventorySlots to different type of InventorySlots with different properties). Use the optional canDuplicate to avoid
        /// copying empty slots.
        ///
        /// Will create new items in the dest if needed
        /// </summary>
        public static void DuplicateIntoEmpty<TKey, TItemSource, TItemDest>(
            this IItemProvider<TKey, TItemSource> source,
            IItemProvider<TKey, TItemDest> dest,
            Action<TItemSource, TItemDest> duplicateItemContents,
            Func<TItemSource, bool> canDuplicateItemContents = null)
            where TKey : IComparable<TKey>, IEquatable<TKey> where TItemSource : IIdentifiable<TKey>
            where TItemDest : IIdentifiable<TKey> {
            foreach (var itemToDup in source.Items) {
                // With no filter every source item is copied.
                if (canDuplicateItemContents?.Invoke(itemToDup) ?? true) {
                    // Creates the destination item under the same id when it does not exist yet.
                    var itemDest = dest.GetItem(itemToDup.Id, true);
                    duplicateItemContents(itemToDup, itemDest);
                }
            }
        }

        /// <summary>
        /// Wraps source in our own type of item provider that maps items using the wrap function - you can map between item types 
        /// with whatever logic you want without having to write entire adapter class.
        /// </summary>
        public static IItemProvider<TKey, TDestItem> Adapt<TKey, TDestItem, TSrcItem>(
            this IItemProvider<TKey, TSrcItem> source, Func<TSrcItem, TDestItem> wrap)
            where TKey : IComparable<TKey>, IEquatable<TKey> where TDestItem : IIdentifiable<TKey>
            where TSrcItem : class, IIdentifiable<TKey> {
            return new SimpleItemProviderAdapter<TKey, TSrcItem, TDestItem>(source, wrap);
        }

        /// <summary>
        /// Wraps source in item provider that maps both item and keys using delegates you supply - so you can e.g. map Dictionary<StringId, thing> into Dictionary<StringId.Value.AsString(), thing>, which you couldn't do simply with an item-only adapter like above
        /// </summary>
        public static IItemProvider<TDestKey, TDestItem> Adapt<TDestKey, TSrcKey, TDestItem, TSrcItem>(
            this IItemProvider<TSrcKey, TSrcItem> source, Func<TSrcItem, TDestItem> wrapItem,
            Func<TSrcKey, TDestKey> wrapKey, Func<TDestKey, TSrcKey> unWrapKey)
            where TDestKey : IComparable<TDestKey>, IEquatable<TDestKey>
            where TSrcKey : IComparable<TSrcKey>, IEquatable<TSrcKey> where TDestItem : IIdentifiable<TDestKey>
            where TSrcItem : class, IIdentifiable<TSrcKey> {
            return new DelegatedItemProviderAdapter<TSrcKey, TDestKey, TSrcItem, TDestItem>(source, wrapItem, wrapKey,
                unWrapKey);
        }

        /// <summary>
        /// Compares contents of two ItemProviders in id order using the supplied comparer - returns first not-equal comparison, so can be used in a sort
        /// </summary>
        public static int CompareItemProviderTo<TKey, TLeft, TRight>(
            this IItemProvider<TKey, TLeft> left, IItemProvider<TKey, TRight> right,
            Func<TLeft, TRight, int> compareItems, Diagnostics.ILog log = null) where TKey : IComparable<TKey>, IEquatable<TKey>
            where TLeft : class, IIdentifiable<TKey>
            where TRight : class, IIdentifiable<TKey> {
            // Both sequences are walked in ascending id order and paired by id; an id present on
            // only one side pairs with null, so a missing item is detected rather than skipped.
            var itemPairsToCompare = System.Linq.EnumerableExtensions.AlignedZip(left.SortedItems, right.SortedItems, (i1, i2) => i1.Id.CompareTo(i2.Id), true, true);

            foreach (var item in itemPairsToCompare) {
                // An item missing on the left sorts the left provider first; the first gap or
                // difference in id order decides the result.
                if (item.Item1 == null) {
                    log?.Info("ItemNull in CompareItemProviderTo: {0}, {1}".FormatWith("<<null>>", item.Item2.Id));
                    return -1;
                }

                if (item.Item2 == null) {
                    log?.Info("ItemNull in CompareItemProviderTo: {0}, {1}".FormatWith(item.Item1.Id, "<<null>>"));
                    return 1;
                }

                var comparisonResult = compareItems(item.Item1, item.Item2);

                if (comparisonResult != 0) {
                    log?.Info("NotEqual in CompareItemProviderTo: {0}, {1}".FormatWith(item.Item1.Id, item.Item2.Id));
                    return comparisonResult;
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns index'th element in enumeration.
        /// 
        /// Probably won't work well for enumerations which randomly change outside of our code
        /// </summary>
        public static TItem GetItemAtIndex<TKey, TItem>(
            this IItemProvider<TKey, TItem> collection, int index)
            where TKey : IComparable<TKey>, IEquatable<TKey> where TItem : IIdentifiable<TKey> {
            // Linear walk: cost grows with index, and the order is whatever Items enumerates,
            // which is not necessarily id order.
            var enumerator = collection.Items.GetEnumerator();
            while (enumerator.MoveNext()) {
                if (index == 0) {
                    return enumerator.Current;
                }

                index--;
            }

            // Reached when index is negative or at least the item count.
            throw new IndexOutOfRangeException();
        }

        /// <summary>
        /// Picks a value from item provider, using the supplied rng. 
        /// NB you must supply the rng so that you're in deterministic control of random state (unless you enumerate the provider with something deterministic and just pass a constant rnd)
        /// NBB will not supply ALL values, only the ones not filtered out!
        /// </summary>
        public static TItem RandomlyChooseItem<TKey, TItem>(
            this IItemProvider<TKey, TItem> collection, Random rnd)
            where TKey : IComparable<TKey>, IEquatable<TKey> where TItem : IIdentifiable<TKey> {
            // Next(Count) yields 0..Count-1; with Count 0 it returns 0, so an empty provider falls
            // through to the throw below.
            int index = rnd.Next(collection.Count);

            // SortedItems rather than Items, so the same rng state always yields the same item
            // whatever order the underlying storage enumerates in.
            var enumerator = collection.SortedItems.GetEnumerator();
            while (enumerator.MoveNext()) {
                if (index == 0) {
                    return enumerator.Current;
                }

                index--;
            }

            throw new IndexOutOfRangeException("Collection is empty, cannot randomly choose");
        }

        public static void ApplyDelta<TKey, TItem, TItemDelta>(
            this IItemProvider<TKey, TItem> collection, IItemProviderDelta<TKey, TItemDelta> changes,
            Action<TItem, TItemDelta> applyDelta)
            where TKey : IComparable<TKey>, IEquatable<TKey> where TItem : IIdentifiable<TKey>
            where TItemDelta : class, IIdentifiable<TKey> {
            // Deletes and key changes run before the updates, so an update addressed by a renamed
            // key lands on the moved item instead of creating a fresh one under the old key.
            foreach (var action in changes.CollectionChanges) {
                switch (action.Action) {
                    case ItemProviderDeltaAction.Delete:
                        collection.Delete(action.Id);
                        break;
                    case ItemProviderDeltaAction.Change:
                        collection.ChangeKey(action.Id, action.NewId);
                        break;
                }
            }

            // Updates create missing items, so applying a delta to an empty provider rebuilds
            // every updated item.
            foreach (var changedItem in changes.Updates.Items) {
                var item = collection.GetItem(changedItem.Id, true);
                applyDelta(item, changedItem);
            }
        }

        /// <summary>
        /// Deletes all items in the ItemProvider
        /// </summary>
        public static void Clear<TKey, TItem>(this IItemProvider<TKey, TItem> collection)
            where TKey : IComparable<TKey>, IEquatable<TKey> where TItem : IIdentifiable<TKey> {
            // Re-queries the first item on each pass instead of iterating Items, because deleting
            // while enumerating the same collection would invalidate the enumerator; the loop ends
            // when FirstOrDefault gives null.
            while (collection.Items.FirstOrDefault() is IIdentifiable<TKey> item)
                collection.Delete(item.Id);
        }
    }
}
