/*
 * Holds an immutable span with a value and orders spans by start, length, then value.
 */
using System;
using System.Collections.Generic;

namespace Sollavo.Core.Collections.Spans
{
	/// <summary>
	/// A run of positions with one value. Spans order by start, then length, then value.
	/// </summary>
	public class ValueSpan<T> : IValueSpan<T>, IComparable<IValueSpan<T>>, IComparable
	{
		public ValueSpan(int start, int length, T value)
		{
			Start = start;
			Length = length;
			Value = value;
		}

		public int Start { get; }

		public int Length { get; }

		/// <summary>
		/// Inclusive end: start 5 and length 3 give 7; length 0 gives 4.
		/// </summary>
		public int End => Start + Length - 1;

		public T Value { get; }

		public int CompareTo(IValueSpan<T> other)
		{
			// A null span sorts before any span.
			if (other == null)
				return 1;
			var result = Start.CompareTo(other.Start);
			if (result != 0)
				return result;
			result = Length.CompareTo(other.Length);
			if (result != 0)
				return result;
			return Comparer<T>.Default.Compare(Value, other.Value);
		}

		int IComparable.CompareTo(object obj)
		{
			// An object that is not an IValueSpan<T> becomes null and so compares as greater,
			// giving 1.
			return CompareTo(obj as IValueSpan<T>);
		}

		public override string ToString() => "[" + Start + ".." + End + "] " + Value;
	}
}
