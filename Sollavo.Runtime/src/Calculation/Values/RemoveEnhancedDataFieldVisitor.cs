/*
 * Removes one keyed field from the extra data of an enhanced value and returns every other kind of
 * value as it was passed in. RemoveField runs the outer visitor with a state tuple of (original
 * value, key), and only the EnhancedValue branch does any work. That branch hands the extra data
 * to the nested helper with state (extra data, key). The helper treats each EnhancedValue inside
 * the extra data as a field keyed by its own ExtraData, drops it on a match, recurses through
 * lists and keeps any other item. The outer branch then rewraps whatever survives around the inner
 * value, or returns the inner value alone when nothing survives.
 */
using System;
using System.Collections.Generic;

using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values
{
    /// <summary>
    /// Returns the value without the extra field whose key matches; every value that carries no
    /// extra data comes back unchanged.
    /// </summary>
    public class RemoveEnhancedDataFieldVisitor : IRuntimeValueVisitorWithState<ICanResolveReferences, Tuple<Variant, Variant>, Variant>
    {
        /// <summary>
        /// The original value travels in the state so the non-enhanced branches can return it as
        /// is.
        /// </summary>
        public static Variant RemoveField(ICanResolveReferences context, Variant value, Variant fieldKey)
        {
            // Item1 is what the pass-through branches return; Item2 is the key compared against
            // each field's ExtraData.
            return value.Accept(context, Tuple.Create(value, fieldKey), _visitor);
        }

        /// <summary>
        /// This branch and every other non-enhanced branch ignore the visited payload and return
        /// the variant held in the state.
        /// </summary>
        public Variant VisitSpecial(ICanResolveReferences context, Tuple<Variant, Variant> state, VariantTypeCode specialType)
        {
            return state.Item1;
        }

        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, double value)
        {
            return state.Item1;
        }

        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, int value)
        {
            return state.Item1;
        }

        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, string value)
        {
            return state.Item1;
        }

        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, bool value)
        {
            return state.Item1;
        }

        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, Guid value)
        {
            return state.Item1;
        }

        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, DateTime value)
        {
            return state.Item1;
        }

        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, byte[] value)
        {
            return state.Item1;
        }

        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, decimal value)
        {
            return state.Item1;
        }

        /// <summary>
        /// Only the extra data is searched; the inner Value is kept as is. For example, Value 5
        /// with extra data [field A, field B] minus key A gives 5 wrapped with field B alone, not a
        /// one-item list, while 5 with extra data [field A] minus key A gives a plain 5.
        /// </summary>
        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, EnhancedValue value)
        {
            // The helper returns null when nothing remains of the extra data after the field is
            // removed.
            var fieldFormat = value.ExtraData.Accept(context, Tuple.Create(value.ExtraData, state.Item2), _helper);
            // With nothing left the bare value is returned; otherwise it is rewrapped with the
            // remaining extra data.
            return fieldFormat == null
                       ? value.Value
                       : Variant.Create(EnhancedValue.Create(value.Value, fieldFormat));
        }

        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, AppDefinedValue value)
        {
            return state.Item1;
        }

        /// <summary>
        /// A list at the top level is not searched item by item; only extra data attached to an
        /// enhanced value is walked.
        /// </summary>
        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, IEnumerable<Variant> valueList)
        {
            return state.Item1;
        }

        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, CalcValueError value)
        {
            return state.Item1;
        }

        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, IReference value)
        {
            return state.Item1;
        }

        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, RuntimeLambda value)
        {
            return state.Item1;
        }

        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, IValueArray value)
        {
            return state.Item1;
        }

        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, ICellDataArray value)
        {
            return state.Item1;
        }

        public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, IValueArrayRef value)
        {
            return state.Item1;
        }

        /// <summary>
        /// Shared instance used by RemoveField; each call carries its own key in the state tuple,
        /// so no per-call state lives on the visitor.
        /// </summary>
        private static RemoveEnhancedDataFieldVisitor _visitor = new RemoveEnhancedDataFieldVisitor();
        /// <summary>
        /// The helper declares no fields, so the one instance held by the shared visitor can be
        /// reused across calls.
        /// </summary>
        private RemoveEnhancedDataFieldVisitorHelper _helper = new RemoveEnhancedDataFieldVisitorHelper();

        /// <summary>
        /// Walks the extra data, returning it without fields whose key equals the given key, or
        /// null when no field remains.
        /// </summary>
        public class RemoveEnhancedDataFieldVisitorHelper : IRuntimeValueVisitorWithState<ICanResolveReferences, Tuple<Variant, Variant>, Variant>
        {
            /// <summary>
            /// In the helper, state is (item being examined, key); anything that is neither a field
            /// nor a list is kept, so non-field entries in the extra data survive removal.
            /// </summary>
            public Variant VisitSpecial(ICanResolveReferences context, Tuple<Variant, Variant> state, VariantTypeCode specialType)
            {
                return state.Item1;
            }

            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, double value)
            {
                return state.Item1;
            }

            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, int value)
            {
                return state.Item1;
            }

            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, string value)
            {
                return state.Item1;
            }

            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, bool value)
            {
                return state.Item1;
            }

            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, Guid value)
            {
                return state.Item1;
            }

            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, DateTime value)
            {
                return state.Item1;
            }

            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, byte[] value)
            {
                return state.Item1;
            }

            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, decimal value)
            {
                return state.Item1;
            }

            /// <summary>
            /// A field is matched through RuntimeValueProxy.Proxy.IsEqualTo on its ExtraData, not
            /// through the ExactValueComparison that GetFieldFromEnhancedValue uses for lookups.
            /// </summary>
            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, EnhancedValue value)
            {
                // Removes every field equal to the key, not only the first, since the list walk
                // continues after a match.
                return RuntimeValueProxy.Proxy.IsEqualTo(value.ExtraData, state.Item2)
                           ? null
                           : state.Item1;
            }

            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, AppDefinedValue value)
            {
                return state.Item1;
            }

            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, IEnumerable<Variant> valueList)
            {
                // Builds a new list only when two or more items survive: one survivor is returned
                // alone and none gives null. For example, removing one of three fields gives a
                // two-item list, and removing one of two gives the single remaining field.
                IList<Variant> newItems = null;
                // result holds the first survivor; newItems is created only when a second survivor
                // appears, seeded with both in their original order.
                Variant result = null;
                // A nested list inside the extra data goes through this same method, so its
                // reduced form (null, one item or a new list) becomes a single item of this result
                // rather than being flattened into it.
                foreach (var item in valueList)
                {
                    // Each item is passed as its own state so items without a match are returned
                    // unchanged.
                    var itemResult = item.Accept(context, Tuple.Create(item, state.Item2), this);

                    // Null means the item was a matching field or a nested list with nothing left,
                    // so it contributes nothing.
                    if (itemResult != null)
                    {
                        // Later survivors are appended after the first two, keeping the order of
                        // the input list.
                        if (result == null)
                            result = itemResult;
                        else if (newItems == null)
                            newItems = new List<Variant> { result, itemResult };
                        else
                            newItems.Add(itemResult);
                    }
                }

                // An empty list, or one whose fields all match, yields null, which the outer
                // EnhancedValue branch turns into the bare value with no extra data.
                return (newItems == null)
                           ? result
                           : Variant.Create(newItems);
            }

            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, CalcValueError value)
            {
                return state.Item1;
            }

            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, IReference value)
            {
                return state.Item1;
            }

            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, RuntimeLambda value)
            {
                return state.Item1;
            }

            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, IValueArray value)
            {
                return state.Item1;
            }

            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, ICellDataArray value)
            {
                return state.Item1;
            }

            public Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant> state, IValueArrayRef value)
            {
                return state.Item1;
            }
        }
    }
}
