/*
 * Adds type tests to Variant. Most of them compare the value's type info with one runtime type.
 * IsResolvable sorts the core types into two groups, and IsEnumerableReference follows indirect
 * references until it reaches one that decides the answer.
 */
using System;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values
{
    public static class RuntimeRawValueExtensions
    {
        public static bool IsError(this Variant value)
        {
            // An enhanced value counts as an error when its wrapped Value is one. The check is
            // recursive, so an error under any depth of enhanced wrapping is still detected.
            if (value.IsEnhancedValue && IsError(value.AsEnhancedValue.Value))
            {
                return true;
            }
            return (value.GetValueType() == RuntimeVariantTypeInfo.Error);
        }

        public static bool IsResolvable(this Variant value)
        {
            // Plain scalars and Unset give false, while errors, lists, app-defined values and byte
            // arrays give true. Any type not listed throws ArgumentOutOfRangeException, so a new
            // value type must be placed in one group here.
            switch (value.GetValueType())
            {
                case VariantTypeInfo.Unset:
                case VariantTypeInfo.Double:
                case VariantTypeInfo.String:
                case VariantTypeInfo.Boolean:
                case VariantTypeInfo.DateTime:
                case VariantTypeInfo.Guid:
                case VariantTypeInfo.Decimal:
                    return false;
                case VariantTypeInfo.Error:
                case VariantTypeInfo.ValueList:
                case VariantTypeInfo.AppDefinedValue:
                case VariantTypeInfo.ByteArray:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static bool IsReference(this Variant value)
        {
            return (value.GetValueType() == RuntimeVariantTypeInfo.Reference);
        }

        public static bool IsEnumerableReference(this Variant value)
        {
            // The as cast makes any non-reference value give false rather than throw, including a
            // value with no object.
            IReference reference = value.AsObject as IReference;
            return (reference != null) && IsReferenceEnumerable(reference);
        }

        public static bool IsCellDataArray(this Variant value)
        {
            return (value.GetValueType() == RuntimeVariantTypeInfo.CellDataArray);
        }

        public static bool IsValueArray(this Variant value)
        {
            return (value.GetValueType() == RuntimeVariantTypeInfo.ValueArray);
        }

        public static bool IsArrayRef(this Variant value)
        {
            return (value.GetValueType() == RuntimeVariantTypeInfo.ArrayRef);
        }

        public static bool IsLambda(this Variant value)
        {
            return (value.GetValueType() == RuntimeVariantTypeInfo.Lambda);
        }

        /// <summary>
        /// Simple and matrix-cell references give false and matrix ranges give true. An indirect
        /// reference defers to its target and gives false when there is none. Example: an indirect
        /// reference to an indirect reference to a matrix range gives true. Any other reference
        /// type throws ArgumentOutOfRangeException.
        /// </summary>
        private static bool IsReferenceEnumerable(IReference reference)
        {
            switch (reference.ReferenceType)
            {
                case ReferenceType.Simple:
                    return false;

                case ReferenceType.Indirect:
                    {
                        IHasIndirectReference indirect = (IHasIndirectReference)reference;
                        return (indirect.IndirectReference != null) && IsReferenceEnumerable(indirect.IndirectReference);
                    }

                case ReferenceType.MatrixCell:
                    return false;

                case ReferenceType.MatrixRange:
                    return true;
            }

            throw new ArgumentOutOfRangeException();
        }
    }
}
