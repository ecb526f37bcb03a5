using System;
using System.Collections.Generic;
using System.Linq;

namespace Sollavo.Runtime.Structure.Forms.Data.Serialization
{
    /// <summary>
    /// Collects distinct items and numbers them in the order they were first added, so a writer
    /// can store each item once and refer to it by index.
    /// </summary>
    public class IndexedArrayBuilder<T>
    {
        private readonly Dictionary<T, int> _indices;
        private readonly List<T> _items = new List<T>();
        private int _nullIndex = -1;

        public IndexedArrayBuilder()
            : this(EqualityComparer<T>.Default)
        {
        }

        public IndexedArrayBuilder(IEqualityComparer<T> comparer)
        {
            _indices = new Dictionary<T, int>(comparer);
        }

        public int Count => _items.Count;

        /// <summary>
        /// The items in the order of their indices.
        /// </summary>
        public IEnumerable<T> Items => _items;

        public IEnumerable<T> OrderedItems => _items;

        /// <summary>
        /// Returns the index of an equal item already added, or adds the item at the next index.
        /// </summary>
        public int Add(T item)
        {
            int index;
            if (item == null)
            {
                if (_nullIndex < 0)
                {
                    _nullIndex = _items.Count;
                    _items.Add(item);
                }
                return _nullIndex;
            }
            if (!_indices.TryGetValue(item, out index))
            {
                index = _items.Count;
                _items.Add(item);
                _indices.Add(item, index);
            }
            return index;
        }

        public void Clear()
        {
            _items.Clear();
            _indices.Clear();
            _nullIndex = -1;
        }

        public T[] ToArray()
        {
            return _items.ToArray();
        }

        public TResult[] ToArray<TResult>(Func<T, TResult> convert)
        {
            return _items.Select(convert).ToArray();
        }
    }
}
