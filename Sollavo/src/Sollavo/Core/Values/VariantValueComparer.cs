using System;
using System.Collections.Generic;
using Sollavo.Core.Collections;

namespace Sollavo.Core.Values
{
	/// <summary>
	/// Orders variants first by type number, then by value, so values of different types never
	/// compare by content.
	/// </summary>
	public class VariantValueComparer : IComparer<Variant, Variant>
	{
		/// <summary>  
		/// Compare the values of the two variants
		/// </summary>
		/// <param name="leftValueTypeInfo"></param>
		/// <param name="lrv"></param>
		/// <param name="rightValueTypeInfo"></param>
		/// <param name="rrv"></param>
		/// <returns> &lt; 0 if l is less than r, 0 if equal, &gt; 0 if l is more than r</returns>
		private int Compare(VariantTypeInfo leftValueTypeInfo, Variant lrv, VariantTypeInfo rightValueTypeInfo, Variant rrv)
		{
			// Type order decides first; for example an Int32 and a Double never compare
			// numerically.
			int comparison = leftValueTypeInfo.CompareTo(rightValueTypeInfo);
			if (comparison != 0)
				return comparison;
			var wrapping = leftValueTypeInfo.TypeNum;
			switch (wrapping)
			{
				case (int)VariantTypeCode.Double:
					return lrv.ActualValue<double>().CompareTo(rrv.ActualValue<double>());
				case (int)VariantTypeCode.Int32:
					return lrv.ActualValue<int>().CompareTo(rrv.ActualValue<int>());
				case (int)VariantTypeCode.String:
					return lrv.ActualValue<string>().CompareTo(rrv.ActualValue<string>());
				case (int)VariantTypeCode.Boolean:
					return lrv.ActualValue<bool>().CompareTo(rrv.ActualValue<bool>());
				case (int)VariantTypeCode.Guid:
					return lrv.ActualValue<Guid>().CompareTo(rrv.ActualValue<Guid>());
				case (int)VariantTypeCode.DateTime:
					return lrv.ActualValue<DateTime>().CompareTo(rrv.ActualValue<DateTime>());
				case (int)VariantTypeCode.Decimal:
					return lrv.ActualValue<decimal>().CompareTo(rrv.ActualValue<decimal>());
				case (int)VariantTypeCode.ByteArray:
					return CompareTo(lrv.ActualValue<byte[]>(), rrv.ActualValue<byte[]>());
				case (int)VariantTypeCode.ValueList:
					return CompareTo(lrv.ActualValue<IEnumerable<Variant>>(), rrv.ActualValue<IEnumerable<Variant>>());
				case (int)VariantTypeCode.Empty:
				case (int)VariantTypeCode.StickyEmpty:
				// All empty and unset kinds count as equal to each other within the same type.
				case (int)VariantTypeCode.Unset:
					return 0;
				case (int)VariantTypeCode.EnhancedValue:
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Lists compare item by item with the same rules, recursing through nested lists.
		/// </summary>
		private int CompareTo(IEnumerable<Variant> leftList, IEnumerable<Variant> rightList)
		{
			return leftList.SequenceCompare(rightList, Compare);
		}

		/// <summary>  
		/// Compare the group of the two variants.
		/// This controls which variants should be compared at all.  
		/// </summary>
		/// <param name="left"></param>
		/// <param name="right"></param>
		/// <returns> &lt; 0 if l is less than r, 0 if equal, &gt; 0 if l is more than r</returns>
		public int Compare(Variant left, Variant right)
		{
			var lt = left.GetValueType();
			var rt = right.GetValueType();

			return Compare(lt, left, rt, right);
		}

		private static int CompareTo(byte[] left, byte[] right)
		{
			// Shorter arrays sort first regardless of content; bytes are compared only when
			// lengths match.
			int comparison = left.Length.CompareTo(right.Length);
			if (comparison != 0)
				return comparison;
            return left.SequenceCompare(right, ( l, r ) => l.CompareTo(r));
		}
	}
}
