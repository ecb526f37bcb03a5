/*
 * Rounds a number upward to a given count of digits by handing the static Implementation to the
 * CurryDoubleBinary base, which then calls it with two doubles.
 */
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.FunctionSupport.Currying;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.Functions
{
    [FunctionMetadata(212)]
    public class RuntimeFunctionRoundup : CurryDoubleBinary, IRuntimeFunction
    {
        #region Construction

        /// <summary>
        /// Implementation is static because a constructor initializer cannot refer to the instance,
        /// so only a static method can be passed to base here.
        /// </summary>
        public RuntimeFunctionRoundup() : base(Implementation)
        {
        }

        #endregion

        #region Implementation


        /// <summary>
        /// Both doubles pass unchanged to ExcelMathHelpers.RoundUp; the first is the number, the
        /// second the digit count.
        /// </summary>
        private static double Implementation(double argnumber, double argnumberOfDigits)
        {
            return ExcelMathHelpers.RoundUp(argnumber, argnumberOfDigits);

        }

        #endregion
    }
}
