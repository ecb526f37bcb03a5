/*
 * Maps a resolved IF condition onto a ConditionResult by dispatching on its runtime type through
 * the visitor overloads. Wrappers, that is enhanced values and array references, are unwrapped and
 * visited again with the same visitor, so they are classified by what they hold. Each helper sets
 * one outcome: a boolean, an error, or the array flag.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Formulas.Evaluation
{
    /// <summary>
    /// Classifies the resolved condition of an IF: an array (evaluated element by element), an
    /// error (which becomes the result), or a true/false value. Numbers are true when not zero,
    /// text is true or false only when it reads TRUE or FALSE, and empty values are false.
    /// </summary>
    public class ConditionVisitor : ReturnNullRuntimeValueVisitor<IRuntimeFunctionContext, FormulaEvaluator.ConditionResult>
    {
        /// <summary>
        /// Only Value is set; GotError and IsArray keep their default values.
        /// </summary>
        private static FormulaEvaluator.ConditionResult Bool(bool value)
        {
            return new FormulaEvaluator.ConditionResult { Value = value };
        }

        private static FormulaEvaluator.ConditionResult Error(CalcValueError error)
        {
            return new FormulaEvaluator.ConditionResult { GotError = true, Error = error };
        }

        /// <summary>
        /// Only the IsArray flag is set; Value and Error are left at their defaults.
        /// </summary>
        private static FormulaEvaluator.ConditionResult Array()
        {
            return new FormulaEvaluator.ConditionResult { IsArray = true };
        }

        public override FormulaEvaluator.ConditionResult VisitSpecial(IRuntimeFunctionContext context, VariantTypeCode specialType)
        {
            // Every special type code gives false, with no error.
            return Bool(false);
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, double value)
        {
            // Any non-zero number is true: 0.5 and -3 give true, while 0.0 and -0.0 give false,
            // since -0.0 == 0.0.
            return Bool(value != 0.0);
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, int value)
        {
            return Bool(value != 0);
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, decimal value)
        {
            return Bool(value != 0m);
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, bool value)
        {
            return Bool(value);
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, DateTime value)
        {
            // Every date is true, whatever its value.
            return Bool(true);
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, string value)
        {
            // The comparison ignores case, so "true" and "False" also count; spaces are not
            // trimmed, so " TRUE" falls through to the error.
            if (string.Equals(value, "TRUE", StringComparison.OrdinalIgnoreCase))
            {
                return Bool(true);
            }
            if (string.Equals(value, "FALSE", StringComparison.OrdinalIgnoreCase))
            {
                return Bool(false);
            }
            // Any other text, such as "1" or "yes", is an InvalidValue error rather than false.
            return Error(CalcValueError.InvalidValue);
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, Guid value)
        {
            return Error(CalcValueError.InvalidValue);
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, EnhancedValue value)
        {
            // The wrapped value is classified in its place, so an enhanced 0 gives false.
            return value.Value.Accept(context, this);
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, AppDefinedValue value)
        {
            return Error(CalcValueError.InvalidValue);
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> valueList)
        {
            return Error(CalcValueError.InvalidValue);
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, byte[] value)
        {
            return Error(CalcValueError.InvalidValue);
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, CalcValueError value)
        {
            // An error value passes through unchanged as the condition's error.
            return Error(value);
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, IReference value)
        {
            // A reference that reaches this point was not resolved to a value, and it gives
            // InvalidReference rather than InvalidValue.
            return Error(CalcValueError.InvalidReference);
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, RuntimeLambda value)
        {
            return Error(CalcValueError.InvalidValue);
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, IValueArray value)
        {
            // Both array kinds only raise the array flag; their elements are not inspected here.
            return Array();
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, ICellDataArray value)
        {
            return Array();
        }

        public override FormulaEvaluator.ConditionResult Visit(IRuntimeFunctionContext context, IValueArrayRef value)
        {
            // The referenced value is visited in turn, so the result may be an array, a boolean or
            // an error, depending on what it points at.
            return value.GetDirectlyReferencedValue().Accept(context, this);
        }
    }
}
