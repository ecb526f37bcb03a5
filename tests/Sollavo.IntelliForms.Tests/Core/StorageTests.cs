using System;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Storage.Zip;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Core
{
    /// <summary>
    /// Job 2 of issue 4: a stream put into the storages and read back.
    /// </summary>
    public class StorageTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "sollavo-storage-" + Guid.NewGuid().ToString("N"));

        public StorageTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [DataAccess("notes")]
        public class Note
        {
            public Note(string id, string text)
            {
                Id = id;
                Text = text;
            }

            public string Id { get; private set; }
            public string Text { get; private set; }
        }

        private string NewZip()
        {
            var path = Path.Combine(_dir, "data.zip");
            using (var zip = ZipFile.Create(path))
            {
                zip.BeginUpdate();
                zip.CommitUpdate();
            }
            return path;
        }

        private static string ReadAll(Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        [Fact]
        public void StreamPutIntoZipAndMemoryStorageIsReadBack()
        {
            var zip = new ZipDataStorage(NewZip());
            zip.PutStream("forms/a.txt", new MemoryStream(Encoding.UTF8.GetBytes("zipped text")));
            Assert.Equal("zipped text", ReadAll(zip.GetStream("forms/a.txt")));

            var memory = new MemoryDataAccessor();
            Assert.True(memory.Save(new Note("n1", "kept in memory")));
            Assert.Equal("kept in memory", memory.Load<Note>("n1").Text);
            Assert.Equal(new[] { "notes/n1" }, memory.List("notes/").Select(s => s.Id));
        }

        [Fact]
        public void ZipBatchIsWrittenOnlyOnCommitAndMissingKeyGivesNull()
        {
            var path = NewZip();
            var zip = new ZipDataStorage(path);

            zip.BeginUpdate();
            zip.PutStream("a", new MemoryStream(new byte[] { 1 }));
            zip.PutStream("b", new MemoryStream(new byte[] { 2 }));
            Assert.Null(zip.GetStream("a"));
            zip.CommitUpdate();

            Assert.Equal(1, zip.GetStream("a").ReadByte());
            Assert.Equal(2, zip.GetStream("b").ReadByte());
            Assert.Null(zip.GetStream("c"));
        }

        [Fact]
        public void MemoryAccessorMatchesIdsWithoutCaseAndLoadsOtherTypesAsDefault()
        {
            var memory = new MemoryDataAccessor();
            memory.Save(new Note("Mixed", "x"));

            Assert.Equal("x", memory.Load<Note>("mIXED").Text);
            Assert.Null(memory.Load<string>("Mixed"));

            memory.Delete<Note>("MIXED");
            Assert.Null(memory.Load<Note>("Mixed"));
        }
    }
}
