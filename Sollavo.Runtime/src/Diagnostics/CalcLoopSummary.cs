/*
 * Records the totals at the end of a calc loop: node count, iteration counts for three levels and
 * the number of updated nodes. The constructor takes them from the loop, Write appends them after
 * the base fields as five 32-bit integers, and Read takes them back in the same order.
 */
using System.IO;

namespace Sollavo.Runtime.Diagnostics
{
    /// <summary>
    /// Called when a calc-loop summary is written
    /// </summary>
    public class CalcLoopSummary : RuntimeLogRecordBase
    {
        public int NodeCount;
        public int Level3Iterations;
        public int Level2Iterations;
        public int Level1Iterations;
        public int UpdatedNodes;


        /// <summary>
        /// Parameterless form for reading; only the record type is set until Read fills the fields.
        /// </summary>
        public CalcLoopSummary()
        {
            LogRecord = RuntimeLogRecordType.LoopSummary;
        }


        public CalcLoopSummary(int recalcId, int scopeId, long sequence, long timeInMilliseconds, int nodeCount,
                               int numL3Iterations, int totL2Iterations, int totL1Iterations, int totCellsUpdated)
            : base(RuntimeLogRecordType.LoopSummary, recalcId, scopeId, sequence, timeInMilliseconds)
        {
            NodeCount = nodeCount;
            Level3Iterations = numL3Iterations;
            Level2Iterations = totL2Iterations;
            Level1Iterations = totL1Iterations;
            // The loop's count of updated cells is stored as UpdatedNodes.
            UpdatedNodes = totCellsUpdated;
        }


        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(NodeCount);
            writer.Write(Level3Iterations);
            writer.Write(Level2Iterations);
            writer.Write(Level1Iterations);
            writer.Write(UpdatedNodes);
        }


        /// <summary>
        /// Assumes the base Read has already consumed the fields written by the base Write, and
        /// that the record type integer was read by the caller that chose this class.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            NodeCount = reader.ReadInt32();
            Level3Iterations = reader.ReadInt32();
            Level2Iterations = reader.ReadInt32();
            Level1Iterations = reader.ReadInt32();
            UpdatedNodes = reader.ReadInt32();
        }


        public override string ToString()
        {
            return string.Format("{0} NodeCount:{1} Level3Iterations:{2} Level2Iterations:{3} Level1Iterations:{4} UpdatedNodes:{5}",
                                 base.ToString(), NodeCount, Level3Iterations, Level2Iterations, Level1Iterations, UpdatedNodes);
        }
    }
}
