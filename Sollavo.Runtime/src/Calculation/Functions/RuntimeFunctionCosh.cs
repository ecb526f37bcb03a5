using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(230)]
    public class RuntimeFunctionCosh : CurryDoubleUnary, IRuntimeFunction
    {
        public RuntimeFunctionCosh() : base(Implementation) { }

        /// <summary>
        /// Large inputs overflow to infinity rather than producing an error here.
        /// </summary>
        private static double Implementation(double argnumber)
        {
            return Math.Cosh(argnumber);
        }
    }
}
