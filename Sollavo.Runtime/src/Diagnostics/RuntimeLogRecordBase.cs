/*
 * Holds the fields that every calc loop record shares, together with their binary layout. Write
 * emits the record type first, then the date, ids, sequence and time. Read starts after the type,
 * because readers consume it to pick the subclass before calling Read. Subclasses call the base
 * methods first and add their own fields after.
 */
using System;
using System.IO;
using JetBrains.Annotations;
using Sollavo.Core.IO;

namespace Sollavo.Runtime.Diagnostics
{
    /// <summary>
    /// Base class for calc loop events
    /// </summary>
    public abstract class RuntimeLogRecordBase
    {
        public RuntimeLogRecordType LogRecord;
        public DateTime EventDate;
        public int RecalcId;
        public long Sequence;
        public long TimeInMilliseconds;
        public int ScopeId;


        /// <summary>
        /// Used by readers; the fields stay at their defaults until Read fills them.
        /// </summary>
        protected RuntimeLogRecordBase()
        {
        }


        protected RuntimeLogRecordBase(RuntimeLogRecordType type, int recalcId, int scopeId, long sequence, long timeInMilliseconds)
        {
            LogRecord = type;
            // Stamped at construction in UTC, and ToBinary below keeps the Kind, so the date read
            // back stays UTC.
            EventDate = DateTime.UtcNow;
            RecalcId = recalcId;
            ScopeId = scopeId;
            Sequence = sequence;
            TimeInMilliseconds = timeInMilliseconds;
        }


        public virtual void Write([NotNull] BinaryWriter writer)
        {
            writer.Write((int)LogRecord);
            writer.Write(EventDate.ToBinary());
            // 7-bit encoding stores small ids in fewer bytes; for example, an id under 128 takes
            // one byte.
            writer.Write7BitEncodedInt(RecalcId);
            writer.Write7BitEncodedInt(ScopeId);
            writer.Write(Sequence);
            writer.Write(TimeInMilliseconds);
        }


        public virtual void Read([NotNull] BinaryReader reader)
        {
            EventDate = DateTime.FromBinary(reader.ReadInt64());
            RecalcId = reader.Read7BitEncodedInt();
            ScopeId = reader.Read7BitEncodedInt();
            Sequence = reader.ReadInt64();
            TimeInMilliseconds = reader.ReadInt64();
        }


        public override string ToString()
        {
            return string.Format("Type:{0} EventDate:{1} RecalcId:{2} Sequence:{3} TimeInMilliseconds:{4} ScopeId:{5}",
                                 LogRecord, EventDate, RecalcId, Sequence, TimeInMilliseconds, ScopeId);
        }
    }
}
