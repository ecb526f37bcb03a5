/*
 * Decides how two calculation values order against each other by visiting each pairing of operand
 * types, giving less, equal, greater, or a separate result for invalid values. Numbers, integers,
 * decimals and dates are reduced to double or decimal and passed to FuzzyCompare, which counts
 * differences within a tolerance scaled by the left operand as equal. Comparisons with an Empty or
 * Error type code go through CompareToZero or NegatedCompareToZero. Type codes order among
 * themselves by enum value, and text compares case-insensitively. EnhancedValue operands are
 * unwrapped and dispatched again through Accept with this same visitor, and every outcome is one
 * of the inherited result fields, so the subclass's TResult decides what a comparison finally
 * yields.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.Calculation.Values.Arrays;
using Sollavo.Runtime.Calculation.Values.Services;

namespace Sollavo.Runtime.Calculation.Values
{
	/// <summary>
	/// The result fields _lessResult, _equalResult, _greaterResult and _invalidValueCompareResult
	/// come from the base class; every method here returns one of them rather than building a
	/// TResult itself.
	/// </summary>
	public abstract class FuzzyNumericValueComparison<TResult> : ResolvedExactValueComparison<TResult>
	{
		// this is used only in comparison, as when comparing with zero and fudging the result is to
		// treat that as equal when less than the DoubleFudgeFactor, I however also assume that most
		// calculated values will be off by that amount, so to be sure account for that also in the relative comparison
		public const double DoubleFudgeFactor = 2.5E-16;
		/// <summary>
		/// Same tolerance as DoubleFudgeFactor, so decimal comparisons can stay in decimal
		/// arithmetic instead of converting to double.
		/// </summary>
		public const decimal DecimalFudgeFactor = 2.5E-16M;
 
		/// <summary>
		/// elementwiseArray is passed straight to the base constructor; nothing in this class reads
		/// it.
		/// </summary>
		protected FuzzyNumericValueComparison(bool elementwiseArray)
			: base(elementwiseArray)
		{
		}

		#region result of comparison with zero

		/// <summary>
		/// Uses an absolute band around zero, not a relative one: 1e-16 returns equal, 3e-16
		/// returns greater and -3e-16 returns less. The band is inclusive at both ends, so exactly
		/// plus or minus DoubleFudgeFactor counts as equal.
		/// </summary>
		public TResult CompareToZero(double value)
		{
			if (value > DoubleFudgeFactor)
				return _greaterResult;
			if (value < -DoubleFudgeFactor)
				return _lessResult;
			return _equalResult;
		}

		/// <summary>
		/// Mirror of CompareToZero for when the zero-like operand is on the left: for Empty
		/// compared with 5.0, the value 5.0 is passed here and the result is less, since zero is
		/// below five.
		/// </summary>
		public TResult NegatedCompareToZero(double value)
		{
			if (value > DoubleFudgeFactor)
				return _lessResult;
			if (value < -DoubleFudgeFactor)
				return _greaterResult;
			return _equalResult;
		}
		/// <summary>
		/// Decimal form of CompareToZero with the same inclusive band, so 0.0000000000000002M is
		/// equal to zero.
		/// </summary>
		public TResult CompareToZero(decimal value)
		{
			if (value > DecimalFudgeFactor)
				return _greaterResult;
			if (value < -DecimalFudgeFactor)
				return _lessResult;
			return _equalResult;
		}

		/// <summary>
		/// Decimal form of NegatedCompareToZero, used when an Empty or Error type code is compared
		/// with a decimal on its right.
		/// </summary>
		public TResult NegatedCompareToZero(decimal value)
		{
			if (value > DecimalFudgeFactor)
				return _lessResult;
			if (value < -DecimalFudgeFactor)
				return _greaterResult;
			return _equalResult;
		}
		#endregion

		/// <summary>
		/// The tolerance scales with the magnitude of value1 only, so argument order matters.
		/// FuzzyCompare(1.0, 1.0 + 1e-16) has a difference of about -1e-16, which is above -1 *
		/// 2.5e-16, so the result is equal. When value1 is zero the tolerance is zero, so
		/// FuzzyCompare(0, 1e-300) is less even though the gap is tiny.
		/// </summary>
		public TResult FuzzyCompare(double value1, double value2)
		{
			var difference = value1 - value2;
			var valueFactor = value1 < 0 ? -value1 : value1;
			// Written as !(difference < 0) rather than difference >= 0 so that a NaN difference
			// takes this branch; NaN then fails the <= test below and the result is greater.
			if (!(difference < 0))
			{
				// small differences are fudged to be zero
				if (difference <= valueFactor*DoubleFudgeFactor)
					return _equalResult;
				return _greaterResult;
			}
			else
			{
				// small differences are fudged to be zero
				if (difference >= -valueFactor*DoubleFudgeFactor)
					return _equalResult;
				return _lessResult;
			}
		}

		public TResult FuzzyCompare(decimal value1, decimal value2)
		{
			var difference = value1 - value2;
			var valueFactor = value1 < 0 ? -value1 : value1;
			// Same scaling by the magnitude of value1 as the double overload; decimal has no NaN,
			// so a plain >= test is enough to split the two cases.
			if (difference >= decimal.Zero)
			{
				// small differences are fudged to be zero
				if (difference <= valueFactor*DecimalFudgeFactor)
					return _equalResult;
				return _greaterResult;
			}
			else
			{
				// small differences are fudged to be zero
				if (difference >= -valueFactor*DecimalFudgeFactor)
					return _equalResult;
				return _lessResult;
			}
		}


		#region Type code comparisons
		/// <summary>
		/// Type codes compare by their enum order: a smaller arg1 gives less, a larger one gives
		/// greater, and equal codes give equal. The one exception, handled in both branches, is
		/// that any pairing of Error and Empty is equal.
		/// </summary>
		public override TResult VisitSpecial(IRuntimeFunctionContext context, Core.Values.VariantTypeCode arg1, Core.Values.VariantTypeCode arg2)
		{
			// type codes are ordered left to right, with the exception of DNE and Empty
			// which are treated as equal to each other
			if (arg1 < arg2)
			{
				// Both orderings are tested because which of Error and Empty has the smaller enum
				// value is set by the enum, not by this method.
				var isOnlyDNEandEMPTYCombination =
					(arg1 == VariantTypeCode.Error && arg2 == VariantTypeCode.Empty) ||
					(arg1 == VariantTypeCode.Empty && arg2 == VariantTypeCode.Error);

				if (isOnlyDNEandEMPTYCombination)
				{
					return _equalResult;
				}

				// order left to right, arg1 < arg2 is always less then
				return _lessResult;
			}

			if (arg1 > arg2)
			{
				var isOnlyDNEandEMPTYCombination =
					(arg1 == VariantTypeCode.Empty && arg2 == VariantTypeCode.Error) ||
					(arg1 == VariantTypeCode.Error && arg2 == VariantTypeCode.Empty);

				if (isOnlyDNEandEMPTYCombination)
				{
					return _equalResult;
				}

				return _greaterResult;
			}


			// both values are the same type code
			return _equalResult;
		}

		#endregion

		#region Double comparisons

		/// <summary>
		/// Empty and Error type codes stand for zero against numbers. Any other type code ranks
		/// above every number, so it returns greater here and the reversed overloads return less.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, Core.Values.VariantTypeCode arg1, double arg2)
		{
			switch (arg1)
			{
				case VariantTypeCode.Empty:
				case VariantTypeCode.Error:
					// an empty value compares as zero
					return NegatedCompareToZero(arg2);
				default:
					return _greaterResult;
			}
		}

		/// <summary>
		/// The integer form uses exact sign tests with no tolerance, since a nonzero int is at
		/// least one away from zero.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, Core.Values.VariantTypeCode arg1, int arg2)
		{
			switch (arg1)
			{
				case VariantTypeCode.Empty:
				case VariantTypeCode.Error:
					// an empty value compares as zero
					if (arg2 > 0)
						return _lessResult;
					if (arg2 < 0)
						return _greaterResult;
					return _equalResult;
				default:
					return _greaterResult;
			}
		}

		/// <summary>
		/// The date becomes its double via ToOADate and then goes through the double overload
		/// above, including its zero band.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, Core.Values.VariantTypeCode arg1, DateTime arg2)
		{
			// normal double/date compare
			return Visit(context, arg1, arg2.ToOADate());
		}

		public override TResult Visit(IRuntimeFunctionContext context, Core.Values.VariantTypeCode arg1, decimal arg2)
		{
			switch (arg1)
			{
				case VariantTypeCode.Empty:
				case VariantTypeCode.Error:
					// an empty value compares as zero
					return NegatedCompareToZero(arg2);
				default:
					return _greaterResult;
			}
		}

		/// <summary>
		/// Reverse of Visit(VariantTypeCode, double): the number is on the left, so the plain
		/// CompareToZero is used, and any other type code makes the number less.
		/// </summary>
		public override TResult VisitSpecial(IRuntimeFunctionContext context, double arg1, Core.Values.VariantTypeCode arg2)
		{
			switch (arg2)
			{
				case VariantTypeCode.Empty:
				case VariantTypeCode.Error:
					// an empty value compares as zero
					return CompareToZero(arg1);
				default:
					return _lessResult;
			}
		}

		public override TResult Visit(IRuntimeFunctionContext context, double arg1, double arg2)
		{
			// no type concerns so normal compare
			return FuzzyCompare(arg1, arg2);
		}

		/// <summary>
		/// The int widens implicitly to double, so this uses the double FuzzyCompare with the
		/// tolerance scaled by arg1.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, double arg1, int arg2)
		{
			// no type concerns so normal compare
			return FuzzyCompare(arg1, arg2);
		}

		public override TResult Visit(IRuntimeFunctionContext context, double arg1, DateTime arg2)
		{
			// no type concerns so normal compare
			return FuzzyCompare(arg1, arg2.ToOADate());
		}

		/// <summary>
		/// Casting arg1 to decimal selects the decimal FuzzyCompare, so the comparison runs in
		/// decimal arithmetic with DecimalFudgeFactor.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, double arg1, decimal arg2)
		{
			// no type concerns so normal compare
			return FuzzyCompare((decimal)arg1, arg2);
		}

		#region Int comparisons
		/// <summary>
		/// Same rule as VisitSpecial(double, VariantTypeCode) — zero for Empty or Error, lower rank
		/// against other codes — but with exact integer sign tests.
		/// </summary>
		public override TResult VisitSpecial(IRuntimeFunctionContext context, int arg1, Core.Values.VariantTypeCode arg2)
		{
			switch (arg2)
			{
				case VariantTypeCode.Empty:
				case VariantTypeCode.Error:
					// an empty value compares as zero
					if (arg1 > 0)
						return _greaterResult;
					if (arg1 < 0)
						return _lessResult;
					return _equalResult;
				default:
					return _lessResult;
			}
		}

		/// <summary>
		/// arg1 widens to double; as the left operand, its magnitude sets the tolerance, so an int
		/// 0 compared with 1e-20 is less.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, int arg1, double arg2)
		{
			// no type considerations so same as ints and doubles
			return FuzzyCompare(arg1, arg2);
		}

		public override TResult Visit(IRuntimeFunctionContext context, int arg1, DateTime arg2)
		{
			// no type considerations so same as ints and dates
			// either by converting the date to double or by converting the int to double
			return FuzzyCompare(arg1, arg2.ToOADate());
		}

		/// <summary>
		/// arg1 widens implicitly to decimal, so the decimal overload is chosen.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, int arg1, decimal arg2)
		{
			// no type considerations so same as ints and doubles
			return FuzzyCompare(arg1, arg2);
		}
		#endregion

		#region Date comparisons
		/// <summary>
		/// A date compared with Empty or Error compares its ToOADate value with zero; against any
		/// other type code the date is less.
		/// </summary>
		public override TResult VisitSpecial(IRuntimeFunctionContext context, DateTime arg1, Core.Values.VariantTypeCode arg2)
		{
			switch (arg2)
			{
				case VariantTypeCode.Empty:
				case VariantTypeCode.Error:
					// an empty value compares as zero
					return CompareToZero(arg1.ToOADate());
				default:
					return _lessResult;
			}
		}

		/// <summary>
		/// The date's ToOADate value is the left operand, so its magnitude scales the tolerance.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, double arg2)
		{
			// no type considerations so same as doubles and dates
			// either by converting the date to double or by converting the int to double
			return FuzzyCompare(arg1.ToOADate(), arg2);
		}

		public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, int arg2)
		{
			// no type considerations so same as doubles and dates
			// either by converting the date to double or by converting the int to double
			return FuzzyCompare(arg1.ToOADate(), arg2);
		}

		/// <summary>
		/// Both dates are compared through their ToOADate doubles, so the relative fuzzy tolerance
		/// applies to dates as well.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, DateTime arg2)
		{
			// no type considerations so same as dates,
			// either by converting the date to double or by converting the int to double
			return FuzzyCompare(arg1.ToOADate(), arg2.ToOADate());
		}

		/// <summary>
		/// ToOADate yields a double, which is cast to decimal so that the decimal overload compares
		/// it with arg2.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, decimal arg2)
		{
			// no type considerations so same as dates
			return FuzzyCompare((decimal)arg1.ToOADate(), arg2);
		}
		#endregion

		#region Decimal comparisons
		/// <summary>
		/// A decimal compared with Empty or Error is tested against zero using the decimal band;
		/// any other type code makes the decimal less.
		/// </summary>
		public override TResult VisitSpecial(IRuntimeFunctionContext context, decimal arg1, Core.Values.VariantTypeCode arg2)
		{
			switch (arg2)
			{
				case VariantTypeCode.Empty:
				case VariantTypeCode.Error:
					return CompareToZero(arg1);
				default:
					return _lessResult;
			}
		}

		/// <summary>
		/// The double is cast to decimal and the comparison runs in decimal, with the tolerance
		/// taken from arg1.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, double arg2)
		{
			return FuzzyCompare(arg1, (decimal)arg2);
		}

		public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, int arg2)
		{
			return FuzzyCompare(arg1, arg2);
		}

		/// <summary>
		/// The date is reduced to its ToOADate double and then to decimal, matching Visit(DateTime,
		/// decimal) with the operands reversed.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, DateTime arg2)
		{
			return FuzzyCompare(arg1, (decimal)arg2.ToOADate());
		}

		public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, decimal arg2)
		{
			return FuzzyCompare(arg1, arg2);
		}

		#endregion

		#region String comparisons - always case insensitive
		/// <summary>
		/// For Empty or Error the test is IsNullOrEmpty, so a null or empty string equals the type
		/// code and any other text ranks above it. Every other type code ranks above all text.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, Core.Values.VariantTypeCode arg1, string arg2)
		{
			switch (arg1)
			{
				case VariantTypeCode.Empty:
				case VariantTypeCode.Error:
					// an empty value compares as the empty string
					if (String.IsNullOrEmpty(arg2))
						return _equalResult;
					return _lessResult;
				default:
					return _greaterResult;
			}
		}

		/// <summary>
		/// Reverse of the overload above: text that is not null or empty is greater than Empty or
		/// Error.
		/// </summary>
		public override TResult VisitSpecial(IRuntimeFunctionContext context, string arg1, Core.Values.VariantTypeCode arg2)
		{
			switch (arg2)
			{
				case VariantTypeCode.Empty:
				case VariantTypeCode.Error:
					// an empty value compares as the empty string
					if (String.IsNullOrEmpty(arg1))
						return _equalResult;
					return _greaterResult;
				// Any other type code sorts above text, so the text is less, as in the numeric
				// cases.
				default:
					return _lessResult;
			}
		}

		/// <summary>
		/// String.Compare with ignoreCase set to true uses the current culture, so "abc" and "ABC"
		/// are equal and the ordering can depend on the culture. A null string sorts before any
		/// non-null one, and two nulls are equal.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, string arg1, string arg2)
		{
			var diff = String.Compare(arg1, arg2, true);
			if (diff < 0)
			{
				return _lessResult;
			}
			else if (diff > 0)
			{
				return _greaterResult;
			}
			return _equalResult;
		}
		#endregion
		#endregion

		#region EnhancedValue to EnhancedValue
		/// <summary>
		/// Each overload in this region wraps the right operand back into a variant and calls
		/// Accept on it with the unwrapped left value and this visitor. The pair is therefore
		/// dispatched again, to the overload that matches the inner type.
		/// </summary>
		public override TResult VisitSpecial(IRuntimeFunctionContext context, EnhancedValue arg1, Core.Values.VariantTypeCode arg2)
		{
			return Variant.Create(arg2).Accept(context, arg1.Value, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, double arg2)
		{
			return Variant.Create(arg2).Accept(context, arg1.Value, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, int arg2)
		{
			return Variant.Create(arg2).Accept(context, arg1.Value, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, string arg2)
		{
			return Variant.Create(arg2).Accept(context, arg1.Value, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, bool arg2)
		{
			return Variant.Create(arg2).Accept(context, arg1.Value, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, Guid arg2)
		{
			return Variant.Create(arg2).Accept(context, arg1.Value, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, DateTime arg2)
		{
			return Variant.Create(arg2).Accept(context, arg1.Value, this);
		}

		/// <summary>
		/// Only the left operand is unwrapped here; arg2 is rewrapped while still enhanced, so
		/// unwrapping it is left to whichever overload the re-dispatch reaches.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, EnhancedValue arg2)
		{
			return Variant.Create(arg2).Accept(context, arg1.Value, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, AppDefinedValue arg2)
		{
			return Variant.Create(arg2).Accept(context, arg1.Value, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, System.Collections.Generic.IEnumerable<Variant> arg2)
		{
			return Variant.Create(arg2).Accept(context, arg1.Value, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, byte[] arg2)
		{
			return Variant.Create(arg2).Accept(context, arg1.Value, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, decimal arg2)
		{
			return Variant.Create(arg2).Accept(context, arg1.Value, this);
		}

		/// <summary>
		/// Error, reference, lambda and array operands are wrapped through
		/// RuntimeVariantTypeServices.Create instead of Variant.Create, but go through the same
		/// Accept re-dispatch as the overloads above.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, CalcValueError arg2)
		{
			return RuntimeVariantTypeServices.Create(arg2).Accept(context, arg1.Value, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, IReference arg2)
		{
			return RuntimeVariantTypeServices.Create(arg2).Accept(context, arg1.Value, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, RuntimeLambda arg2)
		{
			return RuntimeVariantTypeServices.Create(arg2).Accept(context, arg1.Value, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, IValueArray arg2)
		{
			return RuntimeVariantTypeServices.Create(arg2).Accept(context, arg1.Value, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, ICellDataArray arg2)
		{
			return RuntimeVariantTypeServices.Create(arg2).Accept(context, arg1.Value, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, IValueArrayRef arg2)
		{
			return RuntimeVariantTypeServices.Create(arg2).Accept(context, arg1.Value, this);
		}
		#endregion

		#region Simple value to EnhancedValue

		/// <summary>
		/// The overloads here unwrap the right operand instead: they call Accept on arg2.Value with
		/// the left operand and this visitor, leaving the left value as it is.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, EnhancedValue arg2)
		{
			return arg2.Value.Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, bool arg1, EnhancedValue arg2)
		{
			return arg2.Value.Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, EnhancedValue arg2)
		{
			return arg2.Value.Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, EnhancedValue arg2)
		{
			return arg2.Value.Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, EnhancedValue arg2)
		{
			return arg2.Value.Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, EnhancedValue arg2)
		{
			return arg2.Value.Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, double arg1, EnhancedValue arg2)
		{
			return arg2.Value.Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, EnhancedValue arg2)
		{
			return arg2.Value.Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, EnhancedValue arg2)
		{
			return arg2.Value.Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, int arg1, EnhancedValue arg2)
		{
			return arg2.Value.Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, EnhancedValue arg2)
		{
			return arg2.Value.Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, EnhancedValue arg2)
		{
			return arg2.Value.Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1, EnhancedValue arg2)
		{
			return arg2.Value.Accept(context, arg1, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, string arg1, EnhancedValue arg2)
		{
			return arg2.Value.Accept(context, arg1, this);
		}

		/// <summary>
		/// Here the parameter names run the other way: arg2 is the left Variant and arg1 is the
		/// enhanced right operand. The call keeps that order by invoking Accept on arg1.Value with
		/// arg2.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, Variant arg2, EnhancedValue arg1)
		{
			return arg1.Value.Accept(context, arg2, this);
		}

		#endregion


		// comparisons involving an invalid value all defer to the result chosen by the subclass
		#region InvalidValue comparisons
		public override TResult VisitSpecial(IRuntimeFunctionContext context, CalcValueError arg1, Core.Values.VariantTypeCode arg2)
		{
			// Every overload in this region returns this result whatever the other operand is, so
			// a CalcValueError never gets a less, equal or greater outcome here, not even against
			// another CalcValueError.
			return _invalidValueCompareResult;
		}
		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, double arg2)
		{
			return _invalidValueCompareResult;
		}
		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, int arg2)
		{
			return _invalidValueCompareResult;
		}

		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, string arg2)
		{
			return _invalidValueCompareResult;
		}

		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, bool arg2)
		{
			return _invalidValueCompareResult;
		}
		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, Guid arg2)
		{
			return _invalidValueCompareResult;
		}
		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, DateTime arg2)
		{
			return _invalidValueCompareResult;
		}

		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, AppDefinedValue arg2)
		{
			return _invalidValueCompareResult;
		}

		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, IEnumerable<Variant> valueList)
		{
			return _invalidValueCompareResult;
		}

		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, byte[] arg2)
		{
			return _invalidValueCompareResult;
		}
		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, decimal arg2)
		{
			return _invalidValueCompareResult;
		}
		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, CalcValueError arg2)
		{
			return _invalidValueCompareResult;
		}
		// new value types
		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, RuntimeLambda arg2)
		{
			return _invalidValueCompareResult;
		}
		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, IValueArray arg2)
		{
			return _invalidValueCompareResult;
		}
		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, ICellDataArray arg2)
		{
			return _invalidValueCompareResult;
		}
		/// <summary>
		/// The reversed pairings below return the same result, so the outcome does not depend on
		/// which side holds the error.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, double arg1, CalcValueError arg2)
		{
			return _invalidValueCompareResult;
		}

		/// <summary>
		/// A type code, including Empty, paired with an error also yields the invalid result rather
		/// than the zero rule used for numbers.
		/// </summary>
		public override TResult Visit(IRuntimeFunctionContext context, Core.Values.VariantTypeCode arg1, CalcValueError arg2)
		{
			return _invalidValueCompareResult;
		}

		public override TResult Visit(IRuntimeFunctionContext context, int arg1, CalcValueError arg2)
		{
			return _invalidValueCompareResult;
		}

		public override TResult Visit(IRuntimeFunctionContext context, string arg1, CalcValueError arg2)
		{
			return _invalidValueCompareResult;
		}
		public override TResult Visit(IRuntimeFunctionContext context, bool arg1, CalcValueError arg2)
		{
			return _invalidValueCompareResult;
		}
		public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, CalcValueError arg2)
		{
			return _invalidValueCompareResult;
		}
		public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, CalcValueError arg2)
		{
			return _invalidValueCompareResult;
		}

		public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, CalcValueError arg2)
		{
			return _invalidValueCompareResult;
		}

		public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, CalcValueError arg2)
		{
			return _invalidValueCompareResult;
		}

		public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, CalcValueError arg2)
		{
			return _invalidValueCompareResult;
		}
		public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, CalcValueError arg2)
		{
			return _invalidValueCompareResult;
		}
		// new value types
		public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, CalcValueError arg2)
		{
			return _invalidValueCompareResult;
		}
		public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, CalcValueError arg2)
		{
			return _invalidValueCompareResult;
		}
		public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1, CalcValueError arg2)
		{
			return _invalidValueCompareResult;
		}
		#endregion
	}
}
