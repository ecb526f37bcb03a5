/*
 * An index slice over 1-based positions from start to end with a stride, where negative bounds
 * count back from the end of the target. SliceType reports SimpleRange for an ascending stride-1
 * range and Set otherwise, and callers then use Range or Indices to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
	public class RangeSlice : ISlice
	{
		readonly int _start;
		readonly int _end;
		readonly int _stride;

		public RangeSlice(int start, int end, int stride = 1)
		{
			_start = start;
			_end = end;
			_stride = stride;
		}

		public SliceType SliceType(int targetLength)
		{
			// A negative bound is normalized against the target: with targetLength 5, -1 becomes 5
			// and -2 becomes 4. Equal bounds give Set, not SimpleRange.
			int start = _start < 0 ? targetLength + _start + 1 : _start;
			int end = _end < 0 ? targetLength + _end + 1 : _end;
			bool isSimpleRange = start < end && _stride == 1;
			return isSimpleRange ? FunctionSupport.SliceType.SimpleRange : FunctionSupport.SliceType.Set;
		}

		public int Index(int targetLength, ref bool gotError)
		{
			int start = _start < 0 ? targetLength + _start + 1 : _start;
			gotError = gotError | ((start < 1) || (start > targetLength));
			return start;
		}

		public int Range(int targetLength, out int count, ref bool gotError)
		{
			int start = _start < 0 ? targetLength + _start + 1 : _start;
			int end = _end < 0 ? targetLength + _end + 1 : _end;
			gotError = gotError | ((start < 1) || (end > targetLength));
			// The count is inclusive, so start 2 and end 4 give 3.
			count = (end - start) + 1;
			return start;
		}

		public IEnumerable<int> Indices(int targetLength, Func<string, int> resolveName, ref bool gotError)
		{
			int start = _start < 0 ? targetLength + _start + 1 : _start;
			int end = _end < 0 ? targetLength + _end + 1 : _end;
			// A stride below 1 is rejected with no indices; descending order comes from start
			// being greater than end instead.
			if (_stride < 1)
			{
				gotError = true;
				return Enumerable.Empty<int>();
			}

			List<int> indexes = new List<int>();
			if (start <= end)
			{
				gotError = gotError | (start < 1) || (end > targetLength);
				if (!gotError)
				{
					for (int index = start; index <= end; index += _stride)
					{
						indexes.Add(index);
					}
				}
			}
			else
			{
				gotError = gotError | (end < 1) || (start > targetLength);
				if (!gotError)
				{
					// This loop walks downward, so target 5, start 5, end 1 and stride 2 give 5,
					// 3, 1. Any bounds error leaves the list empty.
					for (int index = start; index >= end; index -= _stride)
					{
						indexes.Add(index);
					}
				}
			}

			return indexes;
		}

		public Variant Lambda =>
			throw new NotSupportedException();
	}
}
