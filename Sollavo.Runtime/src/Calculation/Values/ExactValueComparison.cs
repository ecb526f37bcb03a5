/*
 * Gives the generic exact comparison concrete integer results: 1 for greater, -1 for less and 0
 * for equal. It also supplies two shared instances, one that compares arrays and one that does
 * not. The static Compare helpers pass a null context. Any visit reached through them, including
 * nested visits of sequences or array items, therefore runs without a function context.
 */
using System;
using System.Linq;
using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values.Arrays;


namespace Sollavo.Runtime.Calculation.Values
{
	public class ExactValueComparison : ExactValueComparison<int>
	{
		public static ExactValueComparison Visitor = new ExactValueComparison(false);
		public static ExactValueComparison VisitorWithElementwiseArrayCompare = new ExactValueComparison(true);

		protected ExactValueComparison(bool elementwiseArray) : base(elementwiseArray)
		{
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

		public static int Compare(Variant left, Variant right)
		{
			return left.Accept(null, right, Visitor);
		}

		public static int CompareWithElementwiseArrayCompare(Variant left, Variant right)
		{
			return left.Accept(null, right, VisitorWithElementwiseArrayCompare);
		}

		protected override bool IsEqualResult(int result)
		{
			return result == 0;
		}

		protected override bool NotEqualResult(int result)
		{
			return result != 0;
		}

		public override int ElementwiseArrayScalar(IRuntimeFunctionContext context, IValueArray arg1, Variant arg2)
		{
			// Any nonzero value would mark the two as unequal. Returning 1 places an array after a
			// scalar.
			return 1; // any result !=0
		}

		public override int ElementwiseScalarArray(IRuntimeFunctionContext context, Variant arg1, IValueArray arg2)
		{
			// Places a scalar before an array, which mirrors ElementwiseArrayScalar.
			return -1;
		}

		public override int ElementwiseArrayArray(IRuntimeFunctionContext context, IValueArray arg1, IValueArray arg2)
		{
			// Arrays with different ranges are ordered by their ranges alone, and their items are
			// never looked at.
			int result = arg1.Range.CompareTo(arg2.Range);
			if (result != 0)
			{
				return result;
			}

			// Pairs items from equal ranges by position and reads missing items through
			// MissingItemHandling.DefaultInstance. The first pair that differs decides the result.
			// If no pair differs, the arrays are equal.
			var sequence = arg1.ItemsWithPosition(MissingItemHandling.DefaultInstance).Zip(arg2.ItemsWithPosition(MissingItemHandling.DefaultInstance),
				(left, right) => new {
					left = left.Item,
					right = right.Item
				});
			foreach (var args in sequence)
			{
				// The left item accepts the right one, which matches the argument order used
				// by scalar compare.
				result = args.left.Accept(null, args.right, this);
				if (result != 0)
					return result;
			}

			return 0;
		}
	}
}
