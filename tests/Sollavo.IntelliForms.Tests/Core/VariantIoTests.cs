/*
 * Round-trips Variant values through VariantWriter and VariantReader, checking type and debug text
 * per value, and checks the sizes PackedWriterVisitor reports against the bytes it writes. Also
 * checks that RegressionBinaryWriter writes values as comma-ended text.
 */
using System;
using System.IO;
using System.Linq;
using Sollavo.Core.IO;
using Sollavo.Core.Values;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Core
{
    /// <summary>
    /// Variants written by VariantWriter come back from VariantReader with the same type and value.
    /// </summary>
    public class VariantIoTests
    {
        /// <summary>
        /// Writes all values to one stream, rewinds and reads them back in order.
        /// </summary>
        private static Variant[] RoundTrip(params Variant[] values)
        {
            using (var stream = new MemoryStream())
            {
                VariantWriter.Create(stream).WriteAll(values);
                stream.Position = 0;
                // ToArray reads every value while the stream is still open, before the using block
                // disposes it.
                return VariantReader.Create(stream).ReadAll().ToArray();
            }
        }

        [Fact]
        public void VariantsOfSeveralTypesRoundTrip()
        {
            var guid = Guid.NewGuid();
            var when = new DateTime(2024, 2, 29, 13, 45, 0, DateTimeKind.Utc);
            // Positions matter below: the Guid is at index 4, the DateTime at 5 and the list at
            // 10.
            var written = new Variant[]
            {
                2.5, 42, "text", true, guid, when, 12.75m, new byte[] { 1, 2, 3 },
                Variant.Empty, Variant.Unset,
                Variant.Create(new Variant[] { 1, "two" }),
            };

            var read = RoundTrip(written);

            Assert.Equal(written.Length, read.Length);
            for (var i = 0; i < written.Length; i++)
            {
                Assert.Equal(written[i].ValueType, read[i].ValueType);
                // Debug text compares values that may lack a common equality, such as byte arrays
                // and lists.
                Assert.Equal(written[i].ToDebugString(), read[i].ToDebugString());
            }
            Assert.Equal(guid, read[4].AsGuid);
            Assert.Equal(when, read[5].AsDateTime);
            // The list's elements are compared by their debug text, element by element.
            Assert.Equal(new Variant[] { 1, "two" }.Select(v => v.ToDebugString()), read[10].AsValueList.Select(v => v.ToDebugString()));
        }

        [Fact]
        public void PackedFormBoundariesRoundTrip()
        {
            // 0 and 63 fit in the tag byte, 64 does not; negatives and the extremes use a sign tag;
            // a string of 63 bytes keeps its length in the tag, one of 64 does not; a non-ASCII
            // character takes two bytes.
            var written = new Variant[]
            {
                0, 63, 64, -1, int.MinValue, int.MaxValue, 0.0, -0.5,
                new string('a', 63), new string('b', 64), "é", string.Empty,
            };

            var read = RoundTrip(written);

            Assert.Equal(written.Select(v => v.ToDebugString()), read.Select(v => v.ToDebugString()));
            // Checks the most negative int by value, not only by text.
            Assert.Equal(int.MinValue, read[4].AsInt32);
            // A 64-byte string, one past what the tag can hold, comes back whole.
            Assert.Equal(64, read[9].AsString.Length);
        }

        [Fact]
        public void WriterReportsTheBytesItWrites()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                var visitor = new PackedWriterVisitor();
                // A list of three small ints: list tag, count, then one tag byte each.
                var size = Variant.Create(new Variant[] { 1, 2, 3 }).Accept(writer, visitor);
                writer.Flush();
                // One list tag, one count byte and one tag byte for each of 1, 2 and 3 give 5
                // bytes.
                Assert.Equal(5, size);
                Assert.Equal(stream.Length, size);

                var before = stream.Length;
                size = Variant.Create(new string('x', 200)).Accept(writer, visitor);
                writer.Flush();
                // A 200-character string is too long to keep its length in the tag; the reported
                // size still matches the bytes added.
                Assert.Equal(stream.Length - before, size);
            }
        }

        [Fact]
        public void RegressionWriterWritesValuesAsTextAroundDebugMarkers()
        {
            var text = new StringWriter();
            IVariantWriter writer = new RegressionBinaryWriter(text);
            writer.WriteDbgStart("Metadata: ");
            writer.Write(5);
            writer.WriteDbgEnd();
            // Only "5," is written: the label passed to WriteDbgStart does not appear, and the
            // value ends with a comma.
            Assert.Equal("5,", text.ToString());
        }
    }
}
