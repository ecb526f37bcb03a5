/*
 * Builds a ValueSpan with T inferred from the value argument.
 */
namespace Sollavo.Core.Collections.Spans
{
	public static class ValueSpan
	{
		public static IValueSpan<T> Create<T>(int start, int length, T value)
		{
			return new ValueSpan<T>(start, length, value);
		}
	}
}
