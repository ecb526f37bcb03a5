/*
 * Assigns a stable unique id to each index in a fixed range while indexes are inserted and
 * deleted, storing runs of consecutive indexes as spans. Ids come from a counter that only grows,
 * so an index created by an insert, or appended after a delete, gets an id never handed out
 * before. Deletes and inserts first split a span so the target index starts one, adjust that span
 * and the spans after it, then drop empty spans; inserts also merge adjacent spans that allow it.
 */
using System;

namespace Sollavo.Runtime.Structure.Forms.Active.Standard
{
    public class UniqueIdSpans
    {
        private readonly int _maxIndex;
        private readonly int _minIndex;
        private int _nextUniqueId;
        private readonly System.Collections.Generic.List<UniqueIdSpan> _spans = new System.Collections.Generic.List<UniqueIdSpan>();

        /// <summary>
        /// Starts with one span over the whole range with ids from 1, e.g. minIndex 1 and maxIndex
        /// 5 map to ids 1 to 5 and the counter moves to 6.
        /// </summary>
        public UniqueIdSpans(int minIndex, int maxIndex)
        {
            _minIndex = minIndex;
            _maxIndex = maxIndex;
            _nextUniqueId = 1;
            _spans.Add(new UniqueIdSpan(minIndex, maxIndex, _nextUniqueId));
            _nextUniqueId += maxIndex - minIndex + 1;
        }

        public int MinIndex => _minIndex;
        public int MaxIndex => _maxIndex;

        /// <summary>
        /// True only when the spans start at MinIndex, end at MaxIndex, follow each other with no
        /// gap or overlap, and none is empty, e.g. [1-3][4-5] for the range 1 to 5.
        /// </summary>
        public bool AreSpansConsistent
        {
            get
            {
                if (_spans[0].MinIndex != _minIndex)
                {
                    return false;
                }
                if (_spans[_spans.Count - 1].MaxIndex != _maxIndex)
                {
                    return false;
                }
                for (var i = 0; i < _spans.Count - 1; i++)
                {
                    if (_spans[i].MaxIndex != _spans[i + 1].MinIndex - 1)
                    {
                        return false;
                    }
                }
                for (var i = 0; i < _spans.Count; i++)
                {
                    if (_spans[i].IsEmpty)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Linear scan; the first span containing idx supplies the id, and an index outside every
        /// span throws.
        /// </summary>
        public int GetUniqueId(int idx)
        {
            foreach (var t in _spans)
            {
                if (t.ContainsIndex(idx))
                {
                    return t.GetUniqueId(idx);
                }
            }
            throw new IndexOutOfRangeException("GetUniqueId index out of range");
        }

        private void ShiftSpansDown(int spanIndex)
        {
            for (var i = spanIndex; i < _spans.Count; i++)
            {
                _spans[i].ShiftDown();
            }
        }

        private void ShiftSpansUp(int spanIndex)
        {
            for (var i = spanIndex; i < _spans.Count - 1; i++)
            {
                _spans[i].ShiftUp();
            }
            _spans[_spans.Count - 1].ShiftUpFrontOnly();
        }

        /// <summary>
        /// Called after each delete to cover one more index at the end: the last span is extended
        /// when the counter's next id follows its final id, otherwise a one-index span with that id
        /// is added after it.
        /// </summary>
        private void AddIndexToEnd()
        {
            var lastSpan = _spans[_spans.Count -1];
            if (_nextUniqueId == lastSpan.FinalUniqueId + 1)
            {
                lastSpan.Extend();
            }
            else
            {
                _spans.Add(new UniqueIdSpan(lastSpan.MaxIndex + 1, lastSpan.MaxIndex + 1, _nextUniqueId));
            }
            _nextUniqueId++;
        }

        /// <summary>
        /// Does nothing when idx already begins its span or lies in no span; otherwise the part
        /// split off is inserted right after the original.
        /// </summary>
        private void SplitAt(int idx)
        {
            for (var i = 0; i < _spans.Count; i++)
            {
                var span = _spans[i];
                if (span.ContainsIndex(idx))
                {
                    if (span.MinIndex == idx)
                    {
                        return;
                    }
                    var oldSpan = span.SplitAt(idx);
                    _spans.Insert(i + 1, oldSpan);
                    return;
                }
            }
        }

        public void DeleteIndex(int idx)
        {
            for (var i = 0; i < _spans.Count; i++)
            {
                var s = _spans[i];
                if (s.ContainsIndex(idx))
                {
                    if (idx == s.MinIndex)
                    {
                        s.RemoveFront();
                        ShiftSpansDown(i + 1);
                        AddIndexToEnd();
                        break;
                    }
                    if (idx == s.MaxIndex)
                    {
                        s.RemoveBack();
                        ShiftSpansDown(i + 1);
                        AddIndexToEnd();
                        break;
                    }
                    // idx lies inside a span, so the span is split first and the call retried to
                    // reach a boundary branch.
                    SplitAt(idx);
                    DeleteIndex(idx);
                    return;
                }
            }
            // Spans emptied by removing their only index are dropped here.
            _spans.RemoveAll(s => s.IsEmpty);
        }

        public void InsertIndex(int idx)
        {
            for (var i = 0; i < _spans.Count; i ++)
            {
                var span = _spans[i];
                if (span.ContainsIndex(idx))
                {
                    // The shifted spans leave idx for a one-index span with a fresh id, inserted
                    // in front of them.
                    if (idx == span.MinIndex)
                    {
                        ShiftSpansUp(i);
                        _spans.Insert(i, new UniqueIdSpan(idx, idx, _nextUniqueId));
                        _nextUniqueId++;
                        break;
                    }
                    SplitAt(idx);
                    InsertIndex(idx);
                    return;
                }
            }
            _spans.RemoveAll(s => s.IsEmpty);
            MergeAdjacent();
        }

        private void MergeAdjacent()
        {
            // After each merge the scan restarts at the merged span, since the list has shrunk;
            // the loop ends after a pass with no merge.
            var walkStart = 0;
            var keepGoing = true;
            while (keepGoing)
            {
                keepGoing = false;
                for (var i = walkStart; i < _spans.Count - 1; i++)
                {
                    var thisSpan = _spans[i];
                    var nextSpan = _spans[i + 1];
                    if (thisSpan.CanMergeWith(nextSpan))
                    {
                        thisSpan.MergeWith(nextSpan);
                        _spans.RemoveAt(i + 1);
                        walkStart = i;
                        keepGoing = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes every span, leaving no index covered, so GetUniqueId then throws for any index.
        /// </summary>
        public void Clear()
        {
            _spans.Clear();
        }
    }
}
