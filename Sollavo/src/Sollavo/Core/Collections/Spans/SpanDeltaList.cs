/*
 * A span list stored in a private List, merging values the default comparer ranks equal and
 * creating spans through ValueSpan.Create.
 */
using System.Collections.Generic;

namespace Sollavo.Core.Collections.Spans {
    public class SpanDeltaList<T> : SpanList<T> {
        private readonly IList<IValueSpan<T>> _list = new List<IValueSpan<T>>();

        protected override IList<IValueSpan<T>> InternalSpanList => _list;

        /// <summary>
        /// Equality means Comparer&lt;T&gt;.Default.Compare returns 0, not Equals.
        /// </summary>
        protected override bool CanCombineItems(T value1, T value2) {
            return Comparer<T>.Default.Compare(value1, value2) == 0;
        }

        protected override IValueSpan<T> CreateSpan(int start, int length, T value) {
            return ValueSpan.Create(start, length, value);
        }
    }
}
