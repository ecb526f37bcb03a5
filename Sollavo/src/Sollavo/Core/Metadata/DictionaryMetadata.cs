/*
 * Stores metadata values in a dictionary keyed by MetadataKey, either one the caller supplies or,
 * by default, a ConcurrentDictionary. GetMetadataValue looks values up and can create and add a
 * MetadataValue on demand. Enumeration, presence checks, clearing and deletion all work directly
 * on that same dictionary.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
    /// <summary>
    /// Metadata held in a dictionary; by default a concurrent one.
    /// </summary>
    public class DictionaryMetadata
        : MetadataBase
    {
        private readonly IDictionary<MetadataKey, IMetadataValue> _valueList;

        /// <summary>
        /// The dictionary reference is kept as given, so changes made to it elsewhere are visible
        /// here.
        /// </summary>
        public DictionaryMetadata(IDictionary<MetadataKey, IMetadataValue> dictionary)
        {
            _valueList = dictionary;
        }

        public DictionaryMetadata() : this(new ConcurrentDictionary<MetadataKey, IMetadataValue>())
        {
        }

        public override IEnumerator<IMetadataValue> GetEnumerator()
        {
            // Yields only the values, in whatever order the underlying dictionary enumerates them.
            return _valueList.Values.GetEnumerator();
        }

        public override bool HasValue(MetadataKey key)
        {
            return _valueList.ContainsKey(key);
        }

        protected override IMetadataValue CreateMetadataValue(MetadataKey key)
        {
            return new MetadataValue(key);
        }

        protected override IMetadataValue GetMetadataValue(MetadataKey key, bool createIfNotFound)
        {
            // With create false a missing key yields null.
            if (!_valueList.TryGetValue(key, out IMetadataValue result) && createIfNotFound)
            {
                // The new value is stored under its own Id rather than under key, so later lookups
                // find it only when that Id equals key.
                result = CreateMetadataValue(key);
                // On a concurrent dictionary a value added by another thread in between is kept
                // and returned.
                if (_valueList is ConcurrentDictionary<MetadataKey, IMetadataValue> concurrent)
                    result = concurrent.GetOrAdd(result.Id, result);
                else
                    _valueList.Add(result.Id, result);
            }
            return result;
        }

        public override void Clear()
        {
            _valueList.Clear();
        }

        protected override void DoDeleteValue(MetadataKey key)
        {
            _valueList.Remove(key);
        }


    }
}
