/*
 * Computes the periodic payment for a loan or annuity from rate, period count, present value and
 * future value. It returns a Result, so a non-positive period count fails instead of dividing by
 * zero. The payment carries the opposite sign to the present value.
 */
using Sollavo.Core;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    public static class ExcelFinanceHelpers
    {
        // see: https://support.office.com/en-us/article/PMT-function-0214da64-9a63-4996-bc20-214433fa6441
        public enum PaymentPeriod
        {
            DueAtEnd = 0,
            DueAtBeginning = 1
        }

        public static Result<double> Pmt(double rate, double numberOfPayments, double presentValue, double futureValue, PaymentPeriod duePoint)
        {
            if (numberOfPayments <= 0d)
            {
                return Result.Failure<double>("DivideByZero");
            }
            double result = presentValue;

            // With no interest, the payment is the amount divided evenly. A positive future value
            // is added to the present value, as in the interest-bearing case.
            if (SollavoMath.ApproximatelyZero(rate))
            {
                if (futureValue > 0d)
                {
                    result = result + futureValue;
                }
                result = -result / numberOfPayments;
            }
            else
            {
                var onePlusRate = rate + 1d;
                if (futureValue > 0d)
                {
                    result = result + (futureValue / System.Math.Pow(onePlusRate, numberOfPayments));
                }
                // Example: rate 0.01, 12 periods and present value 1000 give 1000 × -0.01 / (1 -
                // 1.01^-12), about -88.85.
                result = result * -rate / (1d - System.Math.Pow(onePlusRate, -numberOfPayments));
                if (duePoint == PaymentPeriod.DueAtBeginning)
                {
                    // Payments at the start of a period are discounted by one extra period, so the
                    // end-of-period amount is divided by 1 + rate.
                    result = result / onePlusRate;
                }
            }

            return Result.Success(result);
        }
    }
}
