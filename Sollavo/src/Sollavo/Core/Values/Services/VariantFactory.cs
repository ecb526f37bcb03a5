/*
 * Builds Variant objects from primitive, structured and list values, each wrapped in a private
 * sealed subclass that stores the value, reports its VariantTypeInfo, exposes it through its
 * matching As and TryAs properties, and routes Accept to the visitor overload for its stored type.
 * That routing is the double dispatch every visitor in this namespace depends on: the variant
 * picks the overload, so visitors never test runtime types. The public CreateValue methods reuse
 * shared Variant instances for zero, both booleans and the empty string, and allocate a new
 * wrapper for anything else. The internal static Create methods always allocate and skip those
 * shared-instance checks. Lists are copied into an array when they are created.
 */
namespace Sollavo.Core.Values.Services {
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>Variant factory object.</summary>
    public class VariantFactory : IVariantFactory {
        /// <summary>Creates the specified double value.</summary>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant CreateValue(double value) {
            // Every input that SollavoMath.ApproximatelyZero accepts maps to the one shared
            // Variant.ZeroDouble instance, not a new wrapper holding the input's exact value; any
            // other input is wrapped as given.
            if (SollavoMath.ApproximatelyZero(value)) {
                return Variant.ZeroDouble;
            } else {
                return new VariantDouble(value);
            }
        }

