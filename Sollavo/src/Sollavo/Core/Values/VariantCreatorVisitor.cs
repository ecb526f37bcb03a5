/*
 * Rebuilds a Variant from the callbacks that a Variant's Accept makes. Scalars convert straight
 * back to Variant, and the special codes return the shared static instances. Composite values are
 * rebuilt by visiting their inner variants with this same visitor. VariantReader hands it to
 * ReadPackedValue so that decoded values come out as Variants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace Sollavo.Core.Values
{
	public class VariantCreatorVisitor : IVariantVisitor<UnusedType, Variant>
	{
		/// <summary>
		/// Only Unset, Empty, StickyEmpty and FailedMatch are accepted; any other code throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public Variant VisitSpecial(UnusedType unusedContext, VariantTypeCode specialType)
		{

			switch (specialType)
			{
				case VariantTypeCode.Unset:
					return Variant.Unset;
				case VariantTypeCode.Empty:
					return Variant.Empty;
				case VariantTypeCode.StickyEmpty:
					return Variant.StickyEmpty;
				case VariantTypeCode.FailedMatch:
					return Variant.FailedMatch;
				default:
					throw new ArgumentOutOfRangeException(nameof(specialType));
			}
		}


		public Variant Visit(UnusedType unusedContext, double value)
		{
			return value;
		}

		public Variant Visit(UnusedType unusedContext, int value)
		{
			return value;
		}

		public Variant Visit(UnusedType unusedContext, string value)
		{
			return value;
		}

		public Variant Visit(UnusedType unusedContext, bool value)
		{
			return value;
		}

		public Variant Visit(UnusedType unusedContext, Guid value)
		{
			return value;
		}

		public Variant Visit(UnusedType unusedContext, DateTime value)
		{
			return value;
		}

		public Variant Visit(UnusedType unusedContext, EnhancedValue value)
		{
			// Both the value and the extra data are visited recursively, so nested composites are
			// rebuilt to any depth.
			return Variant.Create(EnhancedValue.Create(value.Value.Accept(UnusedType.UnusedValue, this),
				value.ExtraData.Accept(UnusedType.UnusedValue, this)));
		}

		public Variant Visit(UnusedType unusedContext, AppDefinedValue value)
		{
			return Variant.Create(AppDefinedValue.Create(value.AppTypeNum,value.Value.Accept(UnusedType.UnusedValue, this)));
		}

		public Variant Visit(UnusedType unusedContext, IEnumerable<Variant> valueList)
		{
			// Each element is visited in turn, so nested lists come back as nested lists.
			return Variant.Create(valueList.Select(v => v.Accept(UnusedType.UnusedValue, this)));
		}

		public Variant Visit(UnusedType unusedContext, byte[] value)
		{
			return value;
		}

		public Variant Visit(UnusedType unusedContext, decimal value)
		{
			return value;
		}
	}
}
