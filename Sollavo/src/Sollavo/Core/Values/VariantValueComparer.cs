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
		/// <param name="leftValue"></param>
		/// <param name="rightValueTypeInfo"></param>
		/// <param name="rightValue"></param>
		/// <returns> &lt; 0 if l is less than r, 0 if equal, &gt; 0 if l is more than r</returns>
		private int Compare(VariantTypeInfo leftValueTypeInfo, Variant leftValue, VariantTypeInfo rightValueTypeInfo, Variant rightValue)
		{
			// Type order decides first; for example an Int32 and a Double never compare
			// numerically.
			int comparison = leftValueTypeInfo.CompareTo(rightValueTypeInfo);
			if (comparison != 0)
				return comparison;
			var typeNum = leftValueTypeInfo.TypeNum;
			switch (typeNum)
			{
				case (int)VariantTypeCode.Double:
					return leftValue.ActualValue<double>().CompareTo(rightValue.ActualValue<double>());
				case (int)VariantTypeCode.Int32:
					return leftValue.ActualValue<int>().CompareTo(rightValue.ActualValue<int>());
				case (int)VariantTypeCode.String:
					return leftValue.ActualValue<string>().CompareTo(rightValue.ActualValue<string>());
				case (int)VariantTypeCode.Boolean:
					return leftValue.ActualValue<bool>().CompareTo(rightValue.ActualValue<bool>());
				case (int)VariantTypeCode.Guid:
					return leftValue.ActualValue<Guid>().CompareTo(rightValue.ActualValue<Guid>());
				case (int)VariantTypeCode.DateTime:
					return leftValue.ActualValue<DateTime>().CompareTo(rightValue.ActualValue<DateTime>());
				case (int)VariantTypeCode.Decimal:
					return leftValue.ActualValue<decimal>().CompareTo(rightValue.ActualValue<decimal>());
				case (int)VariantTypeCode.ByteArray:
					return CompareTo(leftValue.ActualValue<byte[]>(), rightValue.ActualValue<byte[]>());
				case (int)VariantTypeCode.ValueList:
					return CompareTo(leftValue.ActualValue<IEnumerable<Variant>>(), rightValue.ActualValue<IEnumerable<Variant>>());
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
