/*
 * Returns today's local date at midnight as an OLE Automation serial, so the result is a whole
 * number. Implementation sets the always-calculate flag first. It returns a fixed date for
 * regressionMode or a true FakeSystemInfo formset variable, and DateTime.Today otherwise.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Runtime implementation of built-in function <see cref="BuiltInFunction.Today">Today</see>.
    /// </summary>
    [FunctionMetadataAttribute(BuiltInFunction.Today)]
    public class RuntimeFunctionToday : IRuntimeFunction
    {
        /// <summary>
        /// Fixed at construction, false by default. When true, the clock and the formset are
        /// bypassed.
        /// </summary>
        private readonly bool _regressionMode;
        public Variant Call(IRuntimeFunctionContext context, FunctionArguments<Variant> arguments)
        {
            bool gotError = false;

            if (arguments.NumArguments != 0)
            {
                context.RecordErrorEvent("wrong number of arguments to function TODAY");
                return RuntimeValueProxy.RuntimeErrorInvalidValue;
            }

            // gotError is passed by ref from false; the serial is wrapped by context.CreateValue
            // unless it returns true.
            var result = Implementation(context, ref gotError);

            return gotError
                ? RuntimeValueProxy.RuntimeErrorInvalidValue
                : context.CreateValue(result);
        }

        public RuntimeFunctionToday(bool regressionMode = false)
        {
            _regressionMode = regressionMode;
        }

        public double Implementation(IRuntimeFunctionContext context, ref bool gotError)
        {
            // Placed ahead of every return so each branch keeps the calculation marked for
            // recalculation.
            context.SetAlwaysCalculate();

            if (_regressionMode)
            {
                return new DateTime(2011, 2, 25).ToOADate();
            }

            // A null formset skips the FakeSystemInfo lookup and the real date is used.
            var formset = context.GetParentFormset();
            if (formset != null && formset.VarSet.GetVariable("FakeSystemInfo").AsBool)
            {
                return new DateTime(2011, 2, 25).ToOADate();
            }

            var today = DateTime.Today;

            return today.ToOADate();
        }
    } // RuntimeFunctionToday (class)
} // Sollavo.Runtime.Calculation.Functions namespace
