/*
 * Orders two variants by comparing their value types first and comparing payloads only when the
 * types match, so an int and a double are never compared by number. Matching scalars use their own
 * CompareTo. Byte arrays compare by length, then byte by byte. Value lists compare element by
 * element through this same Compare, recursing into nested lists.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Core.Values.Services
{
    /// <summary>
    /// A class for comparing the actual underlying values of variants
    /// of different types.
    /// </summary>
    public class ValueComparer : IComparer<Variant, Variant>
    {
        /// <summary>
        /// Shared instance; the comparer holds no fields, so one instance can serve every caller.
        /// </summary>
        public static readonly IComparer<Variant, Variant> Default = new ValueComparer();

        public int Compare(Variant left, Variant right)
        {
            var leftType = left.GetValueType();
            var rightType = right.GetValueType();

            // The type ordering decides mixed-type comparisons: an Int32 variant and a String
            // variant are ordered by their type codes alone, whatever their values.
            var typeCompare = leftType.CompareTo(rightType);
            if (typeCompare != 0)
                return typeCompare;

            // Any value type without a case here, such as EnhancedValue or AppDefinedValue,
            // reaches the exception below.
            switch ((int) leftType)
            {
                // Unset has no payload, so two unset variants are equal.
                case VariantTypeInfo.Unset:
                    return 0;

                case VariantTypeInfo.Double:
                    return left.ActualValue<double>().CompareTo(right.ActualValue<double>());

                case VariantTypeInfo.Int32:
                    return left.ActualValue<int>().CompareTo(right.ActualValue<int>());

                case VariantTypeInfo.String:
                    return left.ActualValue<string>().CompareTo(right.ActualValue<string>());

                case VariantTypeInfo.Boolean:
                    return left.ActualValue<bool>().CompareTo(right.ActualValue<bool>());

                case VariantTypeInfo.Guid:
                    return left.ActualValue<Guid>().CompareTo(right.ActualValue<Guid>());

                case VariantTypeInfo.DateTime:
                    return left.ActualValue<DateTime>().CompareTo(right.ActualValue<DateTime>());

                case VariantTypeInfo.Decimal:
                    return left.ActualValue<decimal>().CompareTo(right.ActualValue<decimal>());

                case VariantTypeInfo.ByteArray:
                    return CompareTo(left.ActualValue<byte[]>(), right.ActualValue<byte[]>());

                case VariantTypeInfo.ValueList:
                    return CompareTo(left.ActualValue<IEnumerable<Variant>>(), right.ActualValue<IEnumerable<Variant>>());

                case VariantTypeInfo.StickyEmpty:
                case VariantTypeInfo.Empty:
                    // all 'empty' types are considered to be equal
                    return 0;
            }

            throw new ArgumentOutOfRangeException();
        }

        private int CompareTo(IEnumerable<Variant> leftList, IEnumerable<Variant> rightList)
        {
            // Each pair of elements goes back through Compare, so elements of different types
            // inside the lists are ordered by type first.
            return leftList.SequenceCompare(rightList, (l, r) => Compare(l, r));
        }

        private static int CompareTo(byte[] left, byte[] right)
        {
            // compare by length first
            var lenComparison = left.Length.CompareTo(right.Length);
            // A shorter array sorts first whatever its content; for example, {9} is less than {0,
            // 0}. Only arrays of equal length reach the byte-by-byte comparison.
            if (lenComparison != 0)
                return lenComparison;

            return left.SequenceCompare(right, (l, r) => l.CompareTo(r));
        }
    }
}
