/*
 * Extension method that returns a sequence in shuffled order by sorting it on random keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelvoBex.Framework
{
	public static class Extensions
	{

		public static IEnumerable<T> Randomize<T>(this IEnumerable<T> source)
		{
			Random rnd = new Random();
			// OrderBy is deferred, so each enumeration draws fresh keys from rnd and can yield a
			// different order.
			return source.OrderBy<T, int>((item) => rnd.Next());
		}
	}
}
