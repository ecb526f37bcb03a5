/*
 * Looks up a field in the extra data attached to an enhanced value, treating that data as entries
 * whose extra data is the key and whose value is the field's value. GetField and Visit pass the
 * key as visitor state to FindFieldVisitor. FindFieldVisitor matches a single entry by exact
 * comparison, or walks a sequence (recursing into nested sequences) and returns the first match.
 */
using System;
using System.Collections.Generic;

using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values
{
    public class GetEnhancedDataFieldVisitor : ReturnNullRuntimeValueVisitorWithState<UnusedType, Variant, Variant>
    {
        public static Variant GetField(Variant key, Variant value)
        {
            return value.Accept(UnusedType.Value, key, Visitor);
        }

        /// <summary>
        /// Skips the outer dispatch when the caller already holds an EnhancedValue, giving the same
        /// result as GetField on that value.
        /// </summary>
        public static Variant GetFieldFromEnhancedValue(Variant key, EnhancedValue value)
        {
            return value.ExtraData.Accept(UnusedType.Value, key, FieldVisitor);
        }

        public override Variant Visit(UnusedType context, Variant state, EnhancedValue value)
        {
            return value.ExtraData.Accept(context, state, FieldVisitor);
        }

        private static readonly GetEnhancedDataFieldVisitor Visitor = new GetEnhancedDataFieldVisitor();

        private sealed class FindFieldVisitor : ReturnNullRuntimeValueVisitorWithState<UnusedType, Variant, Variant>
        {
            public override Variant Visit(UnusedType context, Variant key, EnhancedValue value)
            {
                // The entry's ExtraData is its key and its Value is the result, so this visitor
                // expects field entries shaped as enhanced values.
                if (ExactValueComparison.Compare(key, value.ExtraData) == 0)
                    return value.Value;
                return null;
            }

            public override Variant Visit(UnusedType context, Variant state, IEnumerable<Variant> value)
            {
                foreach (var item in value)
                {
                    // Passing this visitor recurses into nested sequences, and a null result means
                    // no match in that item. The first non-null result wins, so with duplicate
                    // keys the earliest entry is returned.
                    var result = item.Accept(context, state, this);
                    if (result != null)
                        return result;
                }

                return null;
            }
        }

        private static readonly FindFieldVisitor FieldVisitor = new FindFieldVisitor();
    }
}
