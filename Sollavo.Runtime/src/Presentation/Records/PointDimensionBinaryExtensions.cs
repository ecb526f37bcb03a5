using System.IO;
using Sollavo.Core.IO;
using Sollavo.Core.Layout;

namespace Sollavo.Runtime.Presentation.Records
{
    /// <summary>
    /// Reads and writes a PointDimension for the graphic records as its X and then its Y
    /// dimension, each in the Dimension form of the binary reader/writer extensions.
    /// </summary>
    public static class PointDimensionBinaryExtensions
    {
        public static void Write(this BinaryWriter writer, PointDimension value)
        {
            writer.Write(value.X);
            writer.Write(value.Y);
        }

        public static PointDimension ReadPointDimension(this BinaryReader reader)
        {
            var x = reader.ReadDimension();
            var y = reader.ReadDimension();
            return new PointDimension(x, y);
        }
    }
}
