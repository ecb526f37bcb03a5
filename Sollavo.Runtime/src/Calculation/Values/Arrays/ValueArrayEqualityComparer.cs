/*
 * Compares value arrays by content. The same reference is always equal. Otherwise the versions and
 * ranges must match, and then each positioned item must have an equal position and a value equal
 * under VariantEqualityComparer. Hash codes come from the object's own GetHashCode.
 */
using Sollavo.Core.Matrix;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.Values.Arrays
{
	public class ValueArrayEqualityComparer : IEqualityComparer<IValueArray>
	{
		public static IEqualityComparer<IValueArray> Default = new ValueArrayEqualityComparer();

		public bool Equals(IValueArray x, IValueArray y)
		{
			if (ReferenceEquals(x, y))
			{
				return true;
			}

			if (x.Version != y.Version)
			{
				return false;
			}

			if (x.Range != y.Range)
			{
				return false;
			}

			var items = x.ItemsWithPosition();
			var theirItems = y.ItemsWithPosition();
			return items.SequenceEqual(theirItems, ItemsAreEqual);
		}

		private bool ItemsAreEqual(Core.Matrix.IItemWithMatrixPos<Variant> left, Core.Matrix.IItemWithMatrixPos<Variant> right)
		{
			return left.Position == right.Position &&
				   VariantEqualityComparer.Default.Equals(left.Item, right.Item);
		}

		public int GetHashCode(IValueArray obj)
		{
			return obj.GetHashCode();
		}
	}
}
