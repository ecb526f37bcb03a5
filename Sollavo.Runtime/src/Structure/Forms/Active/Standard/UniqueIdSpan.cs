/*
 * Maps a contiguous run of indices, from MinIndex to MaxIndex, onto consecutive unique ids that
 * start at InitualUniqueId. Callers adjust the run as items are inserted, removed or moved, split
 * it at an index, merge it with an adjoining span, and check whether it has become empty.
 */
namespace Sollavo.Runtime.Structure.Forms.Active.Standard {
    internal class UniqueIdSpan {
        private int _maxIndex;
        private int _minIndex;
        private int _initialUniqueId;

        public UniqueIdSpan(int minIndex, int maxIndex, int initialUniqueId) {
            _minIndex = minIndex;
            _maxIndex = maxIndex;
            _initialUniqueId = initialUniqueId;
        }

        internal int MaxIndex => _maxIndex;
        internal int MinIndex => _minIndex;
        internal int InitualUniqueId => _initialUniqueId;
        internal int NumIndicesInSpan => _maxIndex - _minIndex + 1;
        internal int FinalUniqueId => InitualUniqueId + _maxIndex - _minIndex;

        internal bool ContainsIndex(int idx) {
            return idx >= _minIndex && idx <= _maxIndex;
        }

        /// <summary>
        /// For example, with MinIndex 3 and InitualUniqueId 10, index 4 maps to 4 - 3 + 10 = 11.
        /// The index is not range-checked here.
        /// </summary>
        internal int GetUniqueId(int idx) {
            return idx - _minIndex + _initialUniqueId;
        }

        internal bool ContainsSingleIndex => _minIndex == _maxIndex;

        internal bool CanMergeWith(UniqueIdSpan other) {
            // Both the indices and the ids must continue without a gap. A span 3..5 starting at id
            // 10 ends at id 12, so only a span that starts at index 6 with id 13 can follow it.
            return other.MinIndex == MaxIndex + 1 && other.InitualUniqueId == FinalUniqueId + 1;
        }

        internal void MergeWith(UniqueIdSpan other) {
            // Only the upper bound moves, because the merged span's ids already continue this
            // span's ids.
            _maxIndex = other.MaxIndex;
        }

        internal void RemoveFront() {
            // The first id is dropped and the run shortens by one, so each remaining id moves down
            // one index. With 3..5 starting at id 10, the result is 3..4 starting at id 11.
            ++_initialUniqueId;
            --_maxIndex;
        }

        internal void RemoveBack() {
            --_maxIndex;
        }

        internal void ShiftDown() {
            --_minIndex;
            --_maxIndex;
        }

        internal void ShiftUp() {
            ++_minIndex;
            ++_maxIndex;
        }

        internal void ShiftUpFrontOnly() {
            ++_minIndex;
        }

        internal void Extend() {
            ++_maxIndex;
        }

        internal UniqueIdSpan SplitAt(int idx) {
            // With 3..8 starting at id 10, splitting at 5 returns 5..8 starting at id 12 and
            // leaves this span as 3..4.
            UniqueIdSpan frontSpan = new UniqueIdSpan(idx, _maxIndex, _initialUniqueId + idx - _minIndex);
            _maxIndex = frontSpan.MinIndex - 1;
            return frontSpan;
        }

        /// <summary>
        /// True once the bounds cross, for example after RemoveBack on a span with a single index.
        /// </summary>
        internal bool IsEmpty => _maxIndex < _minIndex;
    }
}
