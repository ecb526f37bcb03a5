using System;
using System.Collections.Generic;

namespace Sollavo.Core
{
	public static class ListExtensions
	{
		public static void SwapValues<T>(this IList<T> list, int index1, int index2)
		{
			var value = list[index1];
			list[index1] = list[index2];
			list[index2] = value;
		}

		/// <summary>
		/// One item picked at random; an empty list throws.
		/// </summary>
		public static T RandomlyChoose<T>(this IList<T> list, Random rnd)
		{
			if (list.Count == 0)
				throw new InvalidOperationException("Cannot choose from an empty list.");
			return list[rnd.Next(list.Count)];
		}
	}
}
