/*
 * Extension helpers for Variant: a validity check, nullable and numeric accessors, and conversion
 * between Variants and plain .NET objects. A dictionary is stored as a value list whose items are
 * two-element lists of a key string and a value. ToVariant(Dictionary) builds that shape, and
 * ToDictionary and TryAsDictionary read it back. ToVariant(object) recurses through enumerables
 * and dictionaries, so nested .NET collections become nested value lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using Sollavo.Core.Collections;
using Sollavo.Core.Values.Services;

namespace Sollavo.Core.Values
{
	public static class VariantExtensions
	{
		/// <summary>
		/// Null, unset, empty and an empty string are invalid. A numeric near zero is invalid only
		/// when isZeroSignificant is false, so Verify(0.0, false) is false while Verify(0.0, true)
		/// is true.
		/// </summary>
		public static bool Verify(this Variant variant, bool isZeroSignificant)
		{
			bool validated = true;
			if (variant == null || !variant.IsSet || variant.IsEmpty)
				validated = false;
			else
				if (!isZeroSignificant && variant.IsNumeric && SollavoMath.ApproximatelyZero(variant.AsDouble))
					validated = false;
				else if (variant.IsString && variant.AsString.Length == 0)
					validated = false;
			return validated;
		}

		public static Dictionary<string, Variant> ToDictionary(this Variant variant, IEqualityComparer<string> comparer = null)
		{
			var variantList = variant.AsValueList;
			var result = new Dictionary<string, Variant>(comparer);
			foreach (var item in variantList)
			{
				// Each item must be a list of at least two elements; elements past the second are
				// ignored, and a duplicate key makes Add throw.
				var keyValuePair = item.AsValueList.ToArray();
				result.Add(keyValuePair[0].AsString, keyValuePair[1]);
			}
			return result;
		}

		/// <summary>
		/// Non-list input, a non-list item or an item shorter than two elements yields Failure
		/// instead of throwing; duplicate keys still throw from Add.
		/// </summary>
		public static Result<Dictionary<string, Variant>> TryAsDictionary(this Variant variant, IEqualityComparer<string> comparer = null)
		{
			var r = variant.TryAsValueList;
			if (r.IsSuccess)
			{
				var result = new Dictionary<string, Variant>(comparer);
				foreach (var item in r.Value)
				{
					var l = item.TryAsValueList;
					if(l.IsSuccess)
					{
						var keyValuePair = l.Value.ToArray();
						if (keyValuePair.Count() < 2)
							return new Result<Dictionary<string, Variant>>.Failure("Cannot convert variant to dictionary.");
						result.Add(keyValuePair[0].AsString, keyValuePair[1]);
					}
					else
						return new Result<Dictionary<string, Variant>>.Failure("Cannot convert variant to dictionary.");
				}
				return new Result<Dictionary<string, Variant>>.Success(result);
			}
			return new Result<Dictionary<string, Variant>>.Failure("Cannot convert variant to dictionary.");
		}

		public static Variant ToVariant(this Dictionary<string, Variant> dictionary)
		{
			return Variant.Create(dictionary.Select(pair => Variant.Create(new[] { (Variant)pair.Key, pair.Value })));
		}

		public static VariantTypeInfo GetValueType(this Variant value) => value != null ? value.ValueType : VariantTypeInfo.Unknown;

		public static string ActualNullableString(this Variant value) => (value != null && !value.IsEmpty) ? value.AsString : (string)null;

		public static int? ActualNullableInteger(this Variant value) => (value == null || value.IsEmpty) ? (int?)null : value.AsInt32;

		public static double ActualNumericValue(this Variant value)
		{
			// Decimal is read through AsDouble; a null value reports Unknown and, like every other
			// type, throws InvalidCastException.
			switch ((int)value.GetValueType())
			{
				case (int)VariantTypeCode.Double: return value.AsDouble;
				case (int)VariantTypeCode.Int32: return value.AsInt32;
				case (int)VariantTypeCode.Decimal: return value.AsDouble;
				default: break;
			}
			throw new InvalidCastException("ActualNumericValue called on type other than double or int");
		}

		public static object GetValueAsDotNetType(this Variant value)
		{
			// Lists are tested first and converted recursively into List<object>; any kind not
			// tested below, such as an enhanced or app-defined value, returns null.
			if (value.IsValueList)
				return value.AsValueList.Select(v => GetValueAsDotNetType(v)).ToList();
			if (value.IsEmpty)
				return null;
			if (value.IsDouble)
				return value.AsDouble;
			if (value.IsInt32)
				return value.AsInt32;
			if (value.IsString)
				return value.AsString;
			if (value.IsBool)
				return value.AsBool;
			if (value.IsGuid)
				return value.AsGuid;
			if (value.IsDateTime)
				return value.AsDateTime;
			if (value.IsDecimal)
				return value.AsDecimal;
			if (value.IsByteArray)
				return value.AsByteArray;
			return null;
		}

		public static Variant ToVariant(this object value)
		{
			var values = value as System.Collections.IEnumerable;
			// Strings, byte arrays and dynamic objects are enumerable but are kept whole rather
			// than turned into lists.
			if (values != null && !(values is string) && !(value is System.Dynamic.DynamicObject) && !(value is byte[]))
			{
				return ToVariant(values);
			}
			if (value is System.Dynamic.DynamicObject)
			{
				if (value is IEnumerable<dynamic>)
					return ToVariant((value as IEnumerable<dynamic>).ToList());

				// A non-enumerable dynamic object contributes only what its "$value" indexer
				// returns.
				value = ((dynamic)value)["$value"];
			}
			else if(value is long)
			{
				// Long is narrowed to int when it fits; values outside the Int32 range are kept
				// as decimal.
				long longValue = (long)value;
				value = longValue >= int.MinValue && longValue <= int.MaxValue ? (object)(int)longValue : (decimal)longValue;
			}
			return Variant.CreateFromObject(value);
		}

		#region Utilities

		private static Variant ToVariant(System.Collections.IEnumerable values)
		{
			var dictionary = values as System.Collections.IDictionary;
			if (dictionary != null)
				return ToVariant(dictionary.Keys.Cast<object>().ToDictionary(key => key.ToString(), key => dictionary[key].ToVariant()));
			var list = values.Cast<object>().ToList();
			// A list with no string-keyed KeyValuePair becomes a value list. Once such a pair is
			// present, only those pairs are kept and other items are dropped, so [("a",1), 2]
			// becomes the dictionary {a: 1}.
			if (!list.Any(i => i is KeyValuePair<string, object>))
				return Variant.Create(list.Select(v => v.ToVariant()));
			return ToVariant(list.Where(item => item is KeyValuePair<string, object>).Select(item => (KeyValuePair<string, object>)item)
				.ToDictionary(p => p.Key, p => p.Value.ToVariant()));
		}

		#endregion
	}
}
