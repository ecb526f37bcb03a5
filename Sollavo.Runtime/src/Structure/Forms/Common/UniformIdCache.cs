/*
 * Stores a set of uniform ids as a tree keyed by segment and gives each stored id a 1-based
 * integer index. Callers add ids while the cache is open. Freeze, called directly or through
 * WriteCache, GetAllBytes or the diagnostics list, then numbers the leaves depth-first, child
 * levels before each level's own leaves, and sorts the flat leaf list so a leaf's position equals
 * its index. ReadCache rebuilds the same tree from a binary stream and numbers leaves in stream
 * order, which follows the same traversal as Freeze. Once frozen, Add throws, while GetId and
 * GetIndexOfUniformId translate between ids and indices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core.IO;
using Sollavo.Runtime;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    /// <summary>
    /// An id's ancestor segments become nested CacheLevel nodes below the root, and its own last
    /// segment becomes a CacheLeaf in the deepest of those levels, so ids sharing a prefix share
    /// levels.
    /// </summary>
    public class UniformIdCache : IUniformIdCache
    {
        #region Fields

        private const int StartingIndexValue = 0;

        /// <summary>
        /// The root level has no segment and no uniform id; leaves directly under it come from ids
        /// with no parent.
        /// </summary>
        private readonly CacheLevel _root = new CacheLevel(null, null);

        /// <summary>
        /// Flat list of every leaf in creation order; UpdateIndex replaces it with a list sorted by
        /// CacheIndex, which GetId indexes into directly.
        /// </summary>
        private IList<CacheLeaf> _leaves = new List<CacheLeaf>();

        /// <summary>
        /// Indicates if the cache has been frozen, e.g. no new items may be added.
        /// </summary>
        private bool _frozen;

        /// <summary>
        /// Cache hit count for debugging purposes.
        /// </summary>
        private int _hitCount;

        /// <summary>
        /// Next zero-based index to hand out; Freeze and ReadCache advance it once per leaf.
        /// </summary>
        private int _nextLeafIndex;

        #endregion

        #region Properties

        private IList<CacheLeaf> Leaves
        {
            get { return _leaves; }
        }

        #endregion

        #region Methods

        public int? Add(IUniformId id)
        {
            if (_frozen)
                throw new Exception("UniformIdCache has been frozen - items may no longer be added.");
            if (id == null)
                return null;
            // Leaves created while the cache is open still have CacheIndex -1, so for a new or
            // existing id this returns 0; the final index comes from GetIndexOfUniformId after
            // Freeze.
            return _root.Add(this, id, false).CacheIndex + 1;
        }

        public int? Add(IReference reference)
        {
            // Each of the four reference kinds carries a uniform id. Any other value throws.
            switch (reference.ReferenceType)
            {
                case ReferenceType.Simple:
                case ReferenceType.Indirect:
                case ReferenceType.MatrixCell:
                case ReferenceType.MatrixRange:
                    return Add(reference.ReferenceUniformId);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Provides an instance of IUniformId for the given index value.  This
        /// implementation converts the cache index value to a zero-based value
        /// and looks up the IUniformId instance from a list of leaf items.
        /// </summary>
        /// <param name="index">Cache index (>0). </param>
        public IUniformId GetId(int index)
        {
            // Indices below 1 yield null; an index beyond the leaf count throws from the list
            // indexer.
            if (index < 1)
                return null;
            // Converts to the zero-based list position, relying on UpdateIndex having put
            // CacheIndex i at position i, e.g. index 3 reads _leaves[2].
            index--;
            return _leaves[index].UniformId;
        }

        /// <summary>
        /// Looks up without adding: the walk runs with findOnly, so a segment missing at any depth
        /// gives a null leaf and the call throws instead of growing a frozen tree.
        /// </summary>
        public int GetIndexOfUniformId(IUniformId uniformId)
        {
            if (!_frozen)
                throw new Exception("Cache must be Frozen() before retrieving index values for IUniformId instances.");
            var leaf = _root.Add(this, uniformId, true);

            // Index of the first leaf is 1 (root index is 0)
            if (leaf == null)
                throw new InvalidOperationException("UniformIdCache not current!");
            return leaf.CacheIndex + 1;
        }

        /// <summary>
        /// Read the cache leaves from the given data, which should start
        /// with the cache.
        /// </summary>
        public void ReadCache(byte[] data)
        {
            using (var reader = new BinaryReader(new MemoryStream(data)))
                ReadCache(reader);
        }

        /// <summary>
        /// Rebuilds levels and leaves from the reader; the cache ends frozen, so further Add calls
        /// throw.
        /// </summary>
        public void ReadCache(BinaryReader reader)
        {
            _nextLeafIndex = StartingIndexValue;
            // The root carries no segment in the stream, hence false; the axis argument is not
            // used for it.
            _root.ReadCacheLevel(reader, this, false, 0);
            // Leaves were numbered as they were created, so sorting keeps position and index
            // aligned.
            UpdateIndex();
            _frozen = true;
        }

        /// <summary>
        /// Freezing first gives every leaf its index before serializing, and the stream order then
        /// matches the order in which a later ReadCache assigns indices.
        /// </summary>
        public void WriteCache(BinaryWriter writer)
        {
            Freeze();
            _root.WriteCacheLevel(writer, false);
        }

        /// <summary>
        /// Repeated calls return early, so indices stay stable once assigned.
        /// </summary>
        public void Freeze()
        {
            if (_frozen)
                return;

            // E.g. a root with child level A holding leaves x and y, plus its own leaf z, gives x
            // 0, y 1, z 2 when enumerated in that order, so GetId(3) returns z.
            _root.Freeze(ref _nextLeafIndex);
            UpdateIndex();
            _frozen = true;
        }

        /// <summary>
        /// Serializes the cache into a byte array; as a side effect the cache becomes frozen.
        /// </summary>
        public byte[] GetAllBytes()
        {
            using (var stream = new MemoryStream())
            {
                var writer = new BinaryWriter(stream);
                WriteCache(writer);
                // Flushes so all written data is in the memory stream before its bytes are taken.
                writer.Flush();
                return stream.GetBytes();
            }
        }

        /// <summary>
        /// Used primarily for diagnostics.
        /// </summary>
        public IList<Tuple<IUniformId, int, int>> GetIdsWithIndexAndLeafPosition()
        {
            // Freezing first sorts the list, so each tuple's second item, the position, equals its
            // third item, the CacheIndex.
            Freeze();
            var result = new List<Tuple<IUniformId, int, int>>();
            for (var i = 0; i < _leaves.Count; i++)
            {
                var leaf = _leaves[i];
                result.Add(Tuple.Create((IUniformId) leaf.UniformId, i, leaf.CacheIndex));
            }
            return result;
        }

        /// <summary>
        /// Freeze and ReadCache hand out contiguous values from 0, so after sorting every leaf sits
        /// at the position equal to its index.
        /// </summary>
        private void UpdateIndex()
        {
            // Order leaves by their cache index values - our sequence no longer corresponds to entries.
            _leaves = _leaves.OrderBy(v => v.CacheIndex).ToList();
        }

        /// <summary>
        /// Writes the canonical string of each leaf id to the named file, one per line in index
        /// order; this freezes the cache through GetIdsWithIndexAndLeafPosition.
        /// </summary>
        private void Dump(string fileName)
        {
            var lines = new List<string>();
            foreach (var entry in GetIdsWithIndexAndLeafPosition())
            {
                var id = entry.Item1;
                lines.Add(id.ToCanonicalString());
            }
            File.WriteAllLines(fileName, lines);
        }

        /// <summary>
        /// Counts lookups that found an existing leaf, from both Add and GetIndexOfUniformId.
        /// </summary>
        private void IncHitCount()
        {
            _hitCount++;
        }

        // Factory method for CacheLeaf instances
        private CacheLeaf CreateLeaf(CacheLevel cacheLevel, IUniformIdSegment segment, bool assignIndex)
        {
            // Every leaf, whether added or read, is registered in the flat list so GetId can reach
            // it.
            var leaf = new CacheLeaf(cacheLevel, segment);
            Leaves.Add(leaf);
            // ReadCacheLevel passes true, numbering leaves in the order they are read; AddLeaf
            // passes false and leaves numbering to Freeze.
            if (assignIndex)
                leaf.Freeze(ref _nextLeafIndex);
            return leaf;
        }

        #endregion

        /// <summary>
        /// One stored id: the parent level's id plus the final segment, with an index assigned at
        /// freeze or read time.
        /// </summary>
        private class CacheLeaf
        {
            #region Fields

            public readonly PortableId UniformId;
            private readonly CacheLevel _parent;
            /// <summary>
            /// -1 marks a leaf not yet numbered.
            /// </summary>
            private int _cacheIndex = -1;

            #endregion

            public CacheLeaf(CacheLevel parent, IUniformIdSegment segment)
            {
                _parent = parent;
                // A leaf under the root gets a PortableId whose parent is the root's null id.
                UniformId = new PortableId(_parent._uniformId, segment);
            }

            #region Properties

            public int CacheIndex
            {
                get { return _cacheIndex; }
            }

            #endregion

            #region Methods

            /// <summary>
            /// Takes the current counter value and advances it, e.g. nextIndex 4 gives this leaf 4
            /// and leaves the counter at 5.
            /// </summary>
            public void Freeze(ref int nextIndex)
            {
                _cacheIndex = nextIndex++;
            }

            /// <summary>
            /// Only the segment value is written; the axis id is written once for the whole group
            /// by the owning level.
            /// </summary>
            public void WriteCacheLeaf(BinaryWriter writer)
            {
                UniformId.Segment.Axis.WriteValue(writer, UniformId.Segment.Value);
            }

            #endregion
        }

        /// <summary>
        /// One tree node standing for an ancestor id; child levels and leaves live in separate
        /// dictionaries, each created on first use, so the same segment can appear in both.
        /// </summary>
        private class CacheLevel
        {
            #region Fields

            /// <summary>
            /// Shared by every dictionary so that segments are matched by this comparer's equality.
            /// </summary>
            private static readonly UniformIdSegmentEqualityComparer Comparer = new UniformIdSegmentEqualityComparer();

            private readonly CacheLevel _parent;
            /// <summary>
            /// Full id of this level; null for the root and, for levels built from a stream, until
            /// ReadCacheLevel reads the segment.
            /// </summary>
            internal PortableId _uniformId;

            private Dictionary<IUniformIdSegment, CacheLevel> _children;

            private Dictionary<IUniformIdSegment, CacheLeaf> _leaves;

            #endregion

            public CacheLevel(CacheLevel parent, IUniformIdSegment segment)
            {
                _parent = parent;
                if (segment != null)
                    _uniformId = new PortableId(_parent != null ? _parent._uniformId : null, segment);
            }

            /// <summary>
            /// Walks from the top-most ancestor down, creating missing levels unless findOnly, then
            /// finds or creates the leaf for the id's last segment in the deepest level; with
            /// findOnly a missing level or leaf yields null.
            /// </summary>
            public CacheLeaf Add(UniformIdCache cache, IUniformId id, bool findOnly)
            {
                if (id.Parent != null)
                {
                    var parent = AddParent(id.Parent, findOnly);
                    if (findOnly && parent == null)
                        return null;
                    return parent.AddLeaf(cache, id.Segment, findOnly);
                }
                return AddLeaf(cache, id.Segment, findOnly);
            }

            /// <summary>
            /// Depth first: all child subtrees are numbered before this level's own leaves, each
            /// set grouped by axis id so entries on the same axis get consecutive indices.
            /// </summary>
            public void Freeze(ref int nextIndex)
            {
                if (_children != null)
                {
                    foreach (var axisList in _children.Values.GroupBy(level => level._uniformId.Segment.Axis.AxisId)
                        .ToArray())
                        foreach (var child in axisList.ToArray())
                            child.Freeze(ref nextIndex);
                }
                if (_leaves != null)
                {
                    foreach (var axisList in _leaves.Values.GroupBy(level => level.UniformId.Segment.Axis.AxisId)
                        .ToArray())
                        foreach (var leaf in axisList.ToArray())
                            leaf.Freeze(ref nextIndex);
                }
            }

            /// <summary>
            /// Reads one level in the layout WriteCacheLevel produces; axisId is the axis of this
            /// level's own segment, taken from the parent's group header.
            /// </summary>
            public void ReadCacheLevel(BinaryReader reader, UniformIdCache cache, bool readLevelSegment, int axisId)
            {
                // The segment must be set before children and leaves are read, because their ids
                // are built from this level's _uniformId.
                if (readLevelSegment)
                    _uniformId = new PortableId(_parent != null ? _parent._uniformId : null,
                                                ReadUniformIdSegment(reader, axisId));

                // Layout: child axis count, then per axis its id, entry count and each child level
                // recursively; then the same for leaves, whose entries are bare segment values.
                var childAxisCount = reader.Read7BitEncodedUInt();
                if (childAxisCount > 0)
                {
                    _children = new Dictionary<IUniformIdSegment, CacheLevel>(Comparer);
                    for (var i = 0; i < childAxisCount; i++)
                    {
                        var childAxisId = reader.Read7BitEncodedUInt();
                        var childAxisListCount = reader.Read7BitEncodedUInt();
                        for (var j = 0; j < childAxisListCount; j++)
                        {
                            var child = new CacheLevel(this, null);
                            // Each child reads its own segment with the axis id of its group; a
                            // repeated segment makes Dictionary.Add throw.
                            child.ReadCacheLevel(reader, cache, true, (int) childAxisId);
                            _children.Add(child._uniformId.Segment, child);
                        }
                    }
                }

                var leafAxisCount = reader.Read7BitEncodedUInt();
                if (leafAxisCount > 0)
                {
                    _leaves = new Dictionary<IUniformIdSegment, CacheLeaf>(Comparer);
                    for (var i = 0; i < leafAxisCount; i++)
                    {
                        var leafAxisId = reader.Read7BitEncodedUInt();
                        var leafAxisListCount = reader.Read7BitEncodedUInt();
                        for (var j = 0; j < leafAxisListCount; j++)
                        {
                            var segment = ReadUniformIdSegment(reader, (int) leafAxisId);
                            // Leaves are numbered immediately, so numbering follows stream order:
                            // a level's child subtrees before its own leaves, the same order
                            // Freeze uses.
                            var leaf = cache.CreateLeaf(this, segment, true);
                            _leaves.Add(leaf.UniformId.Segment, leaf);
                        }
                    }
                }
            }

            /// <summary>
            /// E.g. a root with one child level on axis 5 holding one leaf on axis 7 writes 1, 5,
            /// 1, then the child's segment value, 0, 1, 7, 1, the leaf value, and finally 0 for the
            /// root's leaves.
            /// </summary>
            public void WriteCacheLevel(BinaryWriter writer, bool writeLevelSegment)
            {
                // Write Segment if we are level > 0
                if (writeLevelSegment)
                    _uniformId.Segment.Axis.WriteValue(writer, _uniformId.Segment.Value);

                // An absent dictionary is written as a zero axis count, which ReadCacheLevel reads
                // back as no dictionary.
                if (_children != null)
                {
                    // Write children axes count
                    var axes = _children.Values.GroupBy(level => level._uniformId.Segment.Axis.AxisId).ToArray();
                    writer.Write7BitEncodedUInt((uint) axes.Length);
                    foreach (var axisList in axes)
                    {
                        var list = axisList.ToArray();
                        writer.Write7BitEncodedUInt((uint) axisList.Key);
                        writer.Write7BitEncodedUInt((uint) list.Length);
                        foreach (var child in list)
                            child.WriteCacheLevel(writer, true);
                    }
                }
                else
                    writer.Write7BitEncodedUInt(0);

                if (_leaves != null)
                {
                    // Write leaf axes count
                    var axes = _leaves.Values.GroupBy(level => level.UniformId.Segment.Axis.AxisId).ToArray();
                    writer.Write7BitEncodedUInt((uint) axes.Length);
                    foreach (var axisList in axes)
                    {
                        var list = axisList.ToArray();
                        writer.Write7BitEncodedUInt((uint) axisList.Key);
                        writer.Write7BitEncodedUInt((uint) list.Length);
                        foreach (var leaf in list)
                            leaf.WriteCacheLeaf(writer);
                    }
                }
                else
                    writer.Write7BitEncodedUInt(0);
            }

            /// <summary>
            /// Resolves the axis from its id and reads a value in that axis's own format.
            /// </summary>
            private static IUniformIdSegment ReadUniformIdSegment(BinaryReader reader, int axisId)
            {
                var axis = UniformIdAxis.FindById(axisId);
                return new PortableIdSegment(axis, axis.ReadValue(reader));
            }

            /// <summary>
            /// With findOnly, neither the dictionary nor the leaf is created; a hit on an existing
            /// leaf increments the cache's hit count in both modes.
            /// </summary>
            private CacheLeaf AddLeaf(UniformIdCache cache, IUniformIdSegment segment, bool findOnly)
            {
                if (_leaves == null)
                {
                    if (findOnly)
                        return null;
                    _leaves = new Dictionary<IUniformIdSegment, CacheLeaf>(Comparer);
                }
                CacheLeaf leaf;
                if (!_leaves.TryGetValue(segment, out leaf))
                {
                    if (findOnly)
                        return null;
                    leaf = cache.CreateLeaf(this, segment, false);
                    _leaves.Add(segment, leaf);
                }
                else
                    cache.IncHitCount();
                return leaf;
            }

            /// <summary>
            /// Recurses up to the ancestor with no parent, finding or adding its segment under this
            /// level, then descends, with each call returning the level for one more segment.
            /// </summary>
            private CacheLevel AddParent(IUniformId id, bool findOnly)
            {
                if (id.Parent != null)
                {
                    var parent = AddParent(id.Parent, findOnly);
                    if (findOnly && parent == null)
                        return null;
                    return parent.AddChild(id.Segment, findOnly);
                }
                return AddChild(id.Segment, findOnly);
            }

            private CacheLevel AddChild(IUniformIdSegment segment, bool findOnly)
            {
                if (_children == null)
                {
                    if (findOnly)
                        return null;
                    _children = new Dictionary<IUniformIdSegment, CacheLevel>(Comparer);
                }
                CacheLevel child;
                if (!_children.TryGetValue(segment, out child))
                {
                    if (findOnly)
                        return null;
                    child = new CacheLevel(this, segment);
                    _children.Add(segment, child);
                }
                return child;
            }
        }
    }
}
