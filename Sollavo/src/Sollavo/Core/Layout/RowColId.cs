/*
 * Identifies a row or column position by section, index and record, with ordering, value equality
 * and an FNV-style hash. InSameBlock, Equals and CompareTo all read the same three readonly
 * fields; ViewPosId pairs two of these for a cell and chains their hashes through CombineHashCode.
 */
using System.Diagnostics;
using System;
using Sollavo.Core.Collections;

namespace Sollavo.Core.Layout
{
    [DebuggerDisplay("RowColId(Section:{Section} Index:{Index} Record:{Record})")]
    public struct RowColId : IComparable<RowColId>, IEquatable<RowColId>
    {
        public readonly int Section;
        public readonly int Index;
        public readonly int Record;

        public RowColId(int section, int index, int record)
        {
            Section = section;
            Index = index;
            Record = record;
        }

        /// <summary>
        /// Ignores Index: (0, 3, 7) and (0, 9, 7) are in the same block because section and record
        /// match.
        /// </summary>
        public bool InSameBlock(RowColId other)
        {
            return (Section == other.Section && Record == other.Record);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (obj.GetType() != typeof(RowColId)) return false;
            return Equals((RowColId)obj);
        }

        public override int GetHashCode()
        {
            // compute hash, based on FNV-1a:
            unchecked
            {
                int hash = (int)2166136261;
                hash = (hash ^ Section) * 16777619;
                // Index goes in as its low byte, then as its remaining bits shifted down by eight,
                // so every bit of it reaches the hash; Record is handled the same way.
                hash = (hash ^ (Index & 0xff)) * 16777619;
                hash = (hash ^ (int)((uint)Index >> 8)) * 16777619;
                hash = (hash ^ (Record & 0xff)) * 16777619;
                hash = (hash ^ (int)((uint)Record >> 8)) * 16777619;
                return hash;
            }
        }

        /// <summary>
        /// Folds this id into a running hash supplied by the caller instead of starting from a
        /// fixed seed, so several ids can be chained into one value.
        /// </summary>
        public uint CombineHashCode(uint hash)
        {
            hash = (hash ^ (uint)Section) * Hashing.FNVPrime32;
            hash = (hash ^ (uint)(Index & 0xff)) * Hashing.FNVPrime32;
            hash = (hash ^ ((uint)Index >> 8)) * Hashing.FNVPrime32;
            hash = (hash ^ (uint)(Record & 0xff)) * Hashing.FNVPrime32;
            hash = (hash ^ ((uint)Record >> 8)) * Hashing.FNVPrime32;
            return hash;
        }

        /// <summary>
        /// Orders by Section, then Index, then Record, so ids of one section sort together by index
        /// and the record only breaks ties.
        /// </summary>
        public int CompareTo(RowColId other)
        {
            int ret = Section.CompareTo(other.Section);
            if (ret == 0)
            {
                ret = Index.CompareTo(other.Index);
                if (ret == 0)
                {
                    ret = Record.CompareTo(other.Record);
                }
            }
            return ret;
        }

        public bool Equals(RowColId other)
        {
            return other.Section == Section && other.Index == Index && other.Record == Record;
        }
    }
}
