/*
 * Checks the versioned binary record format: a Note is written at a chosen version, its header
 * signature is checked, and it is read back with only that version's fields. NoteSerializer writes
 * and reads the fields in the sequence the record machinery passes in, matching them by Id, and
 * fields missing from an older version keep the values set by Initialize. The file also checks
 * record arrays, null and empty byte arrays, refusal of data without the header, and that
 * AtomicFile replaces a file's whole content.
 */
using System.Collections.Generic;
using System.IO;
using Sollavo.Core;
using Sollavo.Core.IO;
using Sollavo.Core.IO.Records;
using Xunit;
using Record = Sollavo.Core.IO.Records.Record;

namespace Sollavo.IntelliForms.Tests.Core
{
    /// <summary>
    /// A versioned record keeps the fields of the version it was written with; a field added in a
    /// later version takes its Initialize default when an older record is read.
    /// </summary>
    public class RecordTests
    {
        /// <summary>
        /// The same type id, 9001, is declared for versions 1 and 2, both handled by
        /// NoteSerializer.
        /// </summary>
        [Record(9001, 1, typeof(NoteSerializer))]
        [Record(9001, 2, typeof(NoteSerializer))]
        public class Note : IInitializable
        {
            [RecordFieldInfo(1)]
            public string Title;

            /// <summary>
            /// StartVersion = 2 leaves Priority out of the field list of a version-1 record, so it
            /// is neither written nor read there.
            /// </summary>
            [RecordFieldInfo(2, StartVersion = 2)]
            public int Priority;

            /// <summary>
            /// These are the defaults for fields a record does not carry; the version-1 round trip
            /// expects Priority to come back as -1.
            /// </summary>
            public void Initialize()
            {
                Title = string.Empty;
                Priority = -1;
            }
        }

        public class NoteSerializer : RecordSerializerBaseByCtor<Note>
        {
            /// <summary>
            /// Writes only the fields passed in for the chosen version, in their given order;
            /// ReadType must walk the same sequence with matching encodings.
            /// </summary>
            protected override void WriteType(BinaryWriter writer, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, Note item)
            {
                foreach (var field in fields)
                {
                    if (field.Id == 1)
                        writer.Write(item.Title);
                    else if (field.Id == 2)
                        writer.Write7BitEncodedInt(item.Priority);
                }
            }

            /// <summary>
            /// Mirrors WriteType field by field: string for Id 1, 7-bit encoded int for Id 2; any
            /// change on one side must be made on the other.
            /// </summary>
            protected override void ReadType(BinaryReader reader, RecordTypeHeader typeHeader, IEnumerable<RecordFieldInfoAttribute> fields, ref Note item)
            {
                foreach (var field in fields)
                {
                    if (field.Id == 1)
                        item.Title = reader.ReadString();
                    else if (field.Id == 2)
                        item.Priority = reader.Read7BitEncodedInt();
                }
            }
        }

        /// <summary>
        /// Writes the note, checks the bytes start with the type header, then rewinds and reads a
        /// fresh Note from the same stream.
        /// </summary>
        private static Note WriteAndRead(Note note, int version)
        {
            using (var stream = new MemoryStream())
            {
                Record.Write(new BinaryWriter(stream), note, version);
                Assert.True(Record.IsTypeHeaderData(stream.ToArray()));
                stream.Position = 0;
                return Record.Read<Note>(new BinaryReader(stream));
            }
        }

        [Fact]
        public void VersionedRecordRoundTripsAndAtomicFileReplacesWhole()
        {
            var note = new Note { Title = "rent", Priority = 3 };

            // Version -1 gives back both fields, the same result as writing the latest version, 2.
            var newest = WriteAndRead(note, -1);
            Assert.Equal("rent", newest.Title);
            Assert.Equal(3, newest.Priority);

            // Written as version 1, Priority is left out, so the read note has Initialize's -1
            // instead of 3.
            var first = WriteAndRead(note, 1);
            Assert.Equal("rent", first.Title);
            Assert.Equal(-1, first.Priority);

            // A unique file name in the temp folder, so parallel or repeated runs do not share a
            // file.
            var path = Path.Combine(Path.GetTempPath(), "atomic-" + System.Guid.NewGuid().ToString("N") + ".bin");
            try
            {
                AtomicFile.WriteAllBytes(path, new byte[] { 1, 2, 3, 4, 5, 6 });
                // The second write is shorter; if the old content were only overwritten in place,
                // bytes 3 to 6 would remain and the comparison would fail.
                AtomicFile.WriteAllBytes(path, new byte[] { 9, 8 });
                Assert.Equal(new byte[] { 9, 8 }, AtomicFile.ReadAllBytes(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void RecordArraysAndByteArraysKeepCountsAndNulls()
        {
            using (var stream = new MemoryStream())
            {
                var writer = new BinaryWriter(stream);
                // Each array is written with its count first, which is how the reader knows where
                // one array ends and the next begins.
                Record.WriteArray(writer, new[] { new Note { Title = "a", Priority = 1 }, new Note { Title = "b", Priority = 2 } });
                Record.WriteArray(writer, new Note[0]);
                // Null and empty byte arrays are written differently: one reads back as null, the
                // other as an empty array.
                Record.WriteByteArray(writer, null);
                Record.WriteByteArray(writer, new byte[0]);
                // Elements that are not records are written through the given delegate; 300 takes
                // two bytes in 7-bit encoding (0xAC, 0x02), while 5 takes one.
                Record.WriteArray(writer, new[] { 5, 300 }, (w, i) => w.Write7BitEncodedInt(i));

                stream.Position = 0;
                var reader = new BinaryReader(stream);
                var notes = Record.ReadArray<Note>(reader);
                Assert.Equal(new[] { "a", "b" }, new[] { notes[0].Title, notes[1].Title });
                Assert.Equal(2, notes[1].Priority);
                Assert.Empty(Record.ReadArray<Note>(reader));
                Assert.Null(Record.ReadByteArray(reader));
                Assert.Empty(Record.ReadByteArray(reader));
                Assert.Equal(new[] { 5, 300 }, Record.ReadArray(reader, r => r.Read7BitEncodedInt()));
                // The position is at the end of the stream, so every write was consumed by its
                // matching read with nothing left over.
                Assert.Equal(stream.Length, stream.Position);
            }
        }

        [Fact]
        public void DataWithoutTheHeaderSignatureIsRefused()
        {
            // These two bytes are not accepted as type header data.
            Assert.False(Record.IsTypeHeaderData(new byte[] { (byte)'#', (byte)'R' }));
            using (var stream = new MemoryStream(new byte[] { 1, 2, 3, 4, 5, 6 }))
                Assert.Throws<VersionedRecordException>(() => Record.Read<Note>(new BinaryReader(stream)));
        }
    }
}
