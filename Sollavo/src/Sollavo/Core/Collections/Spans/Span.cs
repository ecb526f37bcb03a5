namespace Sollavo.Core.Collections.Spans
{
	public struct Span : ISpan
	{
		public Span(int start, int length)
		{
			Start = start;
			Length = length;
		}

		public int Start { get; }

		public int Length { get; }

		public int End => Start + Length - 1;

		/// <summary>
		/// The span from start to end, both included.
		/// </summary>
		public static Span FromStartEnd(int start, int end)
		{
			return new Span(start, end - start + 1);
		}

		public override string ToString() => "[" + Start + ".." + End + "]";
	}
}
