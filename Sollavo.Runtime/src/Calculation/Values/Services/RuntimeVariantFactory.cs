/*
 * Wraps runtime-only values (value arrays, cell data arrays, positioned array refs, calculation
 * errors, references and lambdas) in Variant subclasses so visitors can reach them. Each wrapper
 * answers the core Accept calls by casting the visitor to a runtime visitor interface and then
 * calling the Visit overload that matches its content. A plain core visitor therefore fails with
 * an exception. The adapter at the end lets a runtime-variant visitor be driven through the
 * runtime-value visitor interface, translating the array, ref and lambda cases into forms that
 * visitor accepts.
 */
using System;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values.Services
{
    /// <summary>
    /// Extends the core VariantFactory with overloads for runtime-only types. Each overload returns
    /// a new wrapper, except the positioned overload on an invalid position, which returns a shared
    /// error value.
    /// </summary>
    public class RuntimeVariantFactory : VariantFactory, IRuntimeVariantFactory
    {
        /// <summary>
        /// Shared base for the reference-type wrappers. The two public Accept overloads receive
        /// core visitor interfaces, so they downcast to the runtime visitor interfaces and forward
        /// to the protected abstract overloads. There each subclass picks the Visit overload for
        /// its own type at compile time. A visitor lacking the runtime interface gets a plain
        /// Exception, with no fallback.
        /// </summary>
        private abstract class RuntimeVariantBase<TValue> : VariantClassBase<TValue>
            where TValue : class
        {
            /// <summary>
            /// Leaves the inner value unset; the array-ref wrapper uses this constructor and keeps
            /// its data in its own fields instead.
            /// </summary>
            protected RuntimeVariantBase()
            {
            }

            protected RuntimeVariantBase(TValue innerValue)
                : base(innerValue)
            {
            }

            public override TResult Accept<TContext, TResult>(TContext context, IVariantVisitor<TContext, TResult> visitor)
            {
                var runtimeVisitor = visitor as IRuntimeValueVisitor<TContext, TResult>;

                if (runtimeVisitor == null)
                {
                    throw new Exception("Attempt to visit a RuntimeRawValue with a visitor that is not a IRuntimeValueVisitor instance");
                }

                return Accept(context, runtimeVisitor);
            }

            protected abstract TResult Accept<TContext, TResult>(TContext context, IRuntimeValueVisitor<TContext, TResult> visitor);

            public override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IVariantVisitorWithState<TContext, TState, TResult> visitor)
            {
                var runtimeVisitorWithState = visitor as IRuntimeValueVisitorWithState<TContext, TState, TResult>;

                if (runtimeVisitorWithState == null)
                {
                    throw new Exception("Attempt to visit a RuntimeRawValue with a visitor that is not a IRuntimeValueVisitorWithState instance");
                }

                return Accept(context, state, runtimeVisitorWithState);
            }

            protected abstract TResult Accept<TContext, TState, TResult>(TContext context, TState state, IRuntimeValueVisitorWithState<TContext, TState, TResult> visitor);
        }

        private sealed class RuntimeVariantValueArray : RuntimeVariantBase<IValueArray>
        {
            public RuntimeVariantValueArray(IValueArray innerValue)
                : base(innerValue)
            {
                // Do nothing.
            }

            /// <summary>
            /// ProtectedInnerValue is typed IValueArray here, so this binds to the visitor's
            /// Visit(IValueArray) overload; the sibling wrappers do the same for their own types.
            /// </summary>
            protected override TResult Accept<TContext, TResult>(TContext context, IRuntimeValueVisitor<TContext, TResult> visitor)
            {
                return visitor.Visit(context, ProtectedInnerValue);
            }

            protected override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IRuntimeValueVisitorWithState<TContext, TState, TResult> visitor)
            {
                return visitor.Visit(context, state, ProtectedInnerValue);
            }

            public override VariantTypeInfo ValueType => RuntimeVariantTypeInfo.ValueArray;
        }

        // This runtime-purpose class is not exposed to the core
        private sealed class RuntimeVariantValueArrayRef : RuntimeVariantBase<IValueArrayRef>, IValueArrayRef, ICacheIgnored
        {
            private readonly MatrixPos _position;
            private readonly IValueArrayIndirectReference _indirectArrayRef;

            public RuntimeVariantValueArrayRef(IValueArrayIndirectReference indirectArrayRef, MatrixPos position)
            {
                _position = position;
                _indirectArrayRef = indirectArrayRef;
            }

            protected override TResult Accept<TContext, TResult>(TContext context, IRuntimeValueVisitor<TContext, TResult> visitor)
            {
                // The inner value is not set by this constructor, so this variant itself is
                // passed to the visitor as the ref.
                return visitor.Visit(context, this);
            }

            protected override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IRuntimeValueVisitorWithState<TContext, TState, TResult> visitor)
            {
                return visitor.Visit(context, state, this);
            }

            public override VariantTypeInfo ValueType => RuntimeVariantTypeInfo.ArrayRef;

            /// <summary>
            /// Read through the indirect reference on every access, so the ref sees whatever array
            /// that indirect reference holds at the time, not a copy captured at construction.
            /// </summary>
            public ICellDataArray Array => _indirectArrayRef.Array;

            public MatrixPos ReferencedPosition => _position;

            /// <summary>
            /// Equal to any IValueArrayRef, not only this class, when the positions match and both
            /// Array properties return the same instance (== on interfaces compares references).
            /// Objects that are not refs fall back to the base comparison.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj is IValueArrayRef aValueArrayRef)
                {
                    return ReferencedPosition == aValueArrayRef.ReferencedPosition && this.Array == aValueArrayRef.Array;
                }
                else
                {
                    return base.Equals(obj);
                }
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    var hashReferencedPosition = _position.GetHashCode();
                    var hashArray = 0;

                    // A missing indirect reference or array contributes 0 to the hash instead of
                    // throwing.
                    if (_indirectArrayRef?.Array != null)
                    {
                        hashArray = _indirectArrayRef.Array.GetHashCode();
                    }

                    // Multiplication binds tighter than XOR, so this computes (positionHash*397) ^
                    // (arrayHash*397); for example, position hash 2 with a null array gives 794 ^
                    // 0 = 794.
                    return hashReferencedPosition * 397 ^ hashArray * 397;
                }
            }
        }

        /// <summary>
        /// Derives from VariantStructBase, not RuntimeVariantBase, whose TValue must be a class.
        /// For that reason it repeats the downcast-and-throw steps of that base inline in both
        /// Accept overloads.
        /// </summary>
        private sealed class RuntimeVariantCalcValueError : VariantStructBase<CalcValueError>
        {
            public RuntimeVariantCalcValueError(CalcValueError innerValue)
                : base(innerValue)
            {
                // Do nothing.
            }

            public override TResult Accept<TContext, TResult>(TContext context, IVariantVisitor<TContext, TResult> visitor)
            {
                var runtimeVisitor = visitor as IRuntimeValueVisitor<TContext, TResult>;

                if (visitor as IRuntimeValueVisitor<TContext, TResult> == null)
                {
                    throw new Exception("Attempt to visit a RuntimeRawValue with a visitor that is not a IRuntimeValueVisitor instance");
                }

                return runtimeVisitor.Visit(context, ProtectedInnerValue);
            }

            public override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IVariantVisitorWithState<TContext, TState, TResult> visitor)
            {
                var runtimeVisitor = visitor as IRuntimeValueVisitorWithState<TContext, TState, TResult>;

                if (!(visitor is IRuntimeValueVisitorWithState<TContext, TState, TResult>))
                {
                    throw new Exception("Attempt to visit a RuntimeRawValue with a visitor that is not a IRuntimeValueVisitorWithState instance");
                }

                return runtimeVisitor.Visit(context, state, ProtectedInnerValue);
            }
            public override VariantTypeInfo ValueType => RuntimeVariantTypeInfo.Error;
        }
        private sealed class RuntimeVariantCellDataArray : RuntimeVariantBase<ICellDataArray>
        {
            public RuntimeVariantCellDataArray(ICellDataArray innerValue)
                : base(innerValue)
            {
            }

            protected override TResult Accept<TContext, TResult>(TContext context, IRuntimeValueVisitor<TContext, TResult> visitor)
            {
                return visitor.Visit(context, ProtectedInnerValue);
            }

            protected override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IRuntimeValueVisitorWithState<TContext, TState, TResult> visitor)
            {
                return visitor.Visit(context, state, ProtectedInnerValue);
            }

            public override VariantTypeInfo ValueType => RuntimeVariantTypeInfo.CellDataArray;
        }
        private sealed class RuntimeVariantReference : RuntimeVariantBase<IReference>
        {
            public RuntimeVariantReference(IReference innerValue)
                : base(innerValue)
            {
                // Do nothing.
            }

            protected override TResult Accept<TContext, TResult>(TContext context, IRuntimeValueVisitor<TContext, TResult> visitor)
            {
                return visitor.Visit(context, ProtectedInnerValue);
            }
            protected override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IRuntimeValueVisitorWithState<TContext, TState, TResult> visitor)
            {
                return visitor.Visit(context, state, ProtectedInnerValue);
            }
            public override VariantTypeInfo ValueType => RuntimeVariantTypeInfo.Reference;
        }
        private sealed class RuntimeVariantRuntimeLambda : RuntimeVariantBase<RuntimeLambda>
        {
            public RuntimeVariantRuntimeLambda(RuntimeLambda innerValue)
                : base(innerValue)
            {
                // Do nothing.
            }

            protected override TResult Accept<TContext, TResult>(TContext context, IRuntimeValueVisitor<TContext, TResult> visitor)
            {
                return visitor.Visit(context, ProtectedInnerValue);
            }

            protected override TResult Accept<TContext, TState, TResult>(TContext context, TState state, IRuntimeValueVisitorWithState<TContext, TState, TResult> visitor)
            {
                return visitor.Visit(context, state, ProtectedInnerValue);
            }

            public override VariantTypeInfo ValueType => RuntimeVariantTypeInfo.Lambda;
        }
        public Variant CreateValue(IValueArray value)
        {
            return new RuntimeVariantValueArray(value);
        }
        public Variant CreateValue(ICellDataArray value)
        {
            return new RuntimeVariantCellDataArray(value);
        }
        /// <summary>
        /// Builds a ref to one position of a cell data array. An invalid position yields the shared
        /// invalid-reference error value rather than a ref. Otherwise the ref holds the array's
        /// IndirectReference, not the array, so later reads of Array go through that indirection.
        /// </summary>
        public Variant CreateValue(ICellDataArray value, MatrixPos position)
        {
            if (position.Invalid)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidReference;
            }
            else
            {
                return new RuntimeVariantValueArrayRef(value.IndirectReference, position);
            }
        }
        public Variant CreateValue(CalcValueError value)
        {
            return new RuntimeVariantCalcValueError(value);
        }
        public Variant CreateValue(IReference reference)
        {
            return new RuntimeVariantReference(reference);
        }
        public Variant CreateValue(RuntimeLambda value)
        {
            return new RuntimeVariantRuntimeLambda(value);
        }
    }

    /// <summary>
    /// Lets a visitor written against IRuntimeVariantVisitor be passed where an
    /// IRuntimeValueVisitor is required. Scalar cases forward unchanged; the other cases are
    /// rebuilt or translated before they reach the inner visitor.
    /// </summary>
    public class RuntimeVariantToRuntimeValueVisitorAdapter<TContext, TResult>
        : IRuntimeValueVisitor<TContext, TResult>
    {
        readonly IRuntimeVariantVisitor<TContext, TResult> _inner;

        public RuntimeVariantToRuntimeValueVisitorAdapter(IRuntimeVariantVisitor<TContext, TResult> inner)
        {
            _inner = inner;
        }

        public TResult VisitSpecial(TContext context, VariantTypeCode specialType)
        {
            return _inner.VisitSpecial(context, specialType);
        }

        public TResult Visit(TContext context, double value)
        {
            return _inner.Visit(context, value);
        }

        public TResult Visit(TContext context, int value)
        {
            return _inner.Visit(context, value);
        }
        public TResult Visit(TContext context, string value)
        {
            return _inner.Visit(context, value);
        }

        public TResult Visit(TContext context, bool value)
        {
            return _inner.Visit(context, value);
        }
        public TResult Visit(TContext context, Guid value)
        {
            return _inner.Visit(context, value);
        }
        public TResult Visit(TContext context, DateTime value)
        {
            return _inner.Visit(context, value);
        }
        /// <summary>
        /// Forwards the result of EnhancedValue.Create for the same Value and ExtraData, not the
        /// visited value itself.
        /// </summary>
        public TResult Visit(TContext context, EnhancedValue value)
        {
            var newEnhancedValue = EnhancedValue.Create(value.Value, value.ExtraData);
            return _inner.Visit(context, newEnhancedValue);
        }
        /// <summary>
        /// Rebuilt the same way, from AppTypeNum and Value.
        /// </summary>
        public TResult Visit(TContext context, AppDefinedValue value)
        {
            var newAppDefinedValue = AppDefinedValue.Create(value.AppTypeNum, value.Value);
            return _inner.Visit(context, newAppDefinedValue);
        }
        /// <summary>
        /// Select is lazy: each Variant becomes a RuntimeValue only as the inner visitor enumerates
        /// the sequence, and enumerating it twice converts twice.
        /// </summary>
        public TResult Visit(TContext context, System.Collections.Generic.IEnumerable<Variant> valueList)
        {
            var convertedList = valueList.Select(RuntimeValue.FromVariant);
            return _inner.Visit(context, convertedList);
        }

        public TResult Visit(TContext context, byte[] value)
        {
            return _inner.Visit(context, value);
        }

        public TResult Visit(TContext context, decimal value)
        {
            return _inner.Visit(context, value);
        }

        public TResult Visit(TContext context, CalcValueError value)
        {
            return _inner.Visit(context, value);

        }

        public TResult Visit(TContext context, IReference value)
        {
            return _inner.Visit(context, value);
        }

        /// <summary>
        /// IValueArray is not forwarded to the inner visitor. Unlike ICellDataArray, which is
        /// wrapped below, visiting one through this adapter always throws.
        /// </summary>
        public TResult Visit(TContext context, IValueArray value)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// The inner visitor receives the cell data array wrapped in a Tables.TableAdapter instead
        /// of the array itself.
        /// </summary>
        public TResult Visit(TContext context, ICellDataArray value)
        {
            return _inner.Visit(context, new Tables.TableAdapter(value));
        }
        /// <summary>
        /// Resolves the ref with FollowRefsToValue and dispatches the result back through this same
        /// adapter. The resolved value is then translated by whichever overload here matches its
        /// type, including the cell data array and lambda cases.
        /// </summary>
        public TResult Visit(TContext context, IValueArrayRef value)
        {
            return RuntimeValueProxy.Accept(context, value.FollowRefsToValue(), this);
        }

        /// <summary>
        /// Lambdas reach the inner visitor as the fixed string "#Lambda" through its string
        /// overload, so they are indistinguishable from that same text.
        /// </summary>
        public TResult Visit(TContext context, RuntimeLambda value)
        {
            return _inner.Visit(context, "#Lambda");
        }
    }
}
