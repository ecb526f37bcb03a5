/*
 * Provides the arcsine in radians as a one-argument function: CurryDoubleUnary feeds each double
 * to Implementation, which returns Math.Asin's result, NaN for inputs outside [-1, 1].
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(98)]
    public class RuntimeFunctionAsin : CurryDoubleUnary, IRuntimeFunction
    {
        public RuntimeFunctionAsin() : base(Implementation) { }

        private static double Implementation(double argnumber)
        {
            return Math.Asin(argnumber);
        }
    }
}
