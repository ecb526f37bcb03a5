/*
 * Decides how a value relates to a criterion value by mapping each outcome to one of four booleans
 * fixed at construction: greater, less, equal or error. Two errors compare by their error code,
 * while an error against any non-error value never matches. Mixed int or double against string
 * tries to parse the string as a number first and otherwise falls back to comparing both sides as
 * text.
 */
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values;
using Sollavo.Runtime.Calculation.Values.Arrays;
using System;

namespace Sollavo.Runtime.Calculation.FunctionSupport.BaseVisitors
{
	public class CriterionComparison : FuzzyNumericValueComparison<bool>
	{
		/// <summary>
		/// Returned by each of the three invalid-value, invalid-reference and invalid-name compare
		/// outcomes below.
		/// </summary>
		private readonly bool _errorResult;

		public CriterionComparison(bool greaterResult, bool lessResult, bool equalResult, bool errorResult) : base(false)
		{
			_greaterResult = greaterResult;
			_lessResult = lessResult;
			_equalResult = equalResult;
			_errorResult = errorResult;
		}

		public override bool Visit(IRuntimeFunctionContext context, CalcValueError arg1, CalcValueError arg2)
		{
			// Error codes are ordered by their enum values, so of two errors, the first with the
			// smaller code yields the less outcome.
			if (arg1 < arg2)
			{
				return _lessResult;
			}
			if (arg1 > arg2)
			{
				return _greaterResult;
			}
			return _equalResult;
		}

		public override bool Visit(IRuntimeFunctionContext context, CalcValueError arg1, double arg2)
		{
			// An error never equals a non-error value, so the answer is the opposite of the equal
			// outcome: false for an equality criterion (equal true) and true for a not-equal
			// criterion (equal false).
			return !_equalResult;
		}

		public override bool Visit(IRuntimeFunctionContext context, CalcValueError arg1, int arg2)
		{
			return !_equalResult;
		}

		public override bool Visit(IRuntimeFunctionContext context, CalcValueError arg1, string arg2)
		{
			return !_equalResult;
		}

		public override bool Visit(IRuntimeFunctionContext context, CalcValueError arg1, bool arg2)
		{
			return !_equalResult;
		}

		public override bool Visit(IRuntimeFunctionContext context, CalcValueError arg1, decimal arg2)
		{
			return !_equalResult;
		}

		public override bool Visit(IRuntimeFunctionContext context, double arg1, CalcValueError arg2)
		{
			return !_equalResult;
		}

		public override bool Visit(IRuntimeFunctionContext context, int arg1, CalcValueError arg2)
		{
			return !_equalResult;
		}

		public override bool Visit(IRuntimeFunctionContext context, string arg1, CalcValueError arg2)
		{
			return !_equalResult;
		}

		public override bool Visit(IRuntimeFunctionContext context, bool arg1, CalcValueError arg2)
		{
			return !_equalResult;
		}

		public override bool Visit(IRuntimeFunctionContext context, decimal arg1, CalcValueError arg2)
		{
			return !_equalResult;
		}

		public override bool VisitSpecial(IRuntimeFunctionContext context, CalcValueError arg1, VariantTypeCode arg2)
		{
			// Same rule against a special value: an error never matches it, so the answer is the
			// negated equal outcome.
			return !_equalResult;
		}

		public override bool Visit(IRuntimeFunctionContext context, CalcValueError arg1, IValueArrayRef arg2)
		{
			// The reference is followed down to a plain value, which is then checked against the
			// runtime error variant for the criterion's code.
			Variant referenceValue = arg2.FollowRefsToValue();
			Variant criterionValue = null;
			// Codes that no case lists leave criterionValue null.
			switch (arg1)
			{
				case CalcValueError.InvalidName:
					criterionValue = RuntimeValueProxy.RuntimeErrorInvalidName;
					break;
				case CalcValueError.InvalidReference:
					criterionValue = RuntimeValueProxy.RuntimeErrorInvalidReference;
					break;
				case CalcValueError.InvalidValue:
					criterionValue = RuntimeValueProxy.RuntimeErrorInvalidValue;
					break;
				case CalcValueError.Null:
					criterionValue = RuntimeValueProxy.RuntimeErrorNull;
					break;
				case CalcValueError.DivideByZero:
					criterionValue = RuntimeValueProxy.RuntimeErrorDivideByZero;
					break;
				case CalcValueError.InvalidNumber:
					criterionValue = RuntimeValueProxy.RuntimeErrorInvalidNumber;
					break;
				case CalcValueError.NotAvailable:
					criterionValue = RuntimeValueProxy.RuntimeErrorNotAvailable;
					break;
				case CalcValueError.NotImplemented:
					criterionValue = RuntimeValueProxy.RuntimeErrorNotImplemented;
					break;
				case CalcValueError.ParseError:
					criterionValue = RuntimeValueProxy.RuntimeErrorParseError;
					break;
			}
			if (referenceValue.Equals(criterionValue)) // Comparing two error values is only ever equal
			{
				return _equalResult;
			}
			// Any error that fails to match counts as less, never as greater.
			return _lessResult;
		}

		public override bool Visit(IRuntimeFunctionContext context, int arg1, string arg2)
		{
			// Example: 5 against "7" parses and compares as 5 against 7, while 5 against "abc"
			// compares "5" with "abc" as text.
			if (Int32.TryParse(arg2, out int parsed))
			{
				return Visit(context, arg1, parsed);
			}
			else
			{
				return Visit(context, arg1.ToString(), arg2);
			}
		}

		public override bool Visit(IRuntimeFunctionContext context, string arg1, int arg2)
		{
			// Compares in the given order: numerically when the string parses, otherwise as text.
			if (Int32.TryParse(arg1, out int parsed))
			{
				return Visit(context, parsed, arg2);
			}
			else
			{
				return Visit(context, arg1, arg2.ToString());
			}
		}

		public override bool Visit(IRuntimeFunctionContext context, double arg1, string arg2)
		{
			// The parse and the ToString fallback both use the current culture's number format.
			if (Double.TryParse(arg2, out double parsed))
			{
				return Visit(context, arg1, parsed);
			}
			else
			{
				return Visit(context, arg1.ToString(), arg2);
			}
		}

		public override bool Visit(IRuntimeFunctionContext context, string arg1, double arg2)
		{
			if (Double.TryParse(arg1, out double parsed))
			{
				return Visit(context, parsed, arg2);
			}
			else
			{
				return Visit(context, arg1, arg2.ToString());
			}
		}
		/// <summary>
		/// Results here come from the fixed outcome flags, so asking to map a bool to equal or not
		/// equal throws NotSupportedException.
		/// </summary>
		protected override bool IsEqualResult(bool result)
		{
			throw new NotSupportedException();
		}
		protected override bool NotEqualResult(bool result)
		{
			throw new NotSupportedException();
		}
		protected override bool GreaterResult()
		{
			return _greaterResult;
		}
		protected override bool LessResult()
		{
			return _lessResult;
		}
		protected override bool EqualResult()
		{
			return _equalResult;
		}
		/// <summary>
		/// These three invalid-input outcomes all collapse into the single error result.
		/// </summary>
		protected override bool InvalidValueCompareResult()
		{
			return _errorResult;
		}
		protected override bool InvalidReferenceCompareResult()
		{
			return _errorResult;
		}
		protected override bool InvalidNameCompareResult()
		{
			return _errorResult;
		}
	}
}
