namespace Sollavo.Core.Collections.Spans
{
	/// <summary>
	/// A run of positions that share one value.
	/// </summary>
	public interface IValueSpan<out T> : ISpan
	{
		T Value { get; }
	}
}
