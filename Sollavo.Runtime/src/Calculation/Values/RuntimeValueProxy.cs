/*
 * Gives the runtime one static entry point for building, converting and inspecting Variant values.
 * The Create, Convert and Accept methods forward to a single IRuntimeVariantTypeServices instance,
 * fetched once from VariantTypeServices, while the Try getters read the Variant's own properties.
 * The static constructor fills the shared error values and common constants once, so callers can
 * return or compare against these instances instead of creating new ones. HandleNotImplemented
 * builds on that shared state by wrapping the NotImplemented error together with a message.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Core.Values.Services;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values
{
    public static class RuntimeValueProxy
    {
        /// <summary>
        /// Set by its field initializer before the static constructor body runs, which is what lets
        /// that constructor call Proxy.CreateValue.
        /// </summary>
        public static readonly IRuntimeVariantTypeServices Proxy =
        VariantTypeServices.GetTypeServices<IRuntimeVariantTypeServices>();
        // Provide the Runtime 'error' values:
        public static Variant RuntimeErrorInvalidName { get; private set; }
        public static Variant RuntimeErrorInvalidReference { get; private set; }
        public static Variant RuntimeErrorInvalidValue { get; private set; }
        public static Variant RuntimeErrorNull { get; private set; }
        public static Variant RuntimeErrorDivideByZero { get; private set; }
        public static Variant RuntimeErrorNotImplemented { get; private set; }
        public static Variant RuntimeErrorParseError { get; private set; }
        public static Variant RuntimeErrorInvalidNumber { get; private set; }
        public static Variant RuntimeErrorNotAvailable { get; private set; }

        // Provide leaked references to frequently needed Variant values:
        public static Variant EmptyString { get; private set; }
        public static Variant Empty { get; private set; }
        public static Variant StickyEmpty { get; private set; }
        public static Variant Unset { get; private set; }
        public static Variant FailedMatch { get; private set; }

        /// <summary>
        /// Runs once, on first use of the class. Each error value is created through the services
        /// so it carries the runtime error type. The constant values are copied from Variant's own
        /// statics, so both names give the same value.
        /// </summary>
        static RuntimeValueProxy()
        {
            RuntimeErrorInvalidName = Proxy.CreateValue(CalcValueError.InvalidName);
            RuntimeErrorInvalidReference = Proxy.CreateValue(CalcValueError.InvalidReference);
            RuntimeErrorInvalidValue = Proxy.CreateValue(CalcValueError.InvalidValue);
            RuntimeErrorNull = Proxy.CreateValue(CalcValueError.Null);
            RuntimeErrorDivideByZero = Proxy.CreateValue(CalcValueError.DivideByZero);
            RuntimeErrorNotImplemented = Proxy.CreateValue(CalcValueError.NotImplemented);
            RuntimeErrorParseError = Proxy.CreateValue(CalcValueError.ParseError);
            RuntimeErrorInvalidNumber = Proxy.CreateValue(CalcValueError.InvalidNumber);
            RuntimeErrorNotAvailable = Proxy.CreateValue(CalcValueError.NotAvailable);

            EmptyString = Variant.EmptyString;
            Empty = Variant.Empty;
            Unset = Variant.Unset;
            FailedMatch = Variant.FailedMatch;
            StickyEmpty = Variant.StickyEmpty;
        }

        /// <summary>
        /// Forwards double dispatch to the services, which pick the visitor overload matching the
        /// value's stored type and return that overload's result.
        /// </summary>
        public static TResult Accept<TContext, TResult>(TContext context, Variant value, IRuntimeValueVisitor<TContext, TResult> visitor)
        {
            return Proxy.Accept(context, value, visitor);
        }

        /// <summary>
        /// Same as the two-argument form, but threads an extra state value through to the visitor,
        /// so one visitor instance can be shared while per-call data travels in state.
        /// </summary>
        public static TResult Accept<TContext, TState, TResult>(
            TContext context, TState state, Variant value,IRuntimeValueVisitorWithState<TContext, TState, TResult> visitor)
        {
            return Proxy.Accept(context, state, value, visitor);
        }
        //-----------------------------------------------------------------//
        public static ICellDataArray ConvertToCellDataArray(Variant input, ref Boolean gotError)
        {
            return Proxy.ConvertToCellDataArray(input, ref gotError);
        }

        //-----------------------------------------------------------------//
        public static IValueArray ConvertToValueArray(Variant input, ref Boolean gotError)
        {
            return Proxy.ConvertToValueArray(input, ref gotError);
        }

        //-----------------------------------------------------------------//
        // "Cheat" method to get a multi-value expression through the type system
        // When we have a list of RuntimeValue instances, we want to pass the underlying core values
        public static Variant[] CreateMultiple(params RuntimeValue[] values)
        {
            // Copies each wrapped Variant straight out of its RuntimeValue, keeping the argument
            // order; an empty argument list gives an empty array.
            Variant[] r = new Variant[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                r[i] = values[i].AsVariant; // ie. no need for RuntimeValueProxy.Accept<...>
            }
            return r;
        }

        //-----------------------------------------------------------------//
        public static Variant CreateFromObject(object obj)
        {
            // Turns the services' error flag into an InvalidCastException naming the object's
            // runtime type, so callers get either a Variant or an exception.
            bool gotError = false;
            var variant = Proxy.CreateFromObject(obj, ref gotError);
            if (!gotError) return variant;
            throw new InvalidCastException("Cannot create {0} from object of type {1}".FormatWith(
                typeof(Variant).Name,
                obj.GetType().Name));
        }

        //-----------------------------------------------------------------//
        public static Variant Create(CalcValueError value)
        {
            // Each Create overload forwards to the matching CreateValue overload, so the
            // compile-time type of the argument picks the variant type; for example, Create(3)
            // gives an Int32 value while Create(3.0) gives a Double.
            return Proxy.CreateValue(value);
        }

        public static Variant Create(int value)
        {
            return Proxy.CreateValue(value);
        }

        public static Variant Create(double value)
        {
            return Proxy.CreateValue(value);
        }

        public static Variant Create(bool value)
        {
            return Proxy.CreateValue(value);
        }

        public static Variant Create(string value)
        {
            return Proxy.CreateValue(value);
        }

        public static Variant Create(Guid value)
        {
            return Proxy.CreateValue(value);
        }

        public static Variant Create(DateTime value)
        {
            return Proxy.CreateValue(value);
        }

        public static Variant Create(decimal value)
        {
            return Proxy.CreateValue(value);
        }

        public static Variant Create(byte[] value)
        {
            return Proxy.CreateValue(value);
        }

        public static Variant Create(IValueArray value)
        {
            return Proxy.CreateValue(value);
        }

        public static Variant Create(ICellDataArray value)
        {
            return Proxy.CreateValue(value);
        }

        //-------------------------------------------------------------//
        public static Result<int> TryGetInt32(Variant input)
        {
            // The Try getters return the Variant's own Try properties unchanged; no conversion
            // services are involved.
            return input.TryAsInt32;
        }

        public static Result<bool> TryGetBool(Variant input)
        {
            return input.TryAsBool;
        }

        public static Result<string> TryGetString(Variant input)
        {
            return input.TryAsString;
        }

        public static Result<IEnumerable<Variant>> TryGetValueList(Variant input)
        {
            return input.TryAsValueList;
        }

        //-------------------------------------------------------------//
        public static Variant HandleNotImplemented(string notImplementedMsg)
        {
            // Wraps the shared NotImplemented error and the message, cast to a Variant string,
            // into an enhanced value, so the result still carries the error while also holding the
            // text.
            return Variant.CreateEnhancedValue(RuntimeErrorNotImplemented, (Variant)notImplementedMsg);
        }
    } // End of class
} // End of namespace