        /// <summary>Creates the specified int32 value.</summary>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant CreateValue(int value) {
            // Only an exact zero reuses Variant.ZeroInt32; unlike the double overload there is no
            // tolerance test, so every nonzero int gets its own wrapper.
            if (value == 0) {
                return Variant.ZeroInt32;
            } else {
                return new VariantInt32(value);
            }
        }

        /// <summary>Creates the specified bool value.</summary>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant CreateValue(bool value) {
            // Each bool maps to one of two shared instances, so this overload never allocates.
            return value ? Variant.True : Variant.False;
        }

        /// <summary>Creates the specified string value.</summary>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant CreateValue(string value) {
            // Only a string equal to string.Empty reuses Variant.EmptyString; a null string fails
            // this comparison and goes to the new VariantString branch.
            if (value == string.Empty) {
                return Variant.EmptyString;
            } else {
                return new VariantString(value);
            }
        }

        /// <summary>Creates the specified unique identifier value.</summary>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant CreateValue(Guid value) {
            // Guid, DateTime, decimal, byte array, enhanced and app-defined values have no shared
            // instances here; each call wraps its input in a new object.
            return new VariantGuid(value);
        }

        /// <summary>Creates the specified date time value.</summary>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant CreateValue(DateTime value) {
            return new VariantDateTime(value);
        }

        /// <summary>Creates the specified value.</summary>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant CreateValue(decimal value) {
            return new VariantDecimal(value);
        }

        /// <summary>Creates the specified value.</summary>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant CreateValue(byte[] value) {
            // The array reference is handed to the wrapper as it is; this method makes no copy of
            // it.
            return new VariantByteArray(value);
        }

        /// <summary>Creates the specified enhanced value.</summary>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant CreateValue(EnhancedValue value) {
            return new VariantEnhancedValue(value);
        }

        /// <summary>Creates the specified application defined.</summary>
        /// <param name="value">The value.</param>
        /// <returns>Variant.</returns>
        public Variant CreateValue(AppDefinedValue value) {
            return new VariantAppDefined(value);
        }

        /// <summary>Creates the specified value from list.</summary>
        /// <param name="values">The values.</param>
        /// <returns>Variant.</returns>
        public Variant CreateValueFromList(IEnumerable<Variant> values) {
            // ToArray runs the sequence once, right here, so a lazy query such as a Select is
            // evaluated at creation and later changes to its source do not reach the stored list;
            // a null sequence makes ToArray throw ArgumentNullException.
            return new VariantValueList(values.ToArray());
        }

        /// <summary>
        /// Unlike CreateValue(bool), this allocates a new VariantBool on each call instead of
        /// returning Variant.True or Variant.False.
        /// </summary>
        internal static Variant Create(bool value) {
            return new VariantBool(value);
        }

        /// <summary>
        /// No ApproximatelyZero test here, so a zero or near-zero double gets its own wrapper
        /// rather than Variant.ZeroDouble.
        /// </summary>
        internal static Variant Create(double value) {
            return new VariantDouble(value);
        }

        /// <summary>
        /// No zero check here either, so Create(0) yields a new wrapper rather than
        /// Variant.ZeroInt32.
        /// </summary>
        internal static Variant Create(int value) {
            return new VariantInt32(value);
        }

        /// <summary>
        /// Even an empty string gets a new wrapper here, not Variant.EmptyString.
        /// </summary>
        internal static Variant Create(string value) {
            return new VariantString(value);
        }

        /// <summary>
        /// Wraps a type code as a special variant whose Accept calls VisitSpecial instead of any
        /// typed Visit overload.
        /// </summary>
        internal static Variant Create(VariantTypeCode value) {
            return new VariantVariantTypeCode(value);
        }

        private sealed class VariantAppDefined : VariantStructBase<AppDefinedValue> {
            public VariantAppDefined(AppDefinedValue innerValue) : base(innerValue) { }

            public override VariantTypeInfo ValueType { get { return VariantTypeInfo.AppDefined; } }

            public override AppDefinedValue AsAppDefinedValue { get { return ProtectedInnerValue; } }

            public override Result<AppDefinedValue> TryAsAppDefinedValue { get { return Result.Success(ProtectedInnerValue); } }

            /// <summary>
            /// ProtectedInnerValue is statically an AppDefinedValue, so overload resolution binds
            /// this call to the visitor's AppDefinedValue overload at compile time; each wrapper
            /// below repeats this pattern for its own stored type.
            /// </summary>
            public override TResult Accept<TContext, TResult>(TContext context, IVariantVisitor<TContext, TResult> visitor) {
                return visitor.Visit(context, ProtectedInnerValue);
            }

            /// <summary>
            /// The stateful form passes the caller's state through unchanged; VariantToPrefixString
            /// relies on this to carry the prefix character down to each value.
            /// </summary>
            public override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IVariantVisitorWithState<TContext, TState, TResult> visitor) {
                return visitor.Visit(context, state, ProtectedInnerValue);
            }
        }

        /// <summary>
        /// CreateValue(bool) never constructs this class; only the internal Create(bool) does.
        /// </summary>
        private sealed class VariantBool : VariantStructBase<bool> {
            public VariantBool(bool innerValue)
                : base(innerValue) { }

            public override VariantTypeInfo ValueType { get { return VariantTypeInfo.Boolean; } }

            public override bool AsBool { get { return ProtectedInnerValue; } }

            public override Result<bool> TryAsBool { get { return Result.Success(ProtectedInnerValue); } }

            public override TResult Accept<TContext, TResult>(TContext context, IVariantVisitor<TContext, TResult> visitor) {
                return visitor.Visit(context, ProtectedInnerValue);
            }

            public override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IVariantVisitorWithState<TContext, TState, TResult> visitor) {
                return visitor.Visit(context, state, ProtectedInnerValue);
            }
        }

        /// <summary>
        /// Stores a reference type through VariantClassBase, like the string and list wrappers,
        /// while the value-type wrappers use VariantStructBase.
        /// </summary>
        private sealed class VariantByteArray : VariantClassBase<byte[]> {
            public VariantByteArray(byte[] innerValue) : base(innerValue) { }

            public override VariantTypeInfo ValueType { get { return VariantTypeInfo.ByteArray; } }

            public override byte[] AsByteArray { get { return ProtectedInnerValue; } }

            public override Result<byte[]> TryAsByteArray { get { return Result.Success(ProtectedInnerValue); } }

            public override TResult Accept<TContext, TResult>(TContext context, IVariantVisitor<TContext, TResult> visitor) {
                return visitor.Visit(context, ProtectedInnerValue);
            }

            public override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IVariantVisitorWithState<TContext, TState, TResult> visitor) {
                return visitor.Visit(context, state, ProtectedInnerValue);
            }
        }

        private sealed class VariantDateTime : VariantStructBase<DateTime> {
            public VariantDateTime(DateTime innerValue) : base(innerValue) { }

            public override VariantTypeInfo ValueType { get { return VariantTypeInfo.DateTime; } }

            public override DateTime AsDateTime { get { return ProtectedInnerValue; } }
            /// <summary>
            /// This is the only wrapper here that overrides AsNullableDateTime; it returns the
            /// stored value lifted to a nullable DateTime.
            /// </summary>
            public override DateTime? AsNullableDateTime { get { return ProtectedInnerValue; } }

            public override Result<DateTime> TryAsDateTime { get { return Result.Success(ProtectedInnerValue); } }

            public override TResult Accept<TContext, TResult>(TContext context, IVariantVisitor<TContext, TResult> visitor) {
                return visitor.Visit(context, ProtectedInnerValue);
            }

            public override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IVariantVisitorWithState<TContext, TState, TResult> visitor) {
                return visitor.Visit(context, state, ProtectedInnerValue);
            }
        }

        private sealed class VariantDecimal : VariantStructBase<decimal> {
            public VariantDecimal(decimal innerValue) : base(innerValue) { }
            public override VariantTypeInfo ValueType { get { return VariantTypeInfo.Decimal; } }
            public override decimal AsDecimal { get { return ProtectedInnerValue; } }
            public override Result<decimal> TryAsDecimal { get { return Result.Success(ProtectedInnerValue); } }

            public override TResult Accept<TContext, TResult>(TContext context, IVariantVisitor<TContext, TResult> visitor) {
                return visitor.Visit(context, ProtectedInnerValue);
            }

            public override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IVariantVisitorWithState<TContext, TState, TResult> visitor) {
                return visitor.Visit(context, state, ProtectedInnerValue);
            }
        }

        /// <summary>
        /// Besides nonzero values from CreateValue, this also holds zero or near-zero values when
        /// built through the internal Create(double).
        /// </summary>
        private sealed class VariantDouble : VariantStructBase<double> {
            public VariantDouble(double innerValue)
                : base(innerValue) { }

            public override VariantTypeInfo ValueType { get { return VariantTypeInfo.Double; } }

            public override double AsDouble { get { return ProtectedInnerValue; } }

            public override Result<double> TryAsDouble { get { return Result.Success(ProtectedInnerValue); } }

            public override TResult Accept<TContext, TResult>(TContext context, IVariantVisitor<TContext, TResult> visitor) {
                return visitor.Visit(context, ProtectedInnerValue);
            }

            public override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IVariantVisitorWithState<TContext, TState, TResult> visitor) {
                return visitor.Visit(context, state, ProtectedInnerValue);
            }
        }

        private sealed class VariantEnhancedValue : VariantStructBase<EnhancedValue> {
            public VariantEnhancedValue(EnhancedValue innerValue) : base(innerValue) { }

            public override VariantTypeInfo ValueType { get { return VariantTypeInfo.EnhancedValue; } }

            public override EnhancedValue AsEnhancedValue { get { return ProtectedInnerValue; } }

            public override Result<EnhancedValue> TryAsEnhancedValue { get { return Result.Success(ProtectedInnerValue); } }

            public override TResult Accept<TContext, TResult>(TContext context, IVariantVisitor<TContext, TResult> visitor) {
                return visitor.Visit(context, ProtectedInnerValue);
            }

            public override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IVariantVisitorWithState<TContext, TState, TResult> visitor) {
                return visitor.Visit(context, state, ProtectedInnerValue);
            }
        }

        private sealed class VariantGuid : VariantStructBase<Guid> {
            public VariantGuid(Guid innerValue) : base(innerValue) { }

            public override VariantTypeInfo ValueType { get { return VariantTypeInfo.Guid; } }

            public override Guid AsGuid { get { return ProtectedInnerValue; } }

            public override Result<Guid> TryAsGuid { get { return Result.Success(ProtectedInnerValue); } }

            public override TResult Accept<TContext, TResult>(TContext context, IVariantVisitor<TContext, TResult> visitor) {
                return visitor.Visit(context, ProtectedInnerValue);
            }

            public override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IVariantVisitorWithState<TContext, TState, TResult> visitor) {
                return visitor.Visit(context, state, ProtectedInnerValue);
            }
        }

        private sealed class VariantInt32 : VariantStructBase<int> {
            public VariantInt32(int innerValue)
                : base(innerValue) { }

            public override VariantTypeInfo ValueType { get { return VariantTypeInfo.Int32; } }

            public override int AsInt32 { get { return ProtectedInnerValue; } }

            public override Result<int> TryAsInt32 { get { return Result.Success(ProtectedInnerValue); } }

            public override TResult Accept<TContext, TResult>(TContext context, IVariantVisitor<TContext, TResult> visitor) {
                return visitor.Visit(context, ProtectedInnerValue);
            }

            public override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IVariantVisitorWithState<TContext, TState, TResult> visitor) {
                return visitor.Visit(context, state, ProtectedInnerValue);
            }
        }

        private sealed class VariantString : VariantClassBase<string> {
            public VariantString(string innerValue)
                : base(innerValue) { }

            public override VariantTypeInfo ValueType { get { return VariantTypeInfo.String; } }

            public override string AsString { get { return ProtectedInnerValue; } }

            public override Result<string> TryAsString { get { return Result.Success(ProtectedInnerValue); } }

            public override TResult Accept<TContext, TResult>(TContext context, IVariantVisitor<TContext, TResult> visitor) {
                return visitor.Visit(context, ProtectedInnerValue);
            }

            public override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IVariantVisitorWithState<TContext, TState, TResult> visitor) {
                return visitor.Visit(context, state, ProtectedInnerValue);
            }
        }

        /// <summary>
        /// The array passed to Accept binds to the visitor's IEnumerable of Variant overload, so
        /// visitors receive the stored array itself; this wrapper overrides AsValueList but no
        /// TryAs property.
        /// </summary>
        private sealed class VariantValueList : VariantClassBase<Variant[]> {
            public VariantValueList(Variant[] innerValue)
                : base(innerValue) { }

            public override VariantTypeInfo ValueType { get { return VariantTypeInfo.ValueList; } }

            public override IEnumerable<Variant> AsValueList { get { return ProtectedInnerValue; } }

            public override TResult Accept<TContext, TResult>(TContext context, IVariantVisitor<TContext, TResult> visitor) {
                return visitor.Visit(context, ProtectedInnerValue);
            }

            public override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IVariantVisitorWithState<TContext, TState, TResult> visitor) {
                return visitor.Visit(context, state, ProtectedInnerValue);
            }
        }

        /// <summary>
        /// Represents special values; it has no As or TryAs overrides, so it exposes no payload
        /// beyond its type code.
        /// </summary>
        private sealed class VariantVariantTypeCode : VariantStructBase<VariantTypeCode> {
            public VariantVariantTypeCode(VariantTypeCode innerValue) : base(innerValue) { }

            /// <summary>
            /// The type info is found by the integer value of the stored code through
            /// VariantTypeInfo.Lookup, so each special code reports its own type info rather than
            /// one fixed entry.
            /// </summary>
            public override VariantTypeInfo ValueType { get { return VariantTypeInfo.Lookup((int)ProtectedInnerValue); } }

            public override TResult Accept<TContext, TResult>(TContext context, IVariantVisitor<TContext, TResult> visitor) {
                // Routing to VisitSpecial is how visitors such as DuplicatingVisitor and
                // VariantToPrefixString recognise special values.
                return visitor.VisitSpecial(context, ProtectedInnerValue);
            }

            public override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IVariantVisitorWithState<TContext, TState, TResult> visitor) {
                return visitor.VisitSpecial(context, state, ProtectedInnerValue);
            }
        }
    }
}
