using Sollavo.Core.IO;

namespace Sollavo.Runtime.Presentation.Records
{
    /// <summary>
    /// A record that reads its own fields from a stream, in the order its writer put them there.
    /// </summary>
    public interface IRecordReader<in TContext>
    {
        void Read(TContext context, RuntimeBinaryReader reader);
    }
}
