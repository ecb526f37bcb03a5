/*
 * Records span changes: AddDelta writes ranges into a SpanDeltaList, and Clear empties it and
 * flags WasCleared.
 */
namespace Sollavo.Core.Collections.Spans {
    public class SpansDelta<T> : ISpansDelta<T> {
        private readonly SpanDeltaList<T> _spans = new SpanDeltaList<T>();
        public bool WasCleared { get; private set; } = false;

        public ISpans<T> Deltas => _spans;

        public void AddDelta(int start, int length, T delta) {
            _spans.SetSpan(start, length, delta);
        }

        /// <summary>
        /// The flag is never reset, so deltas added after Clear are replayed after the target is
        /// cleared.
        /// </summary>
        public void Clear() {
            _spans.Clear();
            WasCleared = true;
        }
    }
}
