using Sollavo.Core.Matrix;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
	/// <summary>
	/// Base for comparisons that return a Variant. When either operand is an array, the comparison
	/// is wrapped in a dispatch array value rather than run over the elements here.
	/// </summary>
	public abstract class FuzzyComparisonDispatcher : FuzzyNumericValueComparison<Variant>
	{
		bool _allowMismatchedArrays;

		protected FuzzyComparisonDispatcher(bool elementwiseArray, bool allowMismatchedArrays) : base(elementwiseArray)
		{
			_allowMismatchedArrays = allowMismatchedArrays;
		}

		public override Variant ElementwiseArrayArray(IRuntimeFunctionContext context, IValueArray arg1, IValueArray arg2)
		{
			// Arrays over different ranges are compared across the union of both ranges only when
			// the constructor allowed mismatched arrays. Otherwise the result is an invalid-value
			// error. Both dispatch arrays visit their second source's item with the first source's
			// item as state, which makes the second source the left operand, so arg1 goes second.
			if (!arg1.Range.Equals(arg2.Range))
			{
				if (_allowMismatchedArrays)
				{
					DoubleDispatchMismatchedArrays a = new DoubleDispatchMismatchedArrays(arg2, arg1, arg1.Range.Union(arg2.Range), context, this);
					return RuntimeValueProxy.Proxy.CreateValue(a);
				}

				return RuntimeValueProxy.RuntimeErrorInvalidValue;
			}

			DoubleDispatchArrayArray ddaa = new DoubleDispatchArrayArray(arg2, arg1, context, this);
			return RuntimeValueProxy.Proxy.CreateValue(ddaa);
		}

		public override Variant ElementwiseArrayScalar(IRuntimeFunctionContext context, IValueArray arg1, Variant arg2)
		{
			DoubleDispatchScalarArray<Variant> a = new DoubleDispatchScalarArray<Variant>(arg2, arg1, context, this);
			return RuntimeValueProxy.Proxy.CreateValue(a);
		}

		public override Variant ElementwiseScalarArray(IRuntimeFunctionContext context, Variant arg1, IValueArray arg2)
		{
			DoubleDispatchArrayScalar a = new DoubleDispatchArrayScalar(arg2, arg1, context, this);
			return RuntimeValueProxy.Proxy.CreateValue(a);
		}

		/// <summary>
		/// These three hooks turn failed comparisons into the matching runtime error values.
		/// </summary>
		protected override Variant InvalidValueCompareResult()
		{
			return RuntimeValueProxy.RuntimeErrorInvalidValue;
		}

		protected override Variant InvalidReferenceCompareResult()
		{
			return RuntimeValueProxy.RuntimeErrorInvalidReference;
		}

		protected override Variant InvalidNameCompareResult()
		{
			return RuntimeValueProxy.RuntimeErrorInvalidName;
		}
	}
}
