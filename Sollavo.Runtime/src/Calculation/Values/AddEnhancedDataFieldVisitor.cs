/*
 * Attaches a key/value pair of metadata to a runtime value and returns a new value built through
 * RuntimeValueProxy. AddField dispatches on the value's type with the visitor pattern. A value
 * that is not yet an EnhancedValue is wrapped so that its ExtraData holds one pair, and each pair
 * is itself an EnhancedValue whose Value is the data and whose ExtraData is the key. When the
 * value is already enhanced, the nested UpdateEnhancedValueMetadata visitor runs over the existing
 * ExtraData: it replaces a pair whose key is exactly equal, or it grows the metadata into a list
 * of pairs, using ReplaceMatchingEnhancedDataField to test each list entry. None of the three
 * visitors declares instance fields; each call's data travels in the (original, key, value) tuple,
 * and each visitor is reached through a shared static instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values
{
    /// <summary>
    /// Adds enhanced data to a value.
    /// </summary>
    public class AddEnhancedDataFieldVisitor : IRuntimeValueVisitorWithState<ICanResolveReferences, Tuple<Variant, Variant, Variant>, Variant> //arg is original, enhKey, and enhValue
    {
        /// <summary>
        /// Entry point. The original is passed both as the visited value and as Item1 of the state,
        /// so each Visit overload can rebuild the wrapper around it. Example: adding key "unit"
        /// with value "kg" to the number 5 gives an EnhancedValue whose Value is 5 and whose
        /// ExtraData is an EnhancedValue with Value "kg" and ExtraData "unit".
        /// </summary>
        public static Variant AddField(ICanResolveReferences context, Variant original, Variant enhancedKey, Variant enhancedValue)
        {
            return original.Accept(context, Tuple.Create(original, enhancedKey, enhancedValue), Visitor);
        }

        /// <summary>
        /// Special type codes are handled like any plain value. The visited payload is not read;
        /// state.Item1 supplies the original that gets wrapped.
        /// </summary>
        public virtual Variant VisitSpecial(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, VariantTypeCode specialType)
        {
            // The pair is stored with Item3 (the new value) as the EnhancedValue's Value and Item2
            // (the key) as its ExtraData. Every key comparison in the nested visitors relies on
            // this layout.
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }

        /// <summary>
        /// Same wrapping as VisitSpecial. Every non-enhanced overload in this class does the same,
        /// so a value that carried no metadata ends up with exactly one pair.
        /// </summary>
        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, double value)
        {
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }

        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, Int32 value)
        {
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }

        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, string value)
        {
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }

        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, bool value)
        {
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }


        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, Guid value)
        {
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }

        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, DateTime value)
        {
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }

        /// <summary>
        /// The value is already enhanced, so the inner Value is kept and only the ExtraData is
        /// rewritten. Repeated calls therefore never nest a second enhancement layer around the
        /// original.
        /// </summary>
        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, EnhancedValue value)
        {
            // This visits the existing ExtraData, not the enhanced value itself, with the new key
            // and value. The result is a single replaced pair, a two-item list, or an updated
            // list, depending on what ExtraData already holds.
            Variant enhanced = UpdateEnhancedValueMetadata.UpdateEnhancedData(context, value.ExtraData, state.Item2, state.Item3);
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(value.Value, enhanced));
        }

        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, AppDefinedValue value)
        {
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }

        /// <summary>
        /// A list as the visited value is wrapped whole with one pair and its entries are not
        /// inspected. The per-entry merge in UpdateEnhancedValueMetadata applies only to a list
        /// that is held in ExtraData.
        /// </summary>
        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, IEnumerable<Variant> valueList)
        {
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }

        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, byte[] value)
        {
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }

        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, decimal value)
        {
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }

        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, IValueArray value)
        {
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }

        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, ICellDataArray value)
        {
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }

        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, RuntimeLambda value)
        {
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }

        /// <summary>
        /// Errors are wrapped with metadata like any other value rather than being passed through
        /// unchanged.
        /// </summary>
        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, CalcValueError value)
        {
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }

        /// <summary>
        /// The reference is wrapped as it is, without being resolved; context is not used here.
        /// </summary>
        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, IReference reference)
        {
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }

        public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, IValueArrayRef value)
        {
            var enhanced = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2));
            return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item1, enhanced));
        }

        /// <summary>
        /// Tests one metadata entry. If the entry is an EnhancedValue whose ExtraData equals the
        /// key exactly, it returns a fresh pair holding the new value. Otherwise it returns null,
        /// which the list handling reads as no match. Only the EnhancedValue case is overridden, so
        /// entries of other types go to the base class's handling.
        /// </summary>
        public class ReplaceMatchingEnhancedDataField :
            ReturnNullRuntimeValueVisitorWithState<ICanResolveReferences, Tuple<Variant, Variant, Variant>, Variant>
        {

            /// <summary>
            /// Item1 of the state is filled in here but is not read by the override below; only the
            /// key and the value are used.
            /// </summary>
            public static Variant ReplaceEnhancedData(ICanResolveReferences context, Variant original,
                Variant enhancedKey, Variant enhancedValue)
            {
                return original.Accept(context, Tuple.Create(original, enhancedKey, enhancedValue), Visitor);
            }

            public override Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, EnhancedValue value)
            {
                var enhancedKey = state.Item2;
                var enhancedVal = state.Item3;

                // ExactValueComparison returning 0 means equal. The key is compared with the
                // entry's ExtraData because pairs keep their key there.
                if (ExactValueComparison.Compare(enhancedKey, value.ExtraData) == 0)
                {
                    // The replacement is built fresh from the new value and the same key, so the
                    // entry's old Value is dropped.
                    return RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(enhancedVal, enhancedKey));
                }

                return null;
            }

            /// <summary>
            /// Shared instance used by ReplaceEnhancedData and by the list loop in
            /// UpdateEnhancedValueMetadata.
            /// </summary>
            public static IRuntimeValueVisitorWithState<ICanResolveReferences, Tuple<Variant, Variant, Variant>, Variant> Visitor = new ReplaceMatchingEnhancedDataField();
        }

        /// <summary>
        /// Rewrites the ExtraData of a value that is already enhanced. Here state.Item1 is that
        /// existing ExtraData, not the top-level original. A matching single pair is replaced, a
        /// list of pairs is updated or extended, and any other existing data becomes the first item
        /// of a new two-item list followed by the new pair.
        /// </summary>
        public class UpdateEnhancedValueMetadata : IRuntimeValueVisitorWithState<ICanResolveReferences, Tuple<Variant, Variant, Variant>, Variant>
        {
            public static Variant UpdateEnhancedData(ICanResolveReferences context, Variant original,
                Variant enhancedKey, Variant enhancedValue)
            {
                return original.Accept(context, Tuple.Create(original, enhancedKey, enhancedValue), Visitor);
            }

            /// <summary>
            /// Existing ExtraData with a special type code is kept as the first list item, and the
            /// new pair becomes the second.
            /// </summary>
            public virtual Variant VisitSpecial(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, VariantTypeCode specialType)
            {
                var variants = new[] {
                state.Item1,
                RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2))
                };

                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }

            /// <summary>
            /// Existing plain ExtraData is preserved, not overwritten: the result is a two-element
            /// list with the old data first and the new pair second. The scalar overloads that
            /// follow do the same.
            /// </summary>
            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, double value)
            {
                var variants = new[] {
                state.Item1,
                RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2))
                };

                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }

            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, Int32 value)
            {
                var variants = new[] {
                state.Item1,
                RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2))
                };

                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }

            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, string value)
            {
                var variants = new[] {
                state.Item1,
                RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2))
                };

                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }

            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, bool value)
            {
                var variants = new[] {
                state.Item1,
                RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2))
                };

                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }


            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, Guid value)
            {
                var variants = new[] {
                state.Item1,
                RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2))
                };

                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }

            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, DateTime value)
            {
                var variants = new[] {
                state.Item1,
                RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2))
                };

                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }

            /// <summary>
            /// The existing ExtraData is a single pair.
            /// </summary>
            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, EnhancedValue value)
            {
                var enhancedKey = state.Item2;
                var enhancedVal = state.Item3;
                // The new pair is built before the comparison because both branches return it.
                var forNewValue = RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(enhancedVal, enhancedKey));

                // Same key: the old pair is replaced outright. Example: ExtraData holding "kg"
                // under key "unit", updated with "g" for "unit", becomes just the "g" pair.
                if (ExactValueComparison.Compare(enhancedKey, value.ExtraData) == 0)
                {
                    return forNewValue;
                }

                // Different key: both pairs are kept, with the old one first, so a second distinct
                // key turns single-pair metadata into a list. Example: adding key "src" to the
                // "unit" pair gives the "unit" pair followed by the "src" pair.
                var variants = new[] {
                state.Item1,
                forNewValue
                };
                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }

            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, AppDefinedValue value)
            {
                var variants = new[] {
                state.Item1,
                RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2))
                };

                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }

            /// <summary>
            /// The existing ExtraData is already a list, for example the two-item list built by the
            /// branch above.
            /// </summary>
            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, IEnumerable<Variant> valueList)
            {
                // The entries are copied into a List so they can be replaced by index and appended
                // to without touching the source sequence.
                var asList = valueList.ToList();
                bool found = false;
                //lets replace every entry that matches the tag we are amending
                for (int i = 0; i < asList.Count; i++)
                {
                    // Every entry whose key matches is replaced in place, not only the first one.
                    // Duplicate keys therefore all receive the new value, and list order is kept.
                    var replaced = ReplaceMatchingEnhancedDataField.ReplaceEnhancedData(context, asList[i], state.Item2, state.Item3);
                    if (replaced != null)
                    {
                        asList[i] = replaced;
                        found = true;
                    }
                }

                // The new pair is appended at the end only when no entry matched, so an unknown
                // key grows the list by one. An empty list ends up holding just the new pair.
                if (!found)
                { //ok lets just add the value new
                    asList.Add(RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2)));
                }

                return RuntimeValueProxy.Proxy.CreateValueFromList(asList);
            }

            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, byte[] value)
            {
                var variants = new[] {
                state.Item1,
                RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2))
                };

                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }

            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, decimal value)
            {
                var variants = new[] {
                state.Item1,
                RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2))
                };

                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }

            /// <summary>
            /// An array in ExtraData is treated as one opaque item, not as a list of pairs. Only
            /// IEnumerable&lt;Variant&gt; gets the per-entry merge above.
            /// </summary>
            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, IValueArray value)
            {
                var variants = new[] {
                state.Item1,
                RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2))
                };

                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }

            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, ICellDataArray value)
            {
                var variants = new[] {
                state.Item1,
                RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2))
                };

                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }


            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, RuntimeLambda value)
            {
                var variants = new[] {
                state.Item1,
                RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2))
                };

                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }

            /// <summary>
            /// An error held in ExtraData is kept as the first list item rather than being
            /// discarded.
            /// </summary>
            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, CalcValueError value)
            {
                var variants = new[] {
                state.Item1,
                RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2))
                };

                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }

            /// <summary>
            /// The reference is not resolved; the reference itself becomes the first list item.
            /// </summary>
            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, IReference reference)
            {
                var variants = new[] {
                state.Item1,
                RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2))
                };

                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }

            public virtual Variant Visit(ICanResolveReferences context, Tuple<Variant, Variant, Variant> state, IValueArrayRef value)
            {
                var variants = new[] {
                state.Item1,
                RuntimeValueProxy.Proxy.CreateValue(EnhancedValue.Create(state.Item3, state.Item2))
                };

                return RuntimeValueProxy.Proxy.CreateValueFromList(variants);
            }

            /// <summary>
            /// Shared instance used by UpdateEnhancedData. All per-call data is passed in the state
            /// tuple, so one instance serves every call.
            /// </summary>
            public static IRuntimeValueVisitorWithState<ICanResolveReferences, Tuple<Variant, Variant, Variant>, Variant> Visitor = new UpdateEnhancedValueMetadata();
        }

        /// <summary>
        /// Shared instance used by AddField. The class declares no instance fields, so each call's
        /// data lives only in the state tuple passed to Accept.
        /// </summary>
        public static IRuntimeValueVisitorWithState<ICanResolveReferences, Tuple<Variant, Variant, Variant>, Variant> Visitor = new AddEnhancedDataFieldVisitor();
    }

}
