namespace System.Collections.Generic
{
    /// <summary>
    /// GetOrAdd for plain dictionaries, like ConcurrentDictionary's: the factory runs only when
    /// the key is missing.
    /// </summary>
    public static class DictionaryExtensions
    {
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TValue> createValue)
        {
            TValue value;
            if (!dictionary.TryGetValue(key, out value))
            {
                value = createValue();
                dictionary.Add(key, value);
            }
            return value;
        }

        /// <summary>
        /// As GetOrAdd, with a factory that is given the key.
        /// </summary>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, Func<TKey, TValue> createValue)
        {
            TValue value;
            if (!dictionary.TryGetValue(key, out value))
            {
                value = createValue(key);
                dictionary.Add(key, value);
            }
            return value;
        }

        /// <summary>
        /// Adds each item under the key the selector gives it; a key already present throws, as
        /// Add does.
        /// </summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IEnumerable<TValue> items, Func<TValue, TKey> keySelector)
        {
            foreach (var item in items)
                dictionary.Add(keySelector(item), item);
        }
        /// <summary>
        /// The value under the key as a success, or a failure when the key is missing.
        /// </summary>
        public static Sollavo.Core.Result<TValue> TryFind<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            if (dictionary.TryGetValue(key, out value))
            {
                return Sollavo.Core.Result.Success(value);
            }
            return Sollavo.Core.Result.Failure<TValue>("The key " + key + " is not in the dictionary.");
        }

        /// <summary>
        /// As GetOrAdd, with a new TValue made by its parameterless constructor for a missing key.
        /// </summary>
        public static TValue GetOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
            where TValue : new()
        {
            return dictionary.GetOrAdd(key, () => new TValue());
        }
    }

}
