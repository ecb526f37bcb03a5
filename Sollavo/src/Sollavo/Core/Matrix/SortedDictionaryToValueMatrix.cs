/*
 * Stores matrix cells by position in a caller-supplied SortedDictionary, which lets it also list
 * every stored item for the enhanced adapter. MatrixPos compares by row and then by column, so
 * listed items come out row by row, left to right. Missing positions count as empty. The bounds
 * are fixed at construction and are never checked against the keys.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Core.Matrix
{
    public class SortedDictionaryToValueMatrix<T> : ICanAdaptToValueMatrixEnhanced<T> where T : class
    {
        private readonly SortedDictionary<MatrixPos, T> _dictionary;
        private readonly MatrixRange _bounds;
        private readonly Func<MatrixPos, T> _createItem;

        public SortedDictionaryToValueMatrix(SortedDictionary<MatrixPos, T> dictionary, MatrixRange bounds, Func<MatrixPos, T> createItem)
        {
            _dictionary = dictionary;
            _bounds = bounds;
            _createItem = createItem;
        }

        public IMatrix<T> ToValueMatrix()
        {
            return this.AsMatrix();
        }
        
        MatrixRange ICanAdaptToValueMatrix<T>.MatrixRange
        {
            get { return _bounds; }
        }

        T ICanAdaptToValueMatrix<T>.GetItem(MatrixPos position)
        {
            T result;
            // When the key is absent, TryGetValue leaves result at default, null for a class, so a
            // missing cell reads as null.
            _dictionary.TryGetValue(position, out result);
            return result;
        }

        T ICanAdaptToValueMatrix<T>.GetOrCreateItem(MatrixPos position, out bool created)
        {
            T result;

            if (!_dictionary.TryGetValue(position, out result))
            {
                // The null-factory check runs only when a cell is missing, so existing cells can
                // still be fetched.
                if (_createItem == null)
                    throw new InvalidOperationException("Unable to create new elements in this matrix");

                created = true;
                result = _createItem(position);

                _dictionary.Add(position, result);
            }
            else
                created = false;
            
            return result;
        }

        void ICanAdaptToValueMatrix<T>.SetItem(MatrixPos position, T item)
        {
            // The indexer replaces any entry already at the position, so cells can be updated.
            _dictionary[position] = item;
        }

        void ICanAdaptToValueMatrix<T>.ClearItem(MatrixPos position)
        {
            _dictionary.Remove(position);
        }

        IEnumerable<IItemWithMatrixPos<T>> ICanAdaptToValueMatrixEnhanced<T>.AllMatrixItems
        {
            get
            {
                // Enumerates the live dictionary, so changing it while this sequence is being read
                // makes the enumerator throw. Stored positions outside _bounds are yielded too.
                foreach (var kvp in _dictionary)
                    yield return ItemWithMatrixPos.Create(kvp.Key, kvp.Value);
            }
        }

        void ICanAdaptToValueMatrix<T>.ClearAllItems()
        {
            _dictionary.Clear();
        }
    }
}
