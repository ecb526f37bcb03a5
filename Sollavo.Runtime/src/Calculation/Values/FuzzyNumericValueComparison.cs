/*
 * Gives the generic fuzzy numeric comparison integer results: 1, -1 and 0. Comparisons involving
 * an invalid value, reference or name return the separate codes -2, -3 and -4. These codes are
 * negative, so a caller that tests only for a result below zero reads them as less. Only 0 counts
 * as equal.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;


namespace Sollavo.Runtime.Calculation.Values
{
	public class FuzzyNumericValueComparison : FuzzyNumericValueComparison<int>
	{
		public FuzzyNumericValueComparison() : base(false)
		{
		}


		/// <summary>
		/// Shared by every Compare call. Unlike the exact comparison helpers, Compare passes the
		/// caller's context through.
		/// </summary>
		private static FuzzyNumericValueComparison Visitor = new FuzzyNumericValueComparison();

		public static int Compare(IRuntimeFunctionContext context, Variant left, Variant right)
		{
			return left.Accept(context, right, Visitor);
		}

		protected override int InvalidValueCompareResult()
		{
			return -2;
		}

		protected override int InvalidReferenceCompareResult()
		{
			return -3;
		}

		protected override int InvalidNameCompareResult()
		{
			return -4;
		}

		protected override int GreaterResult()
		{
			return 1;
		}

		protected override int LessResult()
		{
			return -1;
		}

		protected override int EqualResult()
		{
			return 0;
		}

		protected override bool IsEqualResult(int result)
		{
			return result == 0;
		}

		protected override bool NotEqualResult(int result)
		{
			return result != 0;
		}
	}
}
