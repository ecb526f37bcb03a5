/*
 * An abstract visitor that orders two runtime values of the same kind and maps each outcome to one
 * of three results supplied by a subclass. Each value type has its own rule. Strings compare
 * ordinally, false sorts below true, and sequences compare lexicographically. Byte arrays compare
 * by length first. Enhanced and app-defined values compare their parts in turn. Nested values are
 * compared by calling Accept with this same visitor, so every rule applies recursively. Arrays are
 * compared only when the elementwise flag was set at construction, and then go to
 * ElementwiseArrayArray.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.FunctionSupport;
using Sollavo.Runtime.Calculation.Values.Arrays;

namespace Sollavo.Runtime.Calculation.Values
{
	public abstract class ExactValueComparison<TResult> : RuntimeValueCompareBase<TResult>
	{
		protected abstract TResult GreaterResult();
		protected abstract TResult LessResult();
		protected abstract TResult EqualResult();

		/// <summary>
		/// The three abstract result methods run from this base constructor, before any subclass
		/// constructor body. Their overrides must therefore not depend on subclass instance fields.
		/// </summary>
		protected ExactValueComparison(bool elementwiseArray) : base(elementwiseArray)
		{
			_greaterResult = GreaterResult();
			_lessResult    = LessResult();
			_equalResult   = EqualResult();
		}

		/// <summary>
		/// Orders special values by the numeric order of their type codes.
		/// </summary>
		public override TResult VisitSpecial(IRuntimeFunctionContext context, VariantTypeCode arg1, VariantTypeCode arg2)
		{
			if (arg1 < arg2) return _lessResult;
			if (arg1 > arg2) return _greaterResult;
			return _equalResult;
		}

		public override TResult Visit(IRuntimeFunctionContext context, double arg1, double arg2)
		{
			// When either value is NaN, both tests are false and the result is equal. For example,
			// NaN compared with 1.0 gives _equalResult.
			if (arg1 < arg2) return _lessResult;
			if (arg1 > arg2) return _greaterResult;
			return _equalResult;
		}

		public override TResult Visit(IRuntimeFunctionContext context, int arg1, int arg2)
		{
			if (arg1 < arg2) return _lessResult;
			if (arg1 > arg2) return _greaterResult;
			return _equalResult;
		}

		public override TResult Visit(IRuntimeFunctionContext context, string arg1, string arg2)
		{
			// The switch only expects -1, 0 or 1 from the comparison; any other value throws
			// ArgumentOutOfRangeException.
			switch (Math.Sign(string.CompareOrdinal(arg1, arg2)))
			{
				case 0:
					return _equalResult;
				case 1:
					return _greaterResult;
				case -1:
					return _lessResult;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public override TResult Visit(IRuntimeFunctionContext context, bool arg1, bool arg2)
		{
			// Treats true as greater than false, and two equal flags as equal.
			if (arg1) return arg2 ? _equalResult : _greaterResult;
			return arg2 ? _lessResult : _equalResult;
		}

		public override TResult Visit(IRuntimeFunctionContext context, Guid arg1, Guid arg2)
		{
			// Only the outcomes -1, 0 and 1 are mapped. Any other return value throws.
			switch (arg1.CompareTo(arg2))
			{
				case 0:
					return _equalResult;
				case 1:
					return _greaterResult;
				case -1:
					return _lessResult;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public override TResult Visit(IRuntimeFunctionContext context, DateTime arg1, DateTime arg2)
		{
			switch (arg1.CompareTo(arg2))
			{
				case 0:
					return _equalResult;
				case 1:
					return _greaterResult;
				case -1:
					return _lessResult;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public override TResult Visit(IRuntimeFunctionContext context, EnhancedValue arg1, EnhancedValue arg2)
		{
			// Compares the main values first. The extra data decides the order only when the main
			// values are equal.
			TResult result = arg1.Value.Accept(context, arg2.Value, this);
			if (IsEqualResult(result))
				return arg1.ExtraData.Accept(context, arg2.ExtraData, this);
			return result;
		}

		public override TResult Visit(IRuntimeFunctionContext context, AppDefinedValue arg1, AppDefinedValue arg2)
		{
			// The application type number takes priority. The wrapped values are compared only
			// when both numbers match.
			if (arg1.AppTypeNum < arg2.AppTypeNum) return _lessResult;
			if (arg1.AppTypeNum > arg2.AppTypeNum) return _greaterResult;
			return arg1.Value.Accept(context, arg2.Value, this);
		}

		public override TResult Visit(IRuntimeFunctionContext context, IEnumerable<Variant> arg1, IEnumerable<Variant> valueList)
		{
			IEnumerator<Variant> iter1 = arg1.GetEnumerator();
			IEnumerator<Variant> iter2 = valueList.GetEnumerator();
			bool more1 = iter1.MoveNext();
			bool more2 = iter2.MoveNext();
			// Stops at the first unequal pair. If one sequence runs out first, it is the lesser
			// one. For example, [1,2] compared with [1,2,3] matches twice, then more1 is false and
			// more2 is true, so the result is less.
			while (more1 & more2)
			{
				TResult result = iter1.Current.Accept(context, iter2.Current, this);
				if (NotEqualResult(result))
					return result;
				more1 = iter1.MoveNext();
				more2 = iter2.MoveNext();
			}
			if (more1 == more2) return _equalResult;
			if (more1) return _greaterResult;
			return _lessResult;
		}

		public override TResult Visit(IRuntimeFunctionContext context, byte[] arg1, byte[] arg2)
		{
			// Length decides before content. For example, {9} is less than {1,2} because it is
			// shorter. Only arrays of equal length are compared byte by byte.
			int minLen = arg1.Length;
			if (minLen > arg2.Length) return _greaterResult;
			if (minLen < arg2.Length) return _lessResult;
			for (int a = 0; a < minLen; a++)
			{
				if (arg1[a] != arg2[a])
				{
					return arg1[a] > arg2[a] ? _greaterResult : _lessResult;
				}
			}
			return _equalResult;
		}

		public override TResult Visit(IRuntimeFunctionContext context, decimal arg1, decimal arg2)
		{
			switch (arg1.CompareTo(arg2))
			{
				case 0:
					return _equalResult;
				case 1:
					return _greaterResult;
				case -1:
					return _lessResult;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public override TResult Visit(IRuntimeFunctionContext context, CalcValueError arg1, CalcValueError arg2)
		{
			switch (arg1.CompareTo(arg2))
			{
				case 0:
					return _equalResult;
				case 1:
					return _greaterResult;
				case -1:
					return _lessResult;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public override TResult Visit(IRuntimeFunctionContext context, Reference.IReference arg1, Reference.IReference arg2)
		{
			throw new NotImplementedException();
		}

		public override TResult Visit(IRuntimeFunctionContext context, RuntimeLambda arg1, RuntimeLambda arg2)
		{
			throw new NotImplementedException();
		}

		public override TResult Visit(IRuntimeFunctionContext context, IValueArray arg1, IValueArray arg2)
		{
			// Only the elementwise variant can order two arrays.
			if (_elementwiseArray)
			{
				return ElementwiseArrayArray(context, arg1, arg2);
			}

			throw new NotImplementedException();
		}

		public override TResult Visit(IRuntimeFunctionContext context, ICellDataArray arg1, ICellDataArray arg2)
		{
			if (_elementwiseArray)
			{
				// Unwraps both cell-data arrays and compares their value arrays.
				return ElementwiseArrayArray(context, arg1.ValueArray, arg2.ValueArray);
			}

			throw new NotImplementedException();
		}

		public override TResult Visit(IRuntimeFunctionContext context, IValueArrayRef arg1, IValueArrayRef arg2)
		{
			throw new NotImplementedException();
		}
	}
}
