/*
 * Builds a concurrent dictionary from a host type's public static fields whose declared type is
 * TValue or a subclass, keying each non-null field value by the extractor's result. Overloads
 * default the host to TValue itself and the comparer to the default one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace Sollavo.Core
{
	public static class StaticFieldLookupGenerator
	{
		public static IDictionary<TKey, TValue> CreateLookup<TKey, TValue>(Type hostType, Func<TValue, TKey> keyExtractor, IEqualityComparer<TKey> keyEqualityComparer)
				where TValue : class
		{
			ConcurrentDictionary<TKey, TValue> values = keyEqualityComparer != null
					? new ConcurrentDictionary<TKey, TValue>(keyEqualityComparer)
					: new ConcurrentDictionary<TKey, TValue>();

			Type valueType = typeof(TValue);
			// GetFields() with no flags returns public fields only, instance ones included, hence
			// the static check below.
			FieldInfo[] fi = hostType.GetFields();

			if (fi.Length == 0)
				return values;

			foreach (FieldInfo f in fi)
			{
				if (!f.IsStatic)
					continue;

				if (f.FieldType != valueType && !f.FieldType.IsSubclassOf(valueType))
					continue;

				TValue value = (TValue)f.GetValue(null);

				if (!valueType.IsValueType && value == null)
					continue;

				TKey key = keyExtractor(value);
				// The indexer overwrites, so when two fields yield the same key, the later field
				// in the returned order wins.
				values[key] = value;
			}

			return values;
		}

		public static IDictionary<TKey, TValue> CreateLookup<TKey, TValue>(Func<TValue, TKey> keyExtractor, IEqualityComparer<TKey> keyEqualityComparer)
				where TValue : class
		{
			return CreateLookup(typeof(TValue), keyExtractor, keyEqualityComparer);
		}

		public static IDictionary<TKey, TValue> CreateLookup<TKey, TValue>(Type hostType, Func<TValue, TKey> converter)
				where TValue : class
		{
			return CreateLookup(hostType, converter, null);
		}

		public static IDictionary<TKey, TValue> CreateLookup<TKey, TValue>(Func<TValue, TKey> converter)
				where TValue : class
		{
			return CreateLookup(converter, null);
		}
	}
}
