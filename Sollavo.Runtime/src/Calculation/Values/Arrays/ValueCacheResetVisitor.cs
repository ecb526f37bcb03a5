/*
 * Clears the cached data held by a Variant that is a cell data array, by dispatching through the
 * value's Accept method to the matching Visit overload. Only the ICellDataArray overload does
 * work, by calling ResetCache. An EnhancedValue passes its wrapped value back through the same
 * visitor, so a cell data array under any number of enhancement layers is reset too. Every other
 * kind, including plain value arrays, array references and value lists, is left untouched, and
 * their elements are not visited.
 */
using Sollavo.Core.Values;
using System;
using System.Collections.Generic;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
	public class ValueCacheResetVisitor : IRuntimeValueVisitor<UnusedType, UnusedType>
	{
		public static void Reset( Variant value )
		{
			value.Accept( UnusedType.Value, Visitor );
		}

		/// <summary>
		/// A single instance serves every Reset call, since the visitor keeps no fields.
		/// </summary>
		public static IRuntimeValueVisitor<UnusedType, UnusedType> Visitor = new ValueCacheResetVisitor();

		public UnusedType Visit( UnusedType context, CalcValueError value )
		{
			return UnusedType.Value;
		}

		public UnusedType Visit( UnusedType context, Calculation.Reference.IReference value )
		{
			return UnusedType.Value;
		}

		public UnusedType Visit( UnusedType context, RuntimeLambda value )
		{
			return UnusedType.Value;
		}

		public UnusedType Visit( UnusedType context, IValueArray value )
		{
			return UnusedType.Value;
		}

		public UnusedType Visit( UnusedType context, ICellDataArray value )
		{
			value.ResetCache();
			return UnusedType.Value;
		}

		public UnusedType Visit( UnusedType context, IValueArrayRef value )
		{
			return UnusedType.Value;
		}

		public UnusedType VisitSpecial( UnusedType context, VariantTypeCode specialType )
		{
			return UnusedType.Value;
		}

		public UnusedType Visit( UnusedType context, double value )
		{
			return UnusedType.Value;
		}

		public UnusedType Visit( UnusedType context, int value )
		{
			return UnusedType.Value;
		}

		public UnusedType Visit( UnusedType context, string value )
		{
			return UnusedType.Value;
		}

		public UnusedType Visit( UnusedType context, bool value )
		{
			return UnusedType.Value;
		}

		public UnusedType Visit( UnusedType context, Guid value )
		{
			return UnusedType.Value;
		}

		public UnusedType Visit( UnusedType context, DateTime value )
		{
			return UnusedType.Value;
		}
		
		public UnusedType Visit( UnusedType context, byte[] value )
		{
			return UnusedType.Value;
		}

		public UnusedType Visit( UnusedType context, decimal value )
		{
			return UnusedType.Value;
		}

		public UnusedType Visit( UnusedType context, EnhancedValue value )
		{
			// Unwraps one layer and dispatches again, so nested EnhancedValue wrappers are
			// followed down to the innermost value.
			return value.Value.Accept(UnusedType.Value, this);
		}

		public UnusedType Visit( UnusedType context, AppDefinedValue value )
		{
			return UnusedType.Value;
		}

		public UnusedType Visit( UnusedType context, IEnumerable<Variant> valueList )
		{
			return UnusedType.Value;
		}
	}
}
