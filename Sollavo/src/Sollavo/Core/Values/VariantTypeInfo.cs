/*
 * Keeps a registry of value types in a 256-slot table indexed by type number; each slot holds a
 * name, a one-character prefix and the VariantTypeInfo itself. The static constructor registers
 * the core types from VariantTypeCode. It then records the highest enum value, and the public
 * DefineValueType accepts only numbers above that, up to 255. A VariantTypeInfo carries just its
 * byte TypeNum, and its name and prefix are read back from the table. Equality, hashing and
 * ordering use the number alone. Lookup scans the table by number or by prefix, and the prefix is
 * what PrefixStringToVariant parses.
 */
using System.Diagnostics;
using System.Collections.Generic;

using System;
using System.Linq;
using System.Reflection;

namespace Sollavo.Core.Values
{
	/// <summary>
	/// This identifies the types of values that can be stored in a variant.
	/// </summary>
	[DebuggerDisplay("VariantTypeInfo:{Name}")]
	public struct VariantTypeInfo : IComparable<VariantTypeInfo>, IEquatable<VariantTypeInfo>
	{
		/// <summary>
		/// A default slot has IsDefined false, which is how unused numbers are told apart.
		/// </summary>
		private struct VariantDef
		{
			public bool IsDefined;
			public string Name;
			public char TypePrefix;
			public VariantTypeInfo VariantTypeInfo;
		}


		/// <summary>
		/// One slot per byte value, so a TypeNum can index it directly.
		/// </summary>
		private static readonly VariantDef[] VariantDefinitions = new VariantDef[256];

		private static byte MaxCoreValueTypeNum => (byte)PrivateMaxCoreValueTypeNum;

		/// <summary>
		/// Highest number registered so far; every scan stops at it.
		/// </summary>
		private static int _maxValueTypeNum;
		private static readonly int PrivateMaxCoreValueTypeNum;

		/// <summary>
		/// The only instance field; everything else about a type comes from its slot in the table.
		/// </summary>
		public readonly byte TypeNum;

		/// <summary>
		/// Instances are made here only by DefineValueType, which stores each one in the table.
		/// </summary>
		private VariantTypeInfo(byte typeNum) => TypeNum = typeNum;

		/// <summary>
		/// The core types are constants so that switches can use them as case labels; they convert
		/// to VariantTypeInfo through the table that the static constructor fills.
		/// </summary>
		public const int Unknown = (int)VariantTypeCode.Unknown;
		public const int Empty = (int)VariantTypeCode.Empty;
		public const int StickyEmpty = (int)VariantTypeCode.StickyEmpty;
		public const int Unset = (int)VariantTypeCode.Unset;
		public const int FailedMatch = (int)VariantTypeCode.FailedMatch;
		public const int Double = (int)VariantTypeCode.Double;
		public const int Int32 = (int)VariantTypeCode.Int32;
		public const int String = (int)VariantTypeCode.String;
		public const int Boolean = (int)VariantTypeCode.Boolean;
		public const int Guid = (int)VariantTypeCode.Guid;
		public const int DateTime = (int)VariantTypeCode.DateTime;
		public const int ValueList = (int)VariantTypeCode.ValueList;
		public const int EnhancedValue = (int)VariantTypeCode.EnhancedValue;
		public const int ByteArray = (int)VariantTypeCode.ByteArray;
		public const int Decimal = (int)VariantTypeCode.Decimal;
		public const int AppDefined = (int)VariantTypeCode.AppDefined;
		public const int AppDefinedValue = AppDefined;
		/// <summary>
		/// A value of no usable type: the Unknown slot.
		/// </summary>
		public const int Unusable = Unknown;

		/// <summary>
		/// The value types the runtime (Sollavo.Runtime) registers above the core types, under
		/// these numbers, so that switches over a value's type can name them as case labels.
		/// </summary>
		public const int Error = 32;
		public const int Reference = 33;
		public const int CellDataArray = 34;
		public const int ValueArrayRef = 35;
		public const int ValueArray = 37;
		public const int Lambda = 38;

