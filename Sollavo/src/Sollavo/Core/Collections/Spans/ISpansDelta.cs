namespace Sollavo.Core.Collections.Spans
{
	/// <summary>
	/// Changes to spans: whether they were cleared, then the spans set since.
	/// </summary>
	public interface ISpansDelta<T>
	{
		bool WasCleared { get; }

		ISpans<T> Deltas { get; }

		void AddDelta(int start, int length, T delta);

		void Clear();
	}
}
