using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(16)]
    public class RuntimeFunctionCos : CurryDoubleUnary, IRuntimeFunction
    {
        public RuntimeFunctionCos() : base(Implementation) { }

        /// <summary>
        /// Input is in radians and the result stays within [-1, 1].
        /// </summary>
        private static double Implementation(double argnumber)
        {
            return Math.Cos(argnumber);
        }
    }
}