		/// <summary>
		/// Core types go through the private byte overload, which skips the range check that the
		/// public overload would apply to them.
		/// </summary>
		static VariantTypeInfo()
		{
			DefineValueType(VariantTypeCode.Unknown, "Unknown", 'k');
			DefineValueType(VariantTypeCode.Empty, "Empty", 'N');
			DefineValueType(VariantTypeCode.StickyEmpty, "StickyEmpty", ' ');
			DefineValueType(VariantTypeCode.Unset, "Unset", '?');
			DefineValueType(VariantTypeCode.FailedMatch, "FailedMatch", '|');
			DefineValueType(VariantTypeCode.Double, "Double", 'R');
			DefineValueType(VariantTypeCode.Int32, "Int32", 'I');
			DefineValueType(VariantTypeCode.String, "String", 'S');
			DefineValueType(VariantTypeCode.Boolean, "Boolean", 'B');
			DefineValueType(VariantTypeCode.Guid, "Guid", 'U');
			DefineValueType(VariantTypeCode.DateTime, "DateTime", 'D');
			DefineValueType(VariantTypeCode.ValueList, "ValueList", 'L');
			DefineValueType(VariantTypeCode.EnhancedValue, "EnhancedValue", 'P');
			DefineValueType(VariantTypeCode.ByteArray, "ByteArray", 'b');
			DefineValueType(VariantTypeCode.Decimal, "Decimal", 'd');
			DefineValueType(VariantTypeCode.AppDefined, "AppDefined", 'a');
			// Set after registration; if the highest enum value were N, DefineValueType would
			// accept N+1 through 255.
			PrivateMaxCoreValueTypeNum = Enum.GetValues(typeof(VariantTypeCode)).Cast<int>().Max();
		}

		/// <summary>
		/// An undefined slot gives a null name and a '\0' prefix.
		/// </summary>
		public string Name => VariantDefinitions[TypeNum].Name;
		public char TypePrefix => VariantDefinitions[TypeNum].TypePrefix;

		/// <summary>
		/// Yields defined types lazily, in ascending type number.
		/// </summary>
		public static IEnumerable<VariantTypeInfo> AllValueTypes
		{
			get
			{
				for (int i = 0; i <= _maxValueTypeNum; i++)
					if (VariantDefinitions[i].IsDefined)
						yield return VariantDefinitions[i].VariantTypeInfo;
			}
		}

		/// <summary>
		/// Returns Unknown for any number that has no defined slot, including numbers above the
		/// highest registered.
		/// </summary>
		public static VariantTypeInfo Lookup(int value)
		{
			// This is cheesy, but it makes creating new types easier.
			for (int i = 0; i <= _maxValueTypeNum; i++)
			{
				var defs = VariantDefinitions[i];
				if (defs.IsDefined && defs.VariantTypeInfo.TypeNum == value)
					return defs.VariantTypeInfo;
			}

			return VariantTypeInfo.Unknown;
		}

		/// <summary>
		/// Returns the lowest-numbered defined type with that prefix, so 'I' gives Int32. Prefixes
		/// are not checked for uniqueness, and a prefix with no match gives Unknown.
		/// </summary>
		public static VariantTypeInfo Lookup(char prefix)
		{
			// This is cheesy, but it makes creating new types easier.
			for (int i = 0; i <= _maxValueTypeNum; i++)
			{
				var defs = VariantDefinitions[i];
				if (defs.IsDefined && defs.VariantTypeInfo.TypePrefix == prefix)
					return defs.VariantTypeInfo;
			}

			return VariantTypeInfo.Unknown;
		}

		public int CompareTo(VariantTypeInfo other)
		{
			return this.TypeNum.CompareTo(other.TypeNum);
		}

		public bool Equals(VariantTypeInfo other)
		{
			return TypeNum == other.TypeNum;
		}

		private static VariantTypeInfo DefineValueType(VariantTypeCode typeCode, string name, char prefix)
		{
			return DefineValueType((byte)typeCode, name, prefix);
		}

