/*
 * Records the start of a calc loop: how many nodes it covers, whether a full recalculation was
 * forced, and the formset id. Write and Read append these three fields after the base fields in
 * one fixed order, which must stay matched, and ToString gives the text form used when a log is
 * exported.
 */
using System.IO;

namespace Sollavo.Runtime.Diagnostics
{
    /// <summary>
    /// Called when a calc-loop is started
    /// </summary>
    public class CalcLoopStart : RuntimeLogRecordBase
    {
        public int NodeCount;
        public bool IsForcedFullRecalc;
        public string FormsetUniformId;


        /// <summary>
        /// Used when reading from a file: the record type is set here, and the rest comes from
        /// Read.
        /// </summary>
        public CalcLoopStart()
        {
            LogRecord = RuntimeLogRecordType.LoopStart;
        }


        public CalcLoopStart(int recalcId, int scopeId, long sequence, long timeInMilliseconds, int nodeCount, bool forcedFullRecalc, string formsetUniformId)
            : base(RuntimeLogRecordType.LoopStart, recalcId, scopeId, sequence, timeInMilliseconds)
        {
            NodeCount = nodeCount;
            IsForcedFullRecalc = forcedFullRecalc;
            FormsetUniformId = formsetUniformId;
        }


        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(NodeCount);
            writer.Write(IsForcedFullRecalc);
            // BinaryWriter.Write(string) throws on null, so FormsetUniformId must be set before
            // the record is written.
            writer.Write(FormsetUniformId);
        }


        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            NodeCount = reader.ReadInt32();
            IsForcedFullRecalc = reader.ReadBoolean();
            FormsetUniformId = reader.ReadString();
        }


        public override string ToString()
        {
            return string.Format("{0} NodeCount:{1} IsForcedFullRecalc:{2} FormsetId:{3}",
                                 base.ToString(), NodeCount, IsForcedFullRecalc, FormsetUniformId);
        }
    }
}
