/*
 * An index slice backed by a lambda rather than by positions: SliceType reports Lambda when built
 * for a single item and LambdaSet otherwise, and only the Lambda property carries data. Index,
 * Range and Indices throw NotSupportedException, so callers must branch on SliceType before using
 * them.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
	public class LambdaSlice : ISlice
	{
		readonly Variant _lambda;
		readonly bool _returnSingleItem;

		public LambdaSlice(bool returnSingleItem, Variant lambda)
		{
			_returnSingleItem = returnSingleItem;
			_lambda = lambda;
		}

		public SliceType SliceType(int targetLength)
		{
			return _returnSingleItem ? FunctionSupport.SliceType.Lambda : FunctionSupport.SliceType.LambdaSet;
		}

		public int Index(int targetLength, ref bool gotError)
		{
			throw new NotSupportedException();
		}

		public int Range(int targetLength, out int count, ref bool gotError)
		{
			throw new NotSupportedException();
		}

		public IEnumerable<int> Indices(int targetLength, Func<string, int> resolveName, ref bool gotError)
		{
			throw new NotSupportedException();
		}

		public Variant Lambda => _lambda;
	}
}
