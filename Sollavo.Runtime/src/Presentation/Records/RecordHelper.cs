/*
 * Reads and writes pair up: each write puts the count first and each read takes it first, so a
 * reader must use the element reader that matches the writer. The new()-based and factory-based
 * ReadArray overloads both narrow to the delegate one, as the first WriteArray does to the second,
 * so count handling lives in one place.
 */
using System;
using System.IO;
using Sollavo.Core.IO;

namespace Sollavo.Runtime.Presentation.Records
{
    /// <summary>
    /// Reads and writes arrays inside presentation records: a 7-bit encoded count, then each item
    /// in order. A null array is written as an empty one.
    /// </summary>
    public static class RecordHelper
    {
        public static T[] ReadArray<TContext, T>(TContext context, RuntimeBinaryReader reader)
            where T : IRecordReader<TContext>, new()
        {
            // Each element is a fresh instance from T's parameterless constructor.
            return ReadArray(context, reader, () => new T());
        }

        /// <summary>
        /// Each element is created by the factory, then reads itself; used where the array is typed
        /// by an interface.
        /// </summary>
        public static T[] ReadArray<TContext, T>(TContext context, RuntimeBinaryReader reader, Func<T> create)
            where T : IRecordReader<TContext>
        {
            return ReadArray(context, reader, (c, r) =>
            {
                T item = create();
                item.Read(c, r);
                return item;
            });
        }

        public static T[] ReadArray<TContext, T>(TContext context, RuntimeBinaryReader reader, Func<TContext, RuntimeBinaryReader, T> readItem)
        {
            // A count of 0 gives an empty array, never null; a count of 3 calls readItem three
            // times, in stream order.
            int count = reader.Read7BitEncodedInt();
            var result = new T[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = readItem(context, reader);
            }
            return result;
        }

        public static void WriteArray<TContext, T>(TContext context, BinaryWriter writer, T[] items)
            where T : IRecordWriter<TContext>
        {
            WriteArray(context, writer, items, (c, w, item) => item.Write(c, w));
        }

        public static void WriteArray<TContext, T>(TContext context, BinaryWriter writer, T[] items, Action<TContext, BinaryWriter, T> writeItem)
        {
            // Null writes the same single count byte as an empty array, so it reads back as empty.
            if (items == null)
            {
                writer.Write7BitEncodedInt(0);
                return;
            }
            writer.Write7BitEncodedInt(items.Length);
            foreach (var item in items)
            {
                writeItem(context, writer, item);
            }
        }

        public static byte[] ReadByteArray(BinaryReader reader)
        {
            int count = reader.Read7BitEncodedInt();
            return reader.ReadBytes(count);
        }

        public static void WriteByteArray(BinaryWriter writer, byte[] data)
        {
            if (data == null)
            {
                writer.Write7BitEncodedInt(0);
                return;
            }
            // The count, then the raw bytes: 200 bytes take a two-byte count prefix, since 200 is
            // at least 128, then 200 data bytes.
            writer.Write7BitEncodedInt(data.Length);
            writer.Write(data);
        }
    }
}
