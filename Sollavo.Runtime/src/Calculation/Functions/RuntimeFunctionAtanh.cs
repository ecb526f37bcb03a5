/*
 * Computes the inverse hyperbolic tangent as 0.5·ln((1 + x)/(1 − x)) through CurryDoubleUnary.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(234)]
    public class RuntimeFunctionAtanh : CurryDoubleUnary, IRuntimeFunction
    {
        public RuntimeFunctionAtanh() : base(Implementation) { }

        private static double Implementation(double argnumber)
        {
            // Values outside [-1, 1] return NaN; inside the range, 0.5 gives 0.5·ln 3 ≈ 0.5493.
            if (argnumber < -1 || argnumber > 1)
                return double.NaN;
            return 0.5 * Math.Log((1 + argnumber)/(1 - argnumber));
        }
    }
}