		private static VariantTypeInfo DefineValueType(byte typeNum, string name, char prefix)
		{
			// Registering a number twice throws, so each slot is written at most once.
			if (VariantDefinitions[typeNum].IsDefined)
				throw new InvalidOperationException("ValueType already defined");

			var valueType = new VariantTypeInfo(typeNum);
			VariantDefinitions[typeNum] = new VariantDef { IsDefined = true, Name = name, TypePrefix = prefix, VariantTypeInfo = valueType };

			if (typeNum > _maxValueTypeNum)
				_maxValueTypeNum = typeNum;
			return valueType;
		}

		public static VariantTypeInfo DefineValueType(int typeNum, string name, char prefix)
		{
			// Rejects numbers in the core range, including negatives, and anything that does not
			// fit in a byte.
			if (typeNum <= MaxCoreValueTypeNum || typeNum > 255)
				throw new ArgumentOutOfRangeException(nameof(typeNum));

			return DefineValueType((byte)typeNum, name, prefix);
		}

		public static implicit operator VariantTypeInfo(int valueTypeNum)
		{
			// Indexes the table directly. An undefined slot yields the default instance with
			// TypeNum 0, and a number outside 0 to 255 throws IndexOutOfRangeException.
			return VariantDefinitions[valueTypeNum].VariantTypeInfo;
		}

		public static implicit operator int(VariantTypeInfo valueTypeInfo)
		{
			return valueTypeInfo.TypeNum;
		}

		public override string ToString()
		{
			return Name;
		}

		public static bool operator ==(VariantTypeInfo t1, VariantTypeInfo t2)
		{
			return t1.TypeNum == t2.TypeNum;
		}

		public static bool operator !=(VariantTypeInfo t1, VariantTypeInfo t2)
		{
			return t1.TypeNum != t2.TypeNum;
		}

		public override bool Equals(object obj)
		{
			// Only a boxed VariantTypeInfo can be equal; other types, even an int with the same
			// number, are not.
			if (obj == null || obj.GetType() != typeof(VariantTypeInfo))
				return false;
			return ((VariantTypeInfo)obj).TypeNum == TypeNum;
		}

		public override int GetHashCode()
		{
			return TypeNum.GetHashCode();
		}

		public static VariantTypeInfo FromTypeOfObject<TValue>(object value)
		{
			// Unknown, Unset, Empty, StickyEmpty and FailedMatch map to their own types. Null maps
			// to Empty, and anything else is classified by its runtime type.
			if (value is VariantTypeCode)
			{
				switch ((VariantTypeCode)value)
				{
					case VariantTypeCode.Unknown: return VariantTypeInfo.Unknown;
					case VariantTypeCode.Unset: return VariantTypeInfo.Unset;
					case VariantTypeCode.Empty: return VariantTypeInfo.Empty;
					case VariantTypeCode.StickyEmpty: return VariantTypeInfo.StickyEmpty;
					case VariantTypeCode.FailedMatch: return VariantTypeInfo.FailedMatch;
					default: break;
				}
			}
			if (value != null)
				return FromType<TValue>(value.GetType());
			else
				return Empty;
		}

		private static VariantTypeInfo FromType<TValue>(System.Type netType)
		{
			// Primitive type codes are checked first. byte[] is tested before the enumerable
			// check, so with TValue as byte it still maps to ByteArray. An unmatched type throws
			// InvalidCastException.
			switch (Type.GetTypeCode(netType))
			{
				case TypeCode.Boolean: return Boolean;
				case TypeCode.Int32: return Int32;
				case TypeCode.Double: return Double;
				case TypeCode.String: return VariantTypeInfo.String;
				case TypeCode.DateTime: return DateTime;
				case TypeCode.Decimal: return VariantTypeInfo.Decimal;
			}
			if (netType == typeof(Guid))
				return VariantTypeInfo.Guid;
			if (netType == typeof(byte[]))
				return VariantTypeInfo.ByteArray;
			if (netType == typeof(IEnumerable<TValue>) || netType.ImplementsInterface<IEnumerable<TValue>>())
				return VariantTypeInfo.ValueList;
			if (netType == typeof(EnhancedValue))
				return VariantTypeInfo.EnhancedValue;
			if (netType == typeof(AppDefinedValue))
				return AppDefined;

			throw new InvalidCastException("FromType not implemented for this type.  Did you mean to call RuntimeVariantType.FromType instead?");
		}
	}
}
