/*
 * Maps hierarchical uniform ids to small 1-based integers and back, so that references and ids can
 * be written to a binary stream as a compact index. Ids are stored in a tree of CacheLevel nodes
 * keyed by segment, with one level per ancestor prefix and the last segment held in a CacheLeaf.
 * Each leaf is also kept in a flat list whose position is meant to equal its CacheIndex. Add,
 * WriteReference and WriteUniformId walk or grow the tree, while ReadReference, ReadUniformId and
 * GetId turn an index back into an id through the list. WriteCache and ReadCache serialize the
 * tree depth first, and WriteCache renumbers the leaves in the order it writes them, so a reader
 * that numbers them sequentially gets the same indices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Sollavo.Core.IO;
using Sollavo.Core.Matrix;
using Sollavo.Runtime.Calculation.Reference;
using Sollavo.Runtime.UniformIds;

namespace Sollavo.Runtime.Structure.Forms.Common
{
    public class UniformIdCacheOld : IUniformIdCache
    {
        /// <summary>
        /// The root is built with no segment, so its _uniformId stays null and ids directly under
        /// it have no parent.
        /// </summary>
        private readonly CacheLevel            _root = new CacheLevel(null, null);
        /// <summary>
        /// Holds every leaf; GetId, ReadReference and ReadUniformId index it directly, so position
        /// must equal CacheIndex. CreateLeaf keeps this by using Leaves.Count as the new index, and
        /// the sorts after reads and writes restore it.
        /// </summary>
        private          IList<CacheLeaf>      _leaves = new List<CacheLeaf>();
        /// <summary>
        /// Counts lookups in AddLeaf that found an existing leaf; it is only incremented here.
        /// </summary>
        private          int                   _hitCount;

        private IList<CacheLeaf> Leaves
        {
            get
            {
                return _leaves;
            }
        }

        /// <summary>
        /// Sorts the list by CacheIndex so that list position matches the index again after leaves
        /// have been renumbered.
        /// </summary>
        public void UpdateIndex()
        {
            _leaves = _leaves.OrderBy(v => v.CacheIndex).ToList();
        }

        public void Freeze()
        {
        }

        /// <summary>
        /// The returned value is CacheIndex + 1, which leaves 0 free to mean null in the streams.
        /// The id is added if it is not cached yet.
        /// </summary>
        public int? Add(IUniformId id)
        {
            if(id == null)
            {
                return null;
            }

            return _root.Add(this, id, false).CacheIndex + 1;
        }

        /// <summary>
        /// The four listed reference kinds are all cached by their ReferenceUniformId alone; any
        /// other ReferenceType throws.
        /// </summary>
        public int? Add(IReference reference)
        {
            switch(reference.ReferenceType)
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
        /// Indices below 1, including the 0 that stands for null, return null. Otherwise index 3
        /// reads list position 2, and an index past the count throws from the list.
        /// </summary>
        public IUniformId GetId(int index)
        {
            if(index < 1)
            {
                return null;
            }

            index--;
            return _leaves[index].UniformId;
        }

        public int GetIndexOfUniformId(IUniformId uniformId)
        {
            // The lookup runs with findOnly set, so nothing is created and an id that was never
            // added gives a null leaf.
            CacheLeaf leaf = _root.Add(this, uniformId, true);

            if(leaf == null)
            {
                throw new InvalidOperationException("UniformIdCache not current!");
            }

            return leaf.CacheIndex + 1;
        }

        public void ReadCache(byte[] data)
        {
            using(BinaryReader reader = new BinaryReader(new MemoryStream(data)))
            {
                ReadCache(reader);
            }
        }

        /// <summary>
        /// Leaf numbers start at 0 and rise in read order, which matches the numbering
        /// WriteCacheLeaf gives during a write. The root is read without a segment of its own, and
        /// new leaves are appended to the current list before it is sorted.
        /// </summary>
        public void ReadCache(BinaryReader reader)
        {
            int nextLeafIndex = 0;
            _root.ReadCacheLevel(reader, this, false, 0, ref nextLeafIndex);
            _leaves             = _leaves.OrderBy(v => v.CacheIndex).ToList();
        }

        public void WriteCache(BinaryWriter writer)
        {
            // Every leaf is renumbered from 0 in the order written, then the list is sorted to
            // follow the new numbers. Indices returned by Add before this call may therefore
            // change.
            int nextCacheIndex = 0;
            _root.WriteCacheLevel(writer, false, ref nextCacheIndex);
            _leaves = _leaves.OrderBy(v => v.CacheIndex).ToList();
        }

        /// <summary>
        /// Item2 is the leaf's list position and Item3 its CacheIndex; Freeze has an empty body
        /// here.
        /// </summary>
        private IList<Tuple<IUniformId, int, int>> GetIdsWithIndexAndLeafPosition()
        {
            Freeze();

            List<Tuple<IUniformId, int, int>> ids = new List<Tuple<IUniformId, int, int>>();

            for(int i = 0; i < Leaves.Count; i++)
            {
                CacheLeaf cl = Leaves[i];
                ids.Add(Tuple.Create((IUniformId)cl.UniformId, i, cl.CacheIndex));
            }

            return ids;
        }


        /// <summary>
        /// Writes one canonical string per leaf, in list order.
        /// </summary>
        public void Dump(string fileName)
        {
            List<string> lines = new List<string>();

            foreach(var tuple in GetIdsWithIndexAndLeafPosition())
            {
                IUniformId id = tuple.Item1;
                lines.Add(id.ToCanonicalString());
            }

            File.WriteAllLines(fileName, lines);
        }

        /// <summary>
        /// Serializes through WriteCache, so the leaves are renumbered as a side effect of this
        /// call.
        /// </summary>
        public byte[] GetAllBytes()
        {
            using(var stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                WriteCache(writer);
                writer.Flush();
                return stream.GetBytes();
            }
        }

        public IReference ReadReference(BinaryReader reader,
            IUniformId context, IReferenceCreator creator)
        {
            // The stream holds the type as a 7-bit uint, where 0 means a null reference with
            // nothing after it. Next comes the leaf index plus one, then the extra fields of that
            // type, in the order WriteReference writes them.
            uint typeInt = reader.Read7BitEncodedUInt();

            if(typeInt == 0)
            {
                return null;
            }

            ReferenceType type = (ReferenceType)typeInt;
            int index = (int)reader.Read7BitEncodedUInt();
            index--;
            CacheLeaf leaf = _leaves[index];

            switch(type)
            {
                case ReferenceType.Simple:
                {
                    return creator.CreateSimpleReference(context, leaf.UniformId);
                }
                case ReferenceType.Indirect:
                {
                    return creator.CreateIndirectReference(context, leaf.UniformId);
                }
                case ReferenceType.MatrixCell:
                {
                    // Bit 0 marks the row as absolute and bit 1 the column; for example, flags 3
                    // means both are absolute.
                    byte flags = reader.ReadByte();
                    bool rowIsAbsolute = (flags & 1) != 0;
                    bool columnIsAbsolute = (flags & 2) != 0;
                    return creator.CreateMatrixCellReference(context, leaf.UniformId,
                        rowIsAbsolute, columnIsAbsolute);
                }
                case ReferenceType.MatrixRange:
                {
                    // The four corners come first, then one flag byte whose bits 0 to 3 mark r1,
                    // c1, r2 and c2 as absolute; for example, flags 5 means r1 and r2 are
                    // absolute.
                    int r1 = (int)reader.Read7BitEncodedUInt();
                    int c1 = (int)reader.Read7BitEncodedUInt();
                    int r2 = (int)reader.Read7BitEncodedUInt();
                    int c2 = (int)reader.Read7BitEncodedUInt();
                    byte flags = reader.ReadByte();
                    bool r1Abs = (flags & 1) != 0;
                    bool c1Abs = (flags & 2) != 0;
                    bool r2Abs = (flags & 4) != 0;
                    bool c2Abs = (flags & 8) != 0;
                    var range = MatrixRange.Create(MatrixPos.Create(r1, c1), MatrixPos.Create(r2, c2));
                    return creator.CreateRangeReference(context, leaf.UniformId, range,
                        r1Abs, c1Abs, r2Abs, c2Abs);
                }
                default:
                {
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        public IUniformId ReadUniformId(BinaryReader reader)
        {
            // The value read is the 1-based leaf index, not a length: 0 gives null and 1 gives
            // list position 0.
            int length = (int)reader.Read7BitEncodedUInt();

            if(length == 0)
            {
                return null;
            }

            length--;
            return _leaves[length].UniformId;
        }

        /// <summary>
        /// When requireAlreadyCachedId is true, the id is only looked up and the method throws if
        /// it is absent; otherwise the id is added if new. The result adds up what each
        /// Write7BitEncodedUInt call returns, plus one for each flag byte written.
        /// </summary>
        public int WriteReference(BinaryWriter writer, IReference reference,
            bool requireAlreadyCachedId = false)
        {
            CacheLeaf cacheLeaf = _root.Add
            (
                this, reference.ReferenceUniformId, requireAlreadyCachedId
            );

            if(cacheLeaf == null)
            {
                throw new InvalidOperationException("UniformIdCache not current!");
            }

            int index = cacheLeaf.CacheIndex;
            // The type goes first, then index + 1, which is the order ReadReference reads them in.
            // Type 0 is never written here, since ReadReference treats it as a null reference.
            int length = writer.Write7BitEncodedUInt((uint)reference.ReferenceType) +
                         writer.Write7BitEncodedUInt((uint)(index + 1));

            switch(reference.ReferenceType)
            {
                case ReferenceType.MatrixCell:
                {
                    var matrixCell = (IMatrixCellReference)reference;
                    byte flags = (byte)((matrixCell.RowIsAbsolute ? 1 : 0) |
                                        (matrixCell.ColumnIsAbsolute ? 2 : 0));
                    length++;
                    writer.Write(flags);
                    // After the flag byte this jump only reaches the break, because Simple has no
                    // extra fields.
                    goto case ReferenceType.Simple;
                }
                case ReferenceType.MatrixRange:
                {
                    var matrixRange = (IMatrixRangeReference)reference;
                    var range = matrixRange.Range;
                    length += writer.Write7BitEncodedUInt((uint)range.Row1);
                    length += writer.Write7BitEncodedUInt((uint)range.Column1);
                    length += writer.Write7BitEncodedUInt((uint)range.Row2);
                    length += writer.Write7BitEncodedUInt((uint)range.Column2);
                    byte flags = (byte)((matrixRange.Row1IsAbsolute ? 1 : 0) |
                                        (matrixRange.Column1IsAbsolute ? 2 : 0) |
                                        (matrixRange.Row2IsAbsolute ? 4 : 0) |
                                        (matrixRange.Column2IsAbsolute ? 8 : 0));
                    length++;
                    writer.Write(flags);
                    goto case ReferenceType.Simple;
                }
                case ReferenceType.Simple:
                case ReferenceType.Indirect:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return length;
        }

        /// <summary>
        /// Null is written as 0. Any other id is added if new and written as its index + 1, which
        /// is the encoding ReadUniformId reverses.
        /// </summary>
        public void WriteUniformId(BinaryWriter writer, IUniformId uniformId)
        {
            if(uniformId == null)
            {
                writer.Write7BitEncodedUInt(0u);
                return;
            }

            CacheLeaf cacheLeaf = _root.Add(this, uniformId, false);

            if(cacheLeaf == null)
            {
                throw new InvalidOperationException("UniformIdCache not current!");
            }

            int index = cacheLeaf.CacheIndex;
            writer.Write7BitEncodedUInt((uint)(index + 1));
        }

        private void IncHitCount()
        {
            _hitCount++;
        }

        private CacheLeaf CreateLeaf
        (
            CacheLevel cacheLevel, IUniformIdSegment segment
        )
        {
            // The index is the list count before the add, so a new leaf's index equals its list
            // position while the list is in index order.
            var leaf = new CacheLeaf(Leaves.Count, cacheLevel, segment);
            Leaves.Add(leaf);
            return leaf;
        }

        /// <summary>
        /// Holds the full id, made from the parent level's id plus the last segment. The index is
        /// mutable because WriteCacheLeaf renumbers it.
        /// </summary>
        private class CacheLeaf
        {
            public readonly PortableId UniformId;
            private readonly CacheLevel _parent;

            private int _cacheIndex;

            public CacheLeaf
            (
                int index,
                CacheLevel parent, IUniformIdSegment segment
            )
            {
                _cacheIndex = index;
                _parent = parent;
                UniformId = new PortableId(_parent._uniformId, segment);
            }

            public int CacheIndex
            {
                get
                {
                    return _cacheIndex;
                }
            }

            public void WriteCacheLeaf(BinaryWriter writer, ref int nextCacheIndex)
            {
                // Only the segment value is written, because the axis was already written once in
                // the group header by WriteCacheLevel. The leaf then takes the next number and
                // advances the counter.
                UniformId.Segment.Axis.WriteValue(writer, UniformId.Segment.Value);
                _cacheIndex = nextCacheIndex++;
            }
        }

        /// <summary>
        /// One node per ancestor prefix: children map a next segment to a deeper level, and leaves
        /// map a last segment to a cached id. Because the two dictionaries are separate, a segment
        /// can be both; id "a" is a leaf of the root while "a/b" makes "a" a child level of the
        /// root.
        /// </summary>
        private class CacheLevel
        {
            private static readonly UniformIdSegmentEqualityComparer Comparer =
                new UniformIdSegmentEqualityComparer();

            private readonly CacheLevel _parent;

            private Dictionary<IUniformIdSegment, CacheLevel> _children;
            private Dictionary<IUniformIdSegment, CacheLeaf> _leaves;

            internal PortableId _uniformId;

            /// <summary>
            /// A null segment leaves _uniformId unset; this is used for the root and for levels
            /// that ReadCacheLevel fills in itself.
            /// </summary>
            public CacheLevel(CacheLevel parent, IUniformIdSegment segment)
            {
                _parent = parent;

                if(segment != null)
                {
                    _uniformId = new PortableId(_parent?._uniformId, segment);
                }
            }

            /// <summary>
            /// For an id a/b/c, AddParent resolves the level for a/b starting from the root, and
            /// that level then adds or finds leaf c. An id with no parent becomes a leaf of this
            /// level. With findOnly set, null comes back as soon as any step is missing.
            /// </summary>
            public CacheLeaf Add
            (
                UniformIdCacheOld cache, IUniformId id, bool findOnly
            )
            {
                if(id.Parent != null)
                {
                    CacheLevel parent = AddParent(id.Parent, findOnly);

                    if(findOnly && parent == null)
                    {
                        return null;
                    }

                    return parent.AddLeaf(cache, id.Segment, findOnly);
                }

                return AddLeaf(cache, id.Segment, findOnly);
            }

            public void ReadCacheLevel
            (
                BinaryReader reader,
                UniformIdCacheOld cache, bool readLevelSegment, 
                int axisId, ref int nextLeafIndex
            )
            {
                // The root is read with readLevelSegment false; every other level first reads its
                // own segment, using the axis id from the group header of its parent.
                if(readLevelSegment)
                {
                    _uniformId = new PortableId
                    (
                        _parent?._uniformId, ReadUniformIdSegment(reader, axisId)
                    );
                }

                // Child levels come first as groups of axis id, count, then each child's data
                // written recursively. The leaves follow as groups of axis id, count and segment
                // values, which mirrors WriteCacheLevel.
                uint levelDimensionCount = reader.Read7BitEncodedUInt();

                if(levelDimensionCount > 0)
                {
                    _children = new Dictionary<IUniformIdSegment, CacheLevel>(Comparer);

                    for(int i = 0;i < levelDimensionCount;i++)
                    {
                        uint axis = reader.Read7BitEncodedUInt();
                        uint batchCount = reader.Read7BitEncodedUInt();

                        for(int j = 0;j < batchCount;j++)
                        {
                            // The child is created without a segment because it reads its own
                            // segment, since readLevelSegment is passed as true.
                            var child = new CacheLevel(this, null);
                            child.ReadCacheLevel(reader, cache, true, (int)axis, ref nextLeafIndex);
                            // This dictionary uses Comparer, like the ones built when adding, so
                            // segment lookups after a read match those made before it.
                            _children.Add(child._uniformId.Segment, child);
                        }
                    }
                }

                uint leafDimensionCount = reader.Read7BitEncodedUInt();

                if(leafDimensionCount > 0)
                {
                    _leaves = new Dictionary<IUniformIdSegment, CacheLeaf>(Comparer);

                    for(int i = 0;i < leafDimensionCount;i++)
                    {
                        uint axis = reader.Read7BitEncodedUInt();
                        uint batchCount = reader.Read7BitEncodedUInt();

                        for(int j = 0;j < batchCount;j++)
                        {
                            // Each leaf segment is decoded with the axis from its group header,
                            // and the leaf receives the next sequential number.
                            IUniformIdSegment leafSegment = ReadUniformIdSegment(reader, (int)axis);
                            var child = new CacheLeaf(nextLeafIndex++, this, leafSegment);
                            cache.Leaves.Add(child);
                            _leaves.Add(child.UniformId.Segment, child);
                        }
                    }
                }
            }

            /// <summary>
            /// Writes children before leaves, depth first, in the same layout that ReadCacheLevel
            /// reads. For a root with leaf A and child B holding leaf C, C is written first and
            /// numbered 0, and A is numbered 1.
            /// </summary>
            public void WriteCacheLevel
            (
                BinaryWriter writer, bool writeLevelSegment, ref int nextCacheIndex
            )
            {
                if(writeLevelSegment)
                {
                    _uniformId.Segment.Axis.WriteValue(writer, _uniformId.Segment.Value);
                }

                if(_children != null)
                {
                    // Levels are grouped by axis id so that each group writes its axis once.
                    // Groups and their members follow the dictionary's enumeration order, and
                    // numbering follows that same order because it is assigned in this pass.
                    var sorted = _children.Values.GroupBy(level => level._uniformId.Segment.Axis.AxisId)
                        .ToArray();

                    writer.Write7BitEncodedUInt((uint)sorted.Length);

                    foreach(var children in sorted)
                    {
                        var cs = children.ToArray();
                        writer.Write7BitEncodedUInt((uint)children.Key);
                        writer.Write7BitEncodedUInt((uint)cs.Length);

                        foreach(CacheLevel child in cs)
                        {
                            child.WriteCacheLevel(writer, true, ref nextCacheIndex);
                        }
                    }
                }
                else
                {
                    // A level with no child dictionary writes a group count of 0, which reads back
                    // as no children.
                    writer.Write7BitEncodedUInt(0);
                }

                if(_leaves != null)
                {
                    var sorted = _leaves.Values.GroupBy(level => level.UniformId.Segment.Axis.AxisId)
                        .ToArray();

                    writer.Write7BitEncodedUInt((uint)sorted.Length);

                    foreach(var leaves in sorted)
                    {
                        var ls = leaves.ToArray();
                        writer.Write7BitEncodedUInt((uint)leaves.Key);
                        writer.Write7BitEncodedUInt((uint)ls.Length);

                        foreach(CacheLeaf leaf in ls)
                        {
                            leaf.WriteCacheLeaf(writer, ref nextCacheIndex);
                        }
                    }
                }
                else
                {
                    writer.Write7BitEncodedUInt(0);
                }
            }

            private static IUniformIdSegment ReadUniformIdSegment(BinaryReader reader, int axisId)
            {
                // The axis is looked up by its id and decodes the value with its own encoding.
                var axis = UniformIdAxis.FindById(axisId);
                return new PortableIdSegment(axis, axis.ReadValue(reader));
            }

            /// <summary>
            /// With findOnly set, this returns null if the dictionary or the key is missing and
            /// creates nothing. A leaf that is found increments the cache's hit count.
            /// </summary>
            private CacheLeaf AddLeaf
            (
                UniformIdCacheOld cache, IUniformIdSegment segment, bool findOnly
            )
            {
                if(_leaves == null)
                {
                    if(findOnly)
                    {
                        return null;
                    }

                    _leaves = new Dictionary<IUniformIdSegment, CacheLeaf>(Comparer);
                }

                CacheLeaf leaf;
                bool found = _leaves.TryGetValue(segment, out leaf);

                if(!found)
                {
                    if(findOnly)
                    {
                        return null;
                    }

                    leaf = cache.CreateLeaf(this, segment);
                    _leaves.Add(segment, leaf);
                }
                else
                {
                    cache.IncHitCount();
                }

                return leaf;
            }

            /// <summary>
            /// Recurses to the topmost ancestor first, so missing levels are created from the root
            /// downward.
            /// </summary>
            private CacheLevel AddParent
            (
                IUniformId id, bool findOnly
            )
            {
                if(id.Parent != null)
                {
                    CacheLevel parent = AddParent(id.Parent, findOnly);

                    if(findOnly && parent == null)
                    {
                        return null;
                    }

                    return parent.AddChild(id.Segment, findOnly);
                }

                return AddChild(id.Segment, findOnly);
            }

            /// <summary>
            /// Follows the same find-or-create pattern as AddLeaf; a new level's id is built from
            /// this level's id and the given segment.
            /// </summary>
            private CacheLevel AddChild
            (
                IUniformIdSegment segment, bool findOnly
            )
            {
                if(_children == null)
                {
                    if(findOnly)
                    {
                        return null;
                    }

                    _children = new Dictionary<IUniformIdSegment, CacheLevel>(Comparer);
                }

                CacheLevel child;
                bool found = _children.TryGetValue(segment, out child);

                if(!found)
                {
                    if(findOnly)
                    {
                        return null;
                    }

                    child = new CacheLevel(this, segment);
                    _children.Add(segment, child);
                }

                return child;
            }
        }
    }
}
