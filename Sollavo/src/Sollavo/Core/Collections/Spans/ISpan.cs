namespace Sollavo.Core.Collections.Spans
{
	/// <summary>
	/// A run of positions; End is the last position in it, so an empty span has End Start - 1.
	/// </summary>
	public interface ISpan
	{
		int Start { get; }

		int Length { get; }

		int End { get; }
	}
}
