/*
 * Compares metadata values by key and value, so distinct objects with equal keys and values count
 * as equal.
 */
using System;
using System.Collections.Generic;
using Sollavo.Core.Values;

namespace Sollavo.Core.Metadata
{
	public class MetadataValueEqualityComparer : IEqualityComparer<IMetadataValue>
	{
		#region Implementation of IEqualityComparer<in MetadataValue>

		public static readonly IEqualityComparer<IMetadataValue> Default = new MetadataValueEqualityComparer();

		public bool Equals(IMetadataValue x, IMetadataValue y)
		{
			// Two nulls are equal; a null and a non-null are not.
			if (x == null) return y == null;
			if (y == null) return false;
			return x == y || x.Key.Equals(y.Key) && VariantEqualityComparer.Default.Equals(x.Value, y.Value);
		}

		public int GetHashCode(IMetadataValue obj)
		{
			if (obj == null) return 0;
			unchecked
			{
				// unchecked lets the multiplication by 397 wrap on overflow instead of throwing
				// under checked arithmetic.
				return obj.Key.GetHashCode()*397 ^ obj.Value.GetHashCode();
			}
		}

		#endregion
	}
}
