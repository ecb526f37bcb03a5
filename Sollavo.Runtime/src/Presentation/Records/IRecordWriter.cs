using System.IO;

namespace Sollavo.Runtime.Presentation.Records
{
    /// <summary>
    /// A record that writes its own fields to a stream.
    /// </summary>
    public interface IRecordWriter<in TContext>
    {
        void Write(TContext context, BinaryWriter writer);
    }
}
