using System;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;

namespace Sollavo.Runtime.Calculation.Functions
{
    /// <summary>
    /// Runtime implementation of built-in function <see cref="BuiltInFunction.Day">Day</see>.
    /// </summary>
    /// <remarks>
    /// Runtime input values are OADate values represented as standard precision binary floating point.
    /// </remarks>
    [FunctionMetadataAttribute(BuiltInFunction.Day)]
    public class RuntimeFunctionDay : CurryDoubleUnary, IRuntimeFunction
    {
        public RuntimeFunctionDay()
            : base(Implementation)
        {
        }

        private static double Implementation(double argdate)
        {
            // Serials below 32 fall in January 1900, so the day equals the integer part. For
            // example, 15.7 gives 15, and 0 gives 0. Negative serials give NaN.
            if (argdate < 32.0)
            {
                return argdate >= 0.0
                    ? (int)argdate
                    : double.NaN;
            }

            // FromOADate throws ArgumentException outside its supported range, and that case is
            // turned into NaN.
            try
            {
                var result = DateTime.FromOADate(argdate);
                return result.Day;
            }
            catch (ArgumentException)
            {
            }

            return double.NaN;
        }
    } // RuntimeFunctionDay (class)
} // Sollavo.Runtime.Calculation.Functions namespace
