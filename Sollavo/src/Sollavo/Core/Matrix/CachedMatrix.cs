/*
 * Wraps an inner matrix and remembers items read from it, so repeated lookups of the same cell can
 * skip the inner matrix. Reads go through GetItemImpl first and fall back to the inner matrix only
 * when it returns null; the item found there is then stored by UpdateItemInCache. Storage starts
 * as three position/item slots in fields. It switches once, when a fourth distinct cell arrives,
 * to a DictionaryMatrix plus per-column row lists that record zero doubles, true and false
 * Variants and Verify results without keeping the items themselves. Clearing the inner matrix, or
 * inserting or deleting rows, drops every cached entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using Sollavo.Core.Values;

namespace Sollavo.Core.Matrix
{
    /// <summary>
    /// TItem must be a reference type because null is the "not cached" signal throughout:
    /// GetItemImpl returns null for unknown cells, and null items from the inner matrix are never
    /// stored.
    /// </summary>
    public class CachedMatrix<TItem> : ICacheInfo, IMatrix<TItem> where TItem : class
    {
        /// <summary>
        /// Sets of cells, keyed by column with row sets per node, whose value is the shared
        /// Variant.ZeroDouble, Variant.False or Variant.True; such cells are not written to _cache
        /// but answered from these lists.
        /// </summary>
        KeyedRangeNodeList _zeroDoubles;
        KeyedRangeNodeList _falseValues;
        KeyedRangeNodeList _trueValues;

        /// <summary>
        /// Null while the three simple slots suffice; once created by UseEnhancedCache it stays in
        /// use, and ResetCache only empties it.
        /// </summary>
        private IMatrixWithSetItem<TItem> _cache;
        readonly IMatrix<TItem> _inner;

        /// <summary>
        /// Simple-mode slots; a slot is free when its position is MatrixPos.InvalidCell, which the
        /// constructor and ClearSimpleCache set.
        /// </summary>
        MatrixPos _pos1, _pos2, _pos3;
        TItem _item1, _item2, _item3;

        #region Verify stuff

        /// <summary>
        /// Verify caches per zero-significance flag: the "known" list records which cells have a
        /// result, and the result list holds those where Verify returned true.
        /// </summary>
        KeyedRangeNodeList _verifyWithZeros;
        KeyedRangeNodeList _verifyWithoutZeros;
        KeyedRangeNodeList _isVerifyKnownWithZeros;
        KeyedRangeNodeList _isVerifyKnownWithoutZeros;

        /// <summary>
        /// Lazily creates a pair of verify lists so that UpdateCachedVerifyResults, which only
        /// fills non-null lists, starts recording results for that flag.
        /// </summary>
        void CacheVerifyRequests(bool isZeroSignificant)
        {
            if (isZeroSignificant && _isVerifyKnownWithZeros == null)
            {
                _verifyWithZeros = new KeyedRangeNodeList();
                _isVerifyKnownWithZeros = new KeyedRangeNodeList();
            }
            else if (_isVerifyKnownWithoutZeros == null)
            {
                _verifyWithoutZeros = new KeyedRangeNodeList();
                _isVerifyKnownWithoutZeros = new KeyedRangeNodeList();
            }
        }

        /// <summary>
        /// Returns null when no result is recorded for the cell, otherwise whether Verify passed;
        /// e.g. a cell known but absent from the result list gives false.
        /// </summary>
        public bool? GetCachedVerifyResult(MatrixPos pos, bool isZeroSignificant)
        {
            this.CacheVerifyRequests(isZeroSignificant);

            if (isZeroSignificant)
                return this.GetCachedVerifyResult(_isVerifyKnownWithZeros, _verifyWithZeros, pos);

            return this.GetCachedVerifyResult(_isVerifyKnownWithoutZeros, _verifyWithoutZeros, pos);
        }

        bool? GetCachedVerifyResult(KeyedRangeNodeList isKnownList, KeyedRangeNodeList resultList, MatrixPos pos)
        {
            if (!IsInSpecializedCache(isKnownList, pos))
                return null;

            return this.IsInSpecializedCache(resultList, pos);
        }

        /// <summary>
        /// Called only in enhanced mode for Variant items; marks the cell known in each active list
        /// and adds or removes it from the result list, so a changed value never leaves a stale
        /// true behind.
        /// </summary>
        void UpdateCachedVerifyResults(Variant variant, MatrixPos pos)
        {
            if (_verifyWithZeros != null)
            {
                KeyedRangeNodeList.Add(ref _isVerifyKnownWithZeros, pos);
                if (variant.Verify(true))
                    KeyedRangeNodeList.Add(ref _verifyWithZeros, pos);
                else
                    this.RemoveFromSpecializedCache(_verifyWithZeros, pos);
            }

            if (_verifyWithoutZeros != null)
            {
                KeyedRangeNodeList.Add(ref _isVerifyKnownWithoutZeros, pos);
                if (variant.Verify(false))
                    KeyedRangeNodeList.Add(ref _verifyWithoutZeros, pos);
                else
                    this.RemoveFromSpecializedCache(_verifyWithoutZeros, pos);
            }
        }

        #endregion

        /// <summary>
        /// Exposes the wrapped matrix rather than any cached data.
        /// </summary>
        public object CacheInfo { [Pure]get { return _inner; } }

        protected CachedMatrix(IMatrix<TItem> inner)
        {
            _inner = inner;

            _pos1 = MatrixPos.InvalidCell;
            _pos2 = MatrixPos.InvalidCell;
            _pos3 = MatrixPos.InvalidCell;
        }

        /// <summary>
        /// The slots are replayed through UpdateItemInCache after _cache is set, so they take the
        /// enhanced path (including zero/bool classification) before being cleared; it runs only
        /// when all three slots are occupied.
        /// </summary>
        void UseEnhancedCache()
        {
            if (_cache != null)
                return;

            // ItemFactory hands the DictionaryMatrix a way to read cells from the inner matrix.
            _cache = new DictionaryMatrix<TItem>(this.ItemFactory);
            UpdateItemInCache(_pos1, _item1);
            UpdateItemInCache(_pos2, _item2);
            UpdateItemInCache(_pos3, _item3);
            this.ClearSimpleCache();
        }

        private void ClearSimpleCache()
        {
            _item1 = null;
            _item2 = null;
            _item3 = null;
            _pos1 = MatrixPos.InvalidCell;
            _pos2 = MatrixPos.InvalidCell;
            _pos3 = MatrixPos.InvalidCell;
        }

        /// <summary>
        /// In enhanced mode the lists are emptied but _cache is kept, so later reads stay in
        /// enhanced mode rather than returning to the three slots.
        /// </summary>
        public void ResetCache()
        {
            if (_cache != null)
            {
                _cache.Clear();

                if (_zeroDoubles != null)
                    _zeroDoubles.Clear();
                if (_falseValues != null)
                    _falseValues.Clear();
                if (_trueValues != null)
                    _trueValues.Clear();

                if (_isVerifyKnownWithoutZeros != null)
                    _isVerifyKnownWithoutZeros.Clear();
                if (_isVerifyKnownWithZeros != null)
                    _isVerifyKnownWithZeros.Clear();

                if (_verifyWithoutZeros != null)
                    _verifyWithoutZeros.Clear();
                if (_verifyWithZeros != null)
                    _verifyWithZeros.Clear();
            }
            else
                ClearSimpleCache();
        }

        /// <summary>
        /// Lists are keyed by column; a cell belongs when its column node exists and contains its
        /// row. A null list means nothing of that kind was recorded.
        /// </summary>
        private bool IsInSpecializedCache(KeyedRangeNodeList list, MatrixPos pos)
        {
            if (list == null)
                return false;

            var node = list.GetNode(pos.Column);
            if (node == null)
                return false;

            return node.Contains(pos.Row);
        }

        private void RemoveFromSpecializedCache(KeyedRangeNodeList list, MatrixPos pos)
        {
            if (list == null)
                return;

            var node = list.GetNode(pos.Column);
            if (node != null)
                node.Remove(pos.Row);
        }

        /// <summary>
        /// Items marked ICacheIgnored are evicted instead of stored. Clearing the verify "known"
        /// lists makes later verify lookups for that cell return null (unknown).
        /// </summary>
        protected void UpdateItemInCache(MatrixPos position, TItem item)
        {
            if (item is ICacheIgnored)
            {
                if (_cache != null)
                {
                    _cache.SetItem(position, null);
                    this.RemoveFromSpecializedCache(_zeroDoubles, position);
                    this.RemoveFromSpecializedCache(_falseValues, position);
                    this.RemoveFromSpecializedCache(_trueValues, position);
                    this.RemoveFromSpecializedCache(_isVerifyKnownWithZeros, position);
                    this.RemoveFromSpecializedCache(_isVerifyKnownWithoutZeros, position);
                }
                else if (_pos1 == position)
                {
                    _pos1 = MatrixPos.InvalidCell;
                    _item1 = null;
                }
                else if (_pos2 == position)
                {
                    _pos2 = MatrixPos.InvalidCell;
                    _item2 = null;
                }
                else if (_pos3 == position)
                {
                    _pos3 = MatrixPos.InvalidCell;
                    _item3 = null;
                }
                return;
            }

            if (_cache != null)
            {
                // Every list the cell does not end up in has the cell removed below, so a cell is
                // in at most one of the zero/false/true lists after an update.
                var removables = new List<KeyedRangeNodeList> { _zeroDoubles, _falseValues, _trueValues };

                bool handled = false;

                // Zero doubles and bools are kept only as list membership. The dictionary entry is
                // not overwritten for them, which is fine because GetItemImpl checks the lists
                // before the dictionary.
                if (item is Variant variant)
                {
                    if (variant.IsDouble)
                    {
                        // Only doubles approximately zero are special; any other double falls
                        // through to SetItem with handled still false.
                        if (SollavoMath.ApproximatelyZero(variant.AsDouble))
                        {
                            KeyedRangeNodeList.Add(ref _zeroDoubles, position);
                            removables.Remove(_zeroDoubles);
                            handled = true;
                        }
                    }
                    else if (variant.IsBool)
                    {
                        if (variant.AsBool)
                        {
                            KeyedRangeNodeList.Add(ref _trueValues, position);
                            removables.Remove(_trueValues);
                        }
                        else
                        {
                            KeyedRangeNodeList.Add(ref _falseValues, position);
                            removables.Remove(_falseValues);
                        }

                        handled = true;
                    }

                    this.UpdateCachedVerifyResults(variant, position);
                }

                if (!handled)
                    _cache.SetItem(position, item);

                foreach (var removable in removables)
                    this.RemoveFromSpecializedCache(removable, position);
            }
            else
                // The first three cachable cells are stored inside the CachedMatrix directly.
                // We don't use the Matrix as cache right away because of overhead.
            {
                // A slot is reused when it already holds this position, so re-caching a cell
                // replaces its item instead of taking a second slot.
                if (_pos1.Invalid || _pos1 == position)
                {
                    _pos1 = position;
                    _item1 = item;
                }
                else if (_pos2.Invalid || _pos2 == position)
                {
                    _pos2 = position;
                    _item2 = item;
                }
                else if (_pos3.Invalid || _pos3 == position)
                {
                    _pos3 = position;
                    _item3 = item;
                }
                else
                {
                    // A fourth distinct cell moves everything into enhanced storage, then
                    // recursion stores this item through the enhanced branch.
                    this.UseEnhancedCache();
                    this.UpdateItemInCache(position, item);
                }
            }
        }

        /// <summary>
        /// Row arguments are ignored; shifting rows would invalidate cached positions, so the whole
        /// cache is reset.
        /// </summary>
        protected void DeleteCacheRows(int rowNumber, int count)
        {
            this.ResetCache();
        }

        protected void InsertCacheRows(int rowNumber, int count)
        {
            this.ResetCache();
        }


        private TItem ItemFactory(MatrixPos pos)
        {
            return _inner.GetItem(pos);
        }

        #region IMatrix

        /// <summary>
        /// Clears the inner matrix; the cache is dropped with it, so no cleared cell is served
        /// from the cache.
        /// </summary>
        public void Clear()
        {
            _inner.Clear();
            ResetCache();
        }

        /// <summary>
        /// The whole cache is reset, not only the cells in range.
        /// </summary>
        public void ClearRange(MatrixRange range)
        {
            _inner.ClearRange(range);
            ResetCache();
        }

        public int NumRows { [Pure]get { return _inner.NumRows; } }
        public int NumCols { [Pure]get { return _inner.NumCols; } }
        public MatrixRange Range { [Pure]get { return _inner.Range; } }

        /// <summary>
        /// Cells the inner matrix reports as null are not cached, so each read of an empty cell
        /// goes to the inner matrix again.
        /// </summary>
        public TItem GetItem(MatrixPos position)
        {
            var item = this.GetItemImpl(position);

            if (item == null)
            {
                item = _inner.GetItem(position);

                if (item != null)
                    this.UpdateItemInCache(position, item);
            }
            return item;
        }

        /// <summary>
        /// On a cache miss the item from the inner matrix is cached even when it was just created;
        /// a cached hit always reports created as false.
        /// </summary>
        public TItem GetOrCreateItem(MatrixPos pos, out bool created)
        {
            var item = this.GetItemImpl(pos);
            if (item == null)
            {
                item = _inner.GetOrCreateItem(pos, out created);
                this.UpdateItemInCache(pos, item);
            }
            else
                created = false;

            return item;
        }

        /// <summary>
        /// The list checks come before _cache.GetItem so that a cell recorded as zero or bool wins
        /// over any older dictionary entry for it.
        /// </summary>
        private TItem GetItemImpl(MatrixPos pos)
        {
            TItem item = null;

            if (_cache != null)
            {
                if (IsInSpecializedCache(_zeroDoubles, pos))
                    return Variant.ZeroDouble as TItem;

                if (IsInSpecializedCache(_trueValues, pos))
                    return Variant.True as TItem;

                if (IsInSpecializedCache(_falseValues, pos))
                    return Variant.False as TItem;

                item = _cache.GetItem(pos);
            }
            else if (pos == _pos1)
                item = _item1;
            else if (pos == _pos2)
                item = _item2;
            else if (pos == _pos3)
                item = _item3;

            return item;
        }

        /// <summary>
        /// Reads every cell of Range through GetItem, filling the cache as a side effect of
        /// enumeration.
        /// </summary>
        public IEnumerable<TItem> Items { [Pure]get { return this.Range.Cells.Select(this.GetItem); } }

        public IEnumerable<TItem> ItemsInRange(MatrixRange subRange) => subRange.Cells.Select(this.GetItem);

        /// <summary>
        /// Runs lazily as an iterator: an invalid missingItemHandling throws only when enumeration
        /// first reaches a null cell, not when the method is called.
        /// </summary>
        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsWithPosition(MissingItemHandling missingItemHandling)
        {
            foreach (var item in (Range.Cells.Select(pos => new ItemWithMatrixPos<TItem>(pos, GetItem(pos)))))
            {
                if (item.Item == null)
                {
                    switch (missingItemHandling)
                        {
                        case MissingItemHandling.Skip:
                            continue;
                        case MissingItemHandling.Create:
                            bool isCreated;
                            // GetOrCreateItem goes to the inner matrix here, because GetItem just
                            // found no cached item for this cell.
                            yield return new ItemWithMatrixPos<TItem>(item.Position, GetOrCreateItem(item.Position, out isCreated));
                            continue;
                        case MissingItemHandling.ReturnNull:
                            // ReturnNull yields the pair with its null item unchanged.
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(missingItemHandling));
                    }
                }

                yield return item;
            }
        }

        /// <summary>
        /// Same handling as ItemsWithPosition, but only over the cells of subRange instead of the
        /// whole Range.
        /// </summary>
        public IEnumerable<IItemWithMatrixPos<TItem>> ItemsInRangeWithPosition(MatrixRange subRange, MissingItemHandling missingItemHandling)
        {
            foreach (var item in (subRange.Cells.Select(pos => new ItemWithMatrixPos<TItem>(pos, GetItem(pos)))))
            {
                if (item.Item == null)
                {
                    switch (missingItemHandling)
                    {
                        case MissingItemHandling.Skip:
                            continue;
                        case MissingItemHandling.Create:
                            bool isCreated;
                            yield return new ItemWithMatrixPos<TItem>(item.Position, GetOrCreateItem(item.Position, out isCreated));
                            continue;
                        case MissingItemHandling.ReturnNull:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException(nameof(missingItemHandling));
                    }
                }

                yield return item;
            }
        }

        #endregion


    }
}
