/*
 * Spreadsheet-style numeric helpers for multiple-based ceiling and floor, digit rounding and
 * truncation, random numbers and logarithms. Ceiling and Floor nudge their quotient by an amount
 * proportional to its size before rounding, so binary representation error does not push a value
 * across an integer. RoundUp, RoundDown and Trunc scale by a power of ten from PosTens and then
 * call Ceiling or Floor. The Log overloads report bad input as an error Variant, and the DoubleLog
 * overloads as NaN.
 */
using System;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    public static class ExcelMathHelpers
    {
        /// <summary>
        /// Indexed by digit count; a negative count uses the reciprocal of the entry at its
        /// absolute value.
        /// </summary>
        private static readonly double[] PosTens =
        {
            1e0, 1e1, 1e2, 1e3, 1e4, 1e5,
            1e6, 1e7, 1e8, 1e9, 1e10, 1e11,
            1e12, 1e13, 1e14, 1e15, 1e16
        };

        public const double FudgeFactor = 2.5E-16;

        public static double FudgeFp(double value) => value * FudgeFactor;

        public static double FudgeFpNeg(double value) => value * -FudgeFactor;

        public const double Pi = 3.14159265358979;

        public static double Ceiling(double number, double significance = 1)
        {
            var temp = number / significance;

            // Subtracting the nudge stops a rounding error from lifting the result.
            // 2.0000000000000004 loses about 5e-16, becomes 2.0 and stays 2 rather than 3.
            return Math.Ceiling(temp - FudgeFp(temp)) * significance;
        }

        public static double Floor(double number, double significance = 1)
        {
            var temp = number / significance;

            // Adding the nudge carries a quotient such as 2.9999999999999996 up to the integer, so
            // it floors to 3 rather than 2.
            return Math.Floor(temp + FudgeFp(temp)) * significance;
        }

        public static double Rand()
        {
            var random = new Random();
            return random.NextDouble();
        }

        private static double RoundUpOrDown(double number, double numberOfDigits, Func<double, double, double> floorOrCeiling, bool useCeiling)
        {
            var digits = Convert.ToInt32(numberOfDigits);
            if (digits < -16)
            {
                return 0.0;
            }

            double clamped = 0.0;
            if (digits <= 16)
            {
                // The magnitude is rounded and the sign restored afterwards, so RoundUp moves away
                // from zero and RoundDown toward zero for negatives too.
                var isNegative = number < 0.0;
                if (number < 0.0)
                {
                    number = -number;
                }

                var powten = (digits < 0) ? 1.0 / PosTens[-digits] : PosTens[digits];
                var temp1 = number * powten;

                temp1 += useCeiling ? FudgeFpNeg(temp1) : FudgeFp(temp1);
                // RoundUp(3.14159, 2) scales to 314.159, takes ceiling 315 and divides back to
                // 3.15. With digits -2, 1234 becomes 12.34, then 13, then 1300.
                clamped = floorOrCeiling(temp1, 1.0) / powten;

                if (isNegative)
                {
                    clamped = -clamped;
                }
            }

            return clamped;
        }

        public static double RoundUp(double number, double numberOfDigits) => ExcelMathHelpers.RoundUpOrDown(number, numberOfDigits, Ceiling, true);

        public static double RoundDown(double number, double numberOfDigits) => ExcelMathHelpers.RoundUpOrDown(number, numberOfDigits, Floor, false);

        public static double Trunc(double number, int numberOfDigits)
        {
            double clamped = 0.0;
            if (numberOfDigits < -16)
            {
                return clamped;
            }

            if (numberOfDigits < 16)
            {
                var powten = (numberOfDigits < 0) ? 1.0 / PosTens[-numberOfDigits] : PosTens[numberOfDigits];
                clamped = number * powten;

                // Negatives take the ceiling and positives the floor, so both truncate toward
                // zero. Trunc(8.96, 1) goes 89.6, 89, 8.9, and Trunc(-2.7, 0) gives -2.
                clamped = ((clamped < 0.0 ? Ceiling(clamped + FudgeFp(clamped), 1.0) : Floor(clamped + FudgeFp(clamped), 1.0)) / powten);
            }
            return clamped;
        }

        public static Variant Log(IRuntimeFunctionContext context, double number)
        {
            if (number <= 0.0)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidNumber;
            }

            var rv = Math.Log(number); ;
            // Also catches NaN input and positive infinity, which pass the first check.
            if (double.IsNaN(rv) || double.IsInfinity(rv))
            {
                return RuntimeValueProxy.RuntimeErrorInvalidNumber;
            }

            return context.CreateValue(rv);
        }

        public static double DoubleLog(double number)
        {
            if (number <= 0.0)
                return double.NaN;

            var rv = Math.Log(number);
            if (double.IsNaN(rv) || double.IsInfinity(rv))
                return double.NaN;

            return rv;
        }

        public static Variant Log(IRuntimeFunctionContext context, double number, double logBase)
        {
            // A base of 1 makes Math.Log return NaN, which the later check turns into an error.
            if (logBase <= 0.0)
            {
                logBase = 10.0;
            }
            if (number <= 0.0)
            {
                return RuntimeValueProxy.RuntimeErrorInvalidNumber;
            }

            var rv = Math.Log(number, logBase); ;
            if (double.IsNaN(rv) || double.IsInfinity(rv))
            {
                return RuntimeValueProxy.RuntimeErrorInvalidNumber;
            }

            return context.CreateValue(rv);
        }

        public static double DoubleLog(double number, double logBase)
        {
            if (logBase <= 0.0)
                logBase = 10.0;

            if (number <= 0.0)
                return double.NaN;

            var rv = Math.Log(number, logBase);

            if (double.IsNaN(rv) || double.IsInfinity(rv))
                return double.NaN;

            return rv;
        }
    }
}
