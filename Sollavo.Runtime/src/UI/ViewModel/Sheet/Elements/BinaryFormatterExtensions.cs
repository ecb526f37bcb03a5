using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Sollavo.Runtime.UI.ViewModel.Sheet.Elements
{
    /// <summary>
    /// Turns a serializable object graph into bytes and back with the binary formatter, as the
    /// custom user data in a form's metadata is stored.
    /// </summary>
    public static class BinaryFormatterExtensions
    {
        public static byte[] Serialize(object graph)
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, graph);
                return stream.ToArray();
            }
        }

        public static object Deserialize(byte[] bytes)
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream(bytes))
            {
                return formatter.Deserialize(stream);
            }
        }
    }
}
