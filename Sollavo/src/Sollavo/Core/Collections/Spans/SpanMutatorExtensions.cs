using System;
using System.Linq;

namespace Sollavo.Core.Collections.Spans {
    public static class SpanMutatorExtensions {
        /// <summary>
        /// Applies given delta to the up-to-date version of the SpanList with the deltaConverter translating
        /// the from the delta type to the type of spans
        /// </summary>
        public static void ApplyDelta<T, TDelta>(this ISpans<T> spans, ISpansDelta<TDelta> delta,
            Func<TDelta, T> deltaConverter) {
            // The clear runs first so the recorded spans are laid over an emptied list rather than
            // over stale values.
            if (delta.WasCleared) {
                spans.Clear();
            }

            foreach (var changedSpan in delta.Deltas.Spans) {
                spans.SetSpan(changedSpan.Start, changedSpan.Length, deltaConverter(changedSpan.Value));
            }
        }

        /// <summary>
        /// Inserts given number of spots into the middle of the given Spans using the default value given by the
        /// Spans in the location the insertion is taking place
        /// </summary>
        public static void InsertAndExtendSpan<T>(this ISpans<T> spans, int start, int length) {
            // With no spans there is no value to extend, so nothing is inserted.
            if (spans.SpanCount is 0) {
                return;
            }

            // Clamps start into 0..End so an out-of-range position extends the last or first span.
            if (start > spans.End) {
                start = spans.End;
            }

            if (start < 0) {
                start = 0;
            }

            // Snapshot taken because SetSpan rewrites the live span list during the loop.
            var spanCopy = spans.Spans.ToList();
            var hasInserted = false;

            foreach (var span in spanCopy) {
                if (span.Contains(start)) {
                    // The span holding start grows by length and keeps its value; e.g. a span at 2
                    // of length 3 with length 4 inserted becomes 2..8.
                    spans.SetSpan(span.Start, span.Length + length, span.Value);
                    hasInserted = true;
                } else if (hasInserted) {
                    // Spans after the insertion point are shifted right by length.
                    spans.SetSpan(span.Start + length, span.Length, span.Value);
                }
            }
        }
    }
}
