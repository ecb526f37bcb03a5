/*
 * Maps an error value to a numeric code and reports any non-error argument as the not-available
 * error. Each Visit overload replaces the state with one of the cached variants below, and
 * GetResult hands back the final state unchanged.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;
using System;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(FunctionMetadata.HelpIndex.Error_type)]
    public class RuntimeFunctionError_type : CurryingVisitorResolvedValue<Variant>, IRuntimeFunction
    {
        /// <summary>
        /// The result for anything that is not an error is itself an error value, not a number.
        /// </summary>
        private static readonly Variant NotAvailableError = RuntimeValueProxy.Create(CalcValueError.NotAvailable);
        /// <summary>
        /// Code variants are created once and shared by every call; the codes run from 1 for Null
        /// up to 8 for ParseError.
        /// </summary>
        private static readonly Variant ParseErrorIntValue = RuntimeValueProxy.Create(8);
        private static readonly Variant NotAvailableIntValue = RuntimeValueProxy.Create(7);
        private static readonly Variant InvalidNumberIntValue = RuntimeValueProxy.Create(6);
        private static readonly Variant InvalidNameIntValue = RuntimeValueProxy.Create(5);
        private static readonly Variant InvalidRefIntValue = RuntimeValueProxy.Create(4);
        private static readonly Variant InvalidValueIntValue = RuntimeValueProxy.Create(3);
        private static readonly Variant DivZeroIntValue = RuntimeValueProxy.Create(2);
        private static readonly Variant NullIntValue = RuntimeValueProxy.Create(1);

        /// <summary>
        /// Text, doubles, GUIDs, dates, byte arrays, booleans, ints and decimals are not errors, so
        /// this overload and the seven after it all give the not-available error rather than a
        /// code.
        /// </summary>
        public override CurryState<Variant> Visit(IRuntimeFunctionContext context, Variant state, string value)
        {
            return CurryState.Create(NotAvailableError, this);
        }

        public override CurryState<Variant> Visit(IRuntimeFunctionContext context, Variant state, double value)
        {
            return CurryState.Create(NotAvailableError, this);
        }

        public override CurryState<Variant> Visit(IRuntimeFunctionContext context, Variant state, Guid value)
        {
            return CurryState.Create(NotAvailableError, this);
        }

        public override CurryState<Variant> Visit(IRuntimeFunctionContext context, Variant state, DateTime value)
        {
            return CurryState.Create(NotAvailableError, this);
        }

        public override CurryState<Variant> Visit(IRuntimeFunctionContext context, Variant state, byte[] value)
        {
            return CurryState.Create(NotAvailableError, this);
        }

        public override CurryState<Variant> Visit(IRuntimeFunctionContext context, Variant state, bool value)
        {
            return CurryState.Create(NotAvailableError, this);
        }

        public override CurryState<Variant> Visit(IRuntimeFunctionContext context, Variant state, int value)
        {
            return CurryState.Create(NotAvailableError, this);
        }

        public override CurryState<Variant> Visit(IRuntimeFunctionContext context, Variant state, decimal value)
        {
            return CurryState.Create(NotAvailableError, this);
        }

        /// <summary>
        /// Empty and Unset count as not being an error and give the not-available error; any other
        /// special type code is passed on to the base visitor unchanged.
        /// </summary>
        public override CurryState<Variant> VisitSpecial(IRuntimeFunctionContext context, Variant state, VariantTypeCode specialType)
        {
            switch (specialType)
            {
                case VariantTypeCode.Empty:
                case VariantTypeCode.Unset:
                    return CurryState.Create(NotAvailableError, this);

                default:
                    return base.VisitSpecial(context, state, specialType);
            }
        }

        public override CurryState<Variant> Visit(IRuntimeFunctionContext context, Variant state, CalcValueError value)
        {
            // Example: a divide-by-zero argument produces the variant 2, and an invalid reference
            // produces 4.
            switch (value)
            {
                case CalcValueError.InvalidName:
                    return CurryState.Create(InvalidNameIntValue, this);

                case CalcValueError.InvalidReference:
                    return CurryState.Create(InvalidRefIntValue, this);

                case CalcValueError.InvalidValue:
                    return CurryState.Create(InvalidValueIntValue, this);

                case CalcValueError.DivideByZero:
                    return CurryState.Create(DivZeroIntValue, this);

                case CalcValueError.NotAvailable:
                    return CurryState.Create(NotAvailableIntValue, this);

                case CalcValueError.InvalidNumber:
                    return CurryState.Create(InvalidNumberIntValue, this);

                case CalcValueError.Null:
                    return CurryState.Create(NullIntValue, this);

                case CalcValueError.ParseError:
                    return CurryState.Create(ParseErrorIntValue, this);

                // NotImplemented has no code of its own and reports 7, the same as NotAvailable,
                // so the two cannot be told apart from the result.
                case CalcValueError.NotImplemented:
                    return CurryState.Create(NotAvailableIntValue, this);

                default:
                    // An error code not listed above gives the not-available error value instead
                    // of a number.
                    return CurryState.Create(NotAvailableError, this);
            }
        }

        /// <summary>
        /// No further work is done here: the variant chosen by the visitors is the function's
        /// value.
        /// </summary>
        public override Variant GetResult(IRuntimeFunctionContext context, Variant state)
        {
            return state;
        }
    }
}
