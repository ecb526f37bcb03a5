/*
 * Log record that carries a free-text message tied to one calculation node. Its binary form is the
 * base record followed by the node id and then the message. Read must consume the fields in
 * exactly the order Write emits them.
 */
using System.IO;

namespace Sollavo.Runtime.Diagnostics
{
    public class CalcLoopMessage : RuntimeLogRecordBase
    {
        public int    NodeId;
        public string Message;

        public CalcLoopMessage()
        {
            LogRecord = RuntimeLogRecordType.Message;
        }

        public CalcLoopMessage(int recalcId, int scopeId, long sequence, long timeInMilliseconds, int nodeId, string message )
            : base( RuntimeLogRecordType.Message, recalcId, scopeId, sequence, timeInMilliseconds)
        {
            Message = message;
            NodeId  = nodeId;
        }

        public override void Write(BinaryWriter writer)
        {
            // The base fields go first so that base.Read finds them at the start of the stream,
            // before the node id and the text.
            base.Write(writer);

            writer.Write( NodeId );
            writer.Write( Message );
        }

        public override void Read(BinaryReader reader)
        {
            base.Read(reader);

            NodeId  = reader.ReadInt32();
            Message = reader.ReadString();
        }

        public override string ToString()
        {
            return string.Format("{0} NodeId:{1} Message:{2}", base.ToString(), NodeId, Message);
        }
    }
}
