/*
 * Maps runtime value types onto VariantTypeInfo descriptors. It first registers the runtime-only
 * value kinds through VariantTypeInfo.DefineValueType. It then resolves a .NET type to a
 * descriptor: primitive type codes map directly, while object types go through an ordered series
 * of interface and type checks whose results are cached by type. FromTypeOfObject is the
 * object-based entry point and feeds into FromType.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Services;

namespace Sollavo.Runtime.Calculation.Values
{
    //----------------------------------------------------------//
    public static class RuntimeVariantTypeInfo
    {
        //----------------------------------------------------------//
        // Helper method
        static VariantTypeInfo DefineValueType(RuntimeVariantTypeCode typeCode, string name, char prefix)
        {
            // Passes the runtime type code as its integer value, which is the form
            // VariantTypeInfo.DefineValueType takes.
            return VariantTypeInfo.DefineValueType((int)typeCode, name, prefix);
        }

        //----------------------------------------------------------//
        // Define names for specific runtime only types.
        public static VariantTypeInfo
            Error = DefineValueType(RuntimeVariantTypeCode.Error, "RuntimeError", ' '),
            Reference = DefineValueType(RuntimeVariantTypeCode.Reference, "Reference", ' '),
            ValueArray = DefineValueType(RuntimeVariantTypeCode.ValueArray, "ValueArray", ' '),
            ArrayRef = DefineValueType(RuntimeVariantTypeCode.ArrayRef, "ArrayRef", ' '),
            CellDataArray = DefineValueType(RuntimeVariantTypeCode.CellDataArray, "CellDataArray", 'A'),
            Lambda = DefineValueType(RuntimeVariantTypeCode.Lambda, "Lambda", ' ');

        //------------------------------------------------------//
        public static VariantTypeInfo FromTypeOfObject<TValue>(object value)
        {
            // A null object has no runtime type, so it maps to Empty instead of calling GetType.
            if (value == null) { return VariantTypeInfo.Empty; }
            return FromType<TValue>(value.GetType());
        }

        //----------------------------------------------------------//
        private static readonly Dictionary<Type, VariantTypeInfo> FromTypeCache
        = new Dictionary<Type, VariantTypeInfo>();

        /// <summary>
        /// TValue is used only in the IEnumerable&lt;TValue&gt; test. Types that match no branch
        /// throw InvalidCastException.
        /// </summary>
        public static VariantTypeInfo FromType<TValue>(Type netType)
        {
            var typeCode = Type.GetTypeCode(netType);
            switch (typeCode)
            {
                case TypeCode.Boolean: return VariantTypeInfo.Boolean;
                case TypeCode.Int32:
                    // An enum reports the type code of its underlying type, so CalcValueError
                    // arrives here as Int32 and must be picked out before the fallback to the
                    // Int32 descriptor.
                    return netType == typeof(CalcValueError)
                    ? Error : VariantTypeInfo.Int32;

                case TypeCode.Double: return VariantTypeInfo.Double;
                case TypeCode.String: return VariantTypeInfo.String;
                case TypeCode.DateTime: return VariantTypeInfo.DateTime;
                case TypeCode.Decimal: return VariantTypeInfo.Decimal;
                case TypeCode.Object:
                    // See if a non-special type
                    VariantTypeInfo r;
                    // Only types resolved below are cached; a type that throws is checked again on
                    // every call.
                    if (FromTypeCache.TryGetValue(netType, out r)) { return r; }
                    // Order matters: a type implementing several of these interfaces takes the
                    // first match, so one implementing both ICellDataArray and IValueArray is
                    // described as CellDataArray.
                    if (netType == typeof(ICellDataArray) || RuntimeVariantTypeHelper.ImplementsICellDataArray(netType))
                    {
                        r = CellDataArray;
                    }
                    else if (netType == typeof(IValueArray) || RuntimeVariantTypeHelper.ImplementsIValueArray(netType))
                    {
                        r = ValueArray;
                    }
                    else if (netType == typeof(IValueArrayRef) || RuntimeVariantTypeHelper.ImplementsIValueArrayRef(netType))
                    {
                        r = ArrayRef;
                    }
                    else if (netType == typeof(IReference) || RuntimeVariantTypeHelper.ImplementsIReference(netType))
                    {
                        r = Reference;
                    }
                    else if (netType == typeof(Guid))
                    {
                        r = VariantTypeInfo.Guid;
                    }
                    else if (netType == typeof(byte[]))
                    {
                        // This check comes ahead of the value list branch, because byte[] is
                        // enumerable and could otherwise be described as a value list.
                        r = VariantTypeInfo.ByteArray;
                    }
                    else if (netType == typeof(IEnumerable<TValue>) || RuntimeVariantTypeHelper.ImplementsIEnumerable(netType))
                    {
                        // Strings never reach this branch even though string is enumerable,
                        // because TypeCode.String is handled above.
                        r = VariantTypeInfo.ValueList;
                    }
                    else if (netType == typeof(EnhancedValue))
                    {
                        r = VariantTypeInfo.EnhancedValue;
                    }
                    else if (netType == typeof(AppDefinedValue))
                    {
                        r = VariantTypeInfo.AppDefined;
                    }
                    else
                    {
                        throw new InvalidCastException("FromType not implemented for this type");
                    }
                    // Stores the descriptor so later lookups of the same type return from the
                    // cache check at the top of this case.
                    FromTypeCache[netType] = r;
                    return r;
                default:
                    // Other type codes, such as Int64, Single or Char, have no descriptor here and
                    // throw.
                    throw new InvalidCastException("FromType not implemented for this type");
            }
        }
    } // End of class
} // End of namespace
