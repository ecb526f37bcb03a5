/*
 * Exposes absolute value as a one-argument numeric function. The CurryDoubleUnary base is given
 * the static Implementation delegate, which applies Math.Abs to each double it receives, so -3.5
 * gives 3.5.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(24)]
    public class RuntimeFunctionAbs : CurryDoubleUnary, IRuntimeFunction
    {
        public RuntimeFunctionAbs() : base(Implementation) { }

        private static double Implementation(double arg)
        {
            return Math.Abs(arg);
        }
    }
}
