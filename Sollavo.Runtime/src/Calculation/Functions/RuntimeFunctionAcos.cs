/*
 * Provides the arccosine in radians as a one-argument function, with CurryDoubleUnary feeding each
 * double to Implementation.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(99)]
    public class RuntimeFunctionAcos : CurryDoubleUnary, IRuntimeFunction
    {
        public RuntimeFunctionAcos() : base(Implementation) { }

        private static double Implementation(double argnumber)
        {
            // Inputs outside [-1, 1] return NaN before Math.Acos is reached; e.g. 1.5 gives NaN,
            // while 0 gives π/2 ≈ 1.5708.
            if (argnumber < -1 || argnumber > 1)
                return double.NaN;
            return Math.Acos(argnumber);
        }
    }
}
