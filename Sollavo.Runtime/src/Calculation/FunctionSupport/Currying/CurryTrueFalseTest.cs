using System;

namespace Sollavo.Runtime.Calculation.FunctionSupport.Currying
{
    /// <summary>
    /// A implementation with useful defaults for true/false tests that don't have any errors for any possible value.
    /// </summary>
    public abstract class CurryTrueFalseTest : CurryValueWithSimpleReturn<Boolean>
    {
        /// <summary>
        /// These are built once and shared by every visit that returns a fixed boolean.
        /// </summary>
        protected readonly CurryState<Boolean> TrueValue = CurryState.SimpleReturn(true);
        protected readonly CurryState<Boolean> FalseValue = CurryState.SimpleReturn(false);

        /// <summary>
        /// Any visit a subclass does not override returns false.
        /// </summary>
        protected CurryTrueFalseTest() : base(default(Boolean))
        {

        }
    }
}
