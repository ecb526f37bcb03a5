/*
 * Reference kinds share value equality: two references are equal when their ReferenceType matches
 * and their ToString text is identical. The hash comes from that same text, so equal references
 * always hash alike. The comparer adds null handling on top of this equality so references can be
 * used as keys in hashed collections.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

using Sollavo.Runtime.Calculation.Values;
using Sollavo.Core.Matrix;

namespace Sollavo.Runtime.Calculation.Ast
{
	public abstract class AstReference : IEquatable<AstReference>
	{
		/// <summary>
		/// Defaults to -1; nothing in this class changes it.
		/// </summary>
		public int CachingIndex = -1;

		public abstract AstReferenceType ReferenceType { get; }

		public abstract XElement ToXml();

		public bool Equals(AstReference other)
		{
			if (ReferenceType != other.ReferenceType)
				return false;

			return ToString().Equals(other.ToString());
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}
	}


	public class AstReferenceEqualityComparer : IEqualityComparer<AstReference>
	{
		public static readonly IEqualityComparer<AstReference> Default = new AstReferenceEqualityComparer();

		public bool Equals(AstReference x, AstReference y)
		{
			if (ReferenceEquals(x, y))
				return true;

			if (x == null || y == null)
				return false;

			return x.Equals(y);
		}

		public int GetHashCode(AstReference obj)
		{
			return obj.GetHashCode();
		}
	}
}
