/*
 * Records the start of a calculation scope for one node, adding the node's numeric id and
 * calculation type name to the scope-start data of its base record. Write and Read call the base
 * first and then handle NodeId and TypeName in the same order, so a record written here reads back
 * field for field.
 */
using System.IO;

namespace Sollavo.Runtime.Diagnostics
{
    /// <summary>
    /// Called when a calcualation scope of a node is started
    /// </summary>
    public class CalcLoopScopeStartForNode : CalcLoopScopeStart
    {
        public int NodeId;
        public string TypeName;


        /// <summary>
        /// The parameterless constructor only sets the record type; ReadFromFile uses it before
        /// calling Read.
        /// </summary>
        public CalcLoopScopeStartForNode()
        {
            LogRecord = RuntimeLogRecordType.NodeScopeStart;
        }


        public CalcLoopScopeStartForNode(int recalcId, int scopeId, long sequence, long timeInMilliseconds, int id,
                                         string nodeUniformId, string nodeType)
            : base(RuntimeLogRecordType.NodeScopeStart, recalcId, scopeId, sequence, timeInMilliseconds, nodeUniformId)
        {
            this.NodeId = id;
            this.TypeName = nodeType;
        }


        public override void Write(BinaryWriter writer)
        {
            base.Write(writer);
            writer.Write(this.NodeId);
            writer.Write(this.TypeName);
        }


        public override void Read(BinaryReader reader)
        {
            base.Read(reader);
            this.NodeId = reader.ReadInt32();
            this.TypeName = reader.ReadString();
        }


        public override string ToString()
        {
            return string.Format("{0} NodeId:{1} TypeName:{2}", base.ToString(), this.NodeId, this.TypeName);
        }
    }
}
