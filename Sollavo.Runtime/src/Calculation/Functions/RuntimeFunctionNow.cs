/*
 * Returns the current local date and time as an OLE Automation serial. Implementation first marks
 * the calculation to always recalculate. It returns a fixed timestamp when the instance was built
 * with regressionMode or when the parent formset's FakeSystemInfo variable is true, and
 * DateTime.Now otherwise.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Runtime implementation of built-in function <see cref="BuiltInFunction.Now">Now</see>.
    /// </summary>
    [FunctionMetadataAttribute(BuiltInFunction.Now)]
    public class RuntimeFunctionNow : IRuntimeFunction
    {
        /// <summary>
        /// Set once by the constructor, false by default. When true, neither the clock nor the
        /// formset is consulted.
        /// </summary>
        private readonly bool _regressionMode;

        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            bool gotError = false;

            if (arguments.NumArguments != 0)
            {
                context.RecordErrorEvent("wrong number of arguments to function NOW");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // gotError starts false and is passed by ref; only when it comes back true is the
            // error returned instead of the wrapped serial.
            var result = Implementation(context, ref gotError);

            return gotError
                ? RuntimeValueProxy.RuntimeErrorInvalidValue
                : context.CreateValue(result);
        }

        public RuntimeFunctionNow(bool regressionMode = false)
        {
            _regressionMode = regressionMode;
        }

        public double Implementation(IRuntimeFunctionContext context, ref bool gotError)
        {
            // Runs before any branch returns, so every path, the fixed ones included, keeps the
            // always-calculate flag.
            context.SetAlwaysCalculate();

            if (_regressionMode)
            {
                return new DateTime(2011, 2, 25, 14, 25, 43).ToOADate();
            }

            // A null formset skips the variable check and falls through to the real clock.
            var formset = context.GetParentFormset();
            if (formset != null && formset.VarSet.GetVariable("FakeSystemInfo").AsBool)
            {
                return new DateTime(2011, 2, 25, 14, 25, 43).ToOADate();
            }

            return DateTime.Now.ToOADate();
        }
    } // RuntimeFunctionNow (class)
} // Sollavo.Runtime.Calculation.Functions namespace
