/*
 * Stores matrix cells in a caller-supplied dictionary keyed by position, and that dictionary is
 * changed in place. Positions missing from the dictionary count as empty. The bounds are fixed at
 * construction and are never checked against the keys. ToValueMatrix wraps this object through
 * AsMatrix. The interface members are explicit, so they are reached only through the interface or
 * the adapter.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Core.Matrix
{
    public class DictionaryToValueMatrix<T> : ICanAdaptToValueMatrix<T> where T : class
    {
        private readonly Dictionary<MatrixPos, T> _dictionary;
        private readonly MatrixRange _bounds;
        private readonly Func<MatrixPos, T> _createItem;

        public DictionaryToValueMatrix(Dictionary<MatrixPos, T> dictionary, MatrixRange bounds, Func<MatrixPos, T> createItem)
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
            // When the key is absent, TryGetValue leaves result at default, which is null because
            // T is a class, so a missing cell reads as null.
            _dictionary.TryGetValue(position, out result);
            return result;
        }

        T ICanAdaptToValueMatrix<T>.GetOrCreateItem(MatrixPos position, out bool created)
        {
            T result;

            if (!_dictionary.TryGetValue(position, out result))
            {
                // The null-factory check runs only when a cell is missing, so existing cells can
                // still be fetched without a factory.
                if (_createItem == null)
                    throw new InvalidOperationException("Unable to create new elements in this matrix");

                created = true;
                result = _createItem(position);

                // Add cannot collide with an existing entry here, because the lookup just above
                // found none.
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
            // Removing an absent position only returns false, so clearing an empty cell does
            // nothing.
            _dictionary.Remove(position);
        }

        void ICanAdaptToValueMatrix<T>.ClearAllItems()
        {
            _dictionary.Clear();
        }
    }
}
