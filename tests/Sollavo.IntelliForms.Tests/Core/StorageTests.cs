/*
 * Writes bytes through several storage layers and reads them back: ZipDataStorage streams,
 * Container trees built by the zip, file and memory builders, zip entry and folder providers,
 * versioned file and memory data accessors, and folder item providers. Each test instance gets its
 * own temporary folder, created in the constructor and deleted with everything under it in
 * Dispose, so tests share no files. Zip archives are made empty by NewZip before use, while
 * containers.zip is left for the zip context or wrapper to create.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Sollavo.Core.Data.Accessor;
using Sollavo.Core.Storage;
using Sollavo.Core.Storage.FileSystem;
using Sollavo.Core.Storage.Memory;
using Sollavo.Core.Storage.Zip;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Core
{
    /// <summary>
    /// A stream put into the storages and read back.
    /// </summary>
    public class StorageTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the Guid gives each test a folder of its
        /// own.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "sollavo-storage-" + Guid.NewGuid().ToString("N"));

        public StorageTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Note has no serializer registered here; it is only used with MemoryDataAccessor.
        /// </summary>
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

        /// <summary>
        /// Keeps binary records as their bytes, the way the application's serializers hand them to
        /// the accessor.
        /// </summary>
        private class BinarySerializer : IDataSerializer
        {
            public byte[] Serialize(object obj)
            {
                // The cast limits this serializer to BinaryDataBase objects, the type it is
                // registered for.
                return ((BinaryDataBase)obj).Bytes;
            }

            public object Deserialize(byte[] bytes, Type type, string id = null)
            {
                // Needs the target type to have a constructor taking the id and the byte array, as
                // BinaryData is built below.
                return Activator.CreateInstance(type, id, bytes);
            }
        }

        private FileDataAccessor NewFolderStorage()
        {
            var folder = new FileDataAccessor(Path.Combine(_dir, "folder"));
            // Without this registration the accessor has no serializer for BinaryData saved in the
            // folder tests.
            folder.RegisterSerializer<BinaryDataBase>(new BinarySerializer());
            return folder;
        }

        private string NewZip()
        {
            var path = Path.Combine(_dir, "data.zip");
            // An update begun and committed with no changes leaves an existing, empty archive at
            // the path for ZipDataStorage to open.
            using (var zip = ZipFile.Create(path))
            {
                zip.BeginUpdate();
                zip.CommitUpdate();
            }
            return path;
        }

        private static string ReadAll(Stream stream)
        {
            // Disposing the StreamReader also disposes the stream it was given.
            using (var reader = new StreamReader(stream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// A root container of the builder's kind holding one content type, "Data"; the item "a"
        /// is written and read back through it. The context enciphers what it stores.
        /// </summary>
        private static byte[] PutAndReadBack(IContainerBuilder builder, IContainerContext context, byte[] data)
        {
            // Turns on the context's filter so the round trip goes through enciphering and
            // deciphering rather than plain bytes.
            context.ApplyDataFilter = true;
            // Both the metadata reader and writer use the file name "container.meta" for the root
            // container.
            var definition = new ContainerDefinition(builder.ContainerFactory,
                builder.GetContainerMetadataReader("container.meta"), builder.GetContainerMetadataWriter("container.meta"));
            definition.AddContentType("Data", new ContentDefinition(builder.SubContainerContentFactory));
            // The root has no parent container; its key is both type and id "Root".
            var root = new Container(null, ContainerKey.Create("Root", "Root"), context, definition);

            bool created;
            // Whether the item was new is not checked; the test only needs the item to exist
            // before writing.
            root.ItemsOfType("Data").GetOrCreateItem(ContainerKey.Create("Data", "a"), out created).WriteData(data);
            // GetItem looks the item up afresh, so the bytes come back through storage and not
            // from the instance that wrote them.
            return root.ItemsOfType("Data").GetItem(ContainerKey.Create("Data", "a")).ReadData();
        }

        [Fact]
        public void StreamPutIntoZipFolderAndMemoryStorageIsReadBack()
        {
            var zip = new ZipDataStorage(NewZip());
            zip.PutStream("forms/a.txt", new MemoryStream(Encoding.UTF8.GetBytes("zipped text")));
            Assert.Equal("zipped text", ReadAll(zip.GetStream("forms/a.txt")));
            var zipContainers = Path.Combine(_dir, "containers.zip");
            // containers.zip does not exist yet; the zip context is given a path it has to create.
            var zipped = PutAndReadBack(new ZipBasedContainerBuilder(), new ZipContainerContext(zipContainers), Encoding.UTF8.GetBytes("zipped item"));
            Assert.Equal("zipped item", Encoding.UTF8.GetString(zipped));

            var folderRoot = Path.Combine(_dir, "folder");
            var filed = PutAndReadBack(new FileBasedContainerBuilder(), new ContainerContext(folderRoot), new MemoryStream(Encoding.UTF8.GetBytes("filed text")).GetBytes());
            Assert.Equal("filed text", Encoding.UTF8.GetString(filed));
            // The file builder lays an item out as a folder named after its content type holding a
            // file named after its key.
            Assert.True(File.Exists(Path.Combine(folderRoot, "Data", "a")));

            // The memory builder keeps items in memory; the name given to the context is not a
            // folder.
            var kept = PutAndReadBack(new MemoryBasedContainerBuilder(), new ContainerContext("memory"), Encoding.UTF8.GetBytes("kept in memory"));
            Assert.Equal("kept in memory", Encoding.UTF8.GetString(kept));
        }

        [Fact]
        public void WithoutTheDataFilterBytesAreStoredAndReadBackPlain()
        {
            var context = new ContainerContext(Path.Combine(_dir, "plain"));
            var data = Encoding.UTF8.GetBytes("plain text");

            // ApplyDataFilter was not set, and Filter then returns the very array it was given.
            Assert.Same(data, context.Filter(data));
            Assert.Equal("plain text", Encoding.UTF8.GetString(context.Unfilter(data)));
        }

        [Fact]
        public void ZipBatchIsWrittenOnlyOnCommitAndMissingKeyGivesNull()
        {
            var path = NewZip();
            var zip = new ZipDataStorage(path);

            zip.BeginUpdate();
            zip.PutStream("a", new MemoryStream(new byte[] { 1 }));
            zip.PutStream("b", new MemoryStream(new byte[] { 2 }));
            // While the batch is open, put streams are not yet readable.
            Assert.Null(zip.GetStream("a"));
            zip.CommitUpdate();

            // After CommitUpdate both streams of the batch are readable.
            Assert.Equal(1, zip.GetStream("a").ReadByte());
            Assert.Equal(2, zip.GetStream("b").ReadByte());
            // A key never put gives null rather than an exception.
            Assert.Null(zip.GetStream("c"));
        }

        [Fact]
        public void ZipFolderProvidersSeeOnlyTheirOwnLevelAndMoveWholeFolders()
        {
            var wrapper = new ZipFileWrapper(Path.Combine(_dir, "containers.zip"));
            bool created;
            // Ids come back as full paths inside the zip, such as "Formsets/index".
            new ZipEntriesItemProvider(wrapper, "Formsets/abc").GetOrCreateItem("data", out created).Write(new byte[] { 7 });
            new ZipEntriesItemProvider(wrapper, "Formsets").GetOrCreateItem("index", out created).Write(new byte[] { 1 });

            var files = new ZipEntriesItemProvider(wrapper, "Formsets");
            // The entries provider over "Formsets" lists only the file directly in it, not
            // "Formsets/abc/data" one level down.
            Assert.Equal(new[] { "Formsets/index" }, files.Items.Select(i => i.Id));
            var folders = new ZipFoldersItemProvider(wrapper, "Formsets");
            // The folders provider over the same path lists only the subfolder.
            Assert.Equal(new[] { "Formsets/abc" }, folders.Items.Select(f => f.Id));

            // Renaming the folder carries its "data" entry along, as the read under "xyz" shows.
            Assert.True(folders.ChangeKey("abc", "xyz"));
            Assert.Null(folders.GetItem("abc"));
            Assert.Equal(new byte[] { 7 }, folders.GetItem("xyz").Files.GetItem("data").Read());
            // A second rename fails because "abc" no longer exists.
            Assert.False(folders.ChangeKey("abc", "xyz"));
        }

        /// <summary>
        /// Two containers nested in one zip (folders "Formsets/abc" and "Formsets/xyz"), each with
        /// its content type "Data" in a folder of its own: what one stores the other does not list.
        /// </summary>
        [Fact]
        public void NestedZipContainersListOnlyTheContentOfTheirOwnFolder()
        {
            var builder = new ZipBasedContainerBuilder();
            // Nested containers are built by SubContainerFactory, the root by ContainerFactory.
            var nested = new ContainerDefinition(builder.SubContainerFactory,
                builder.GetContainerMetadataReader("container.meta"), builder.GetContainerMetadataWriter("container.meta"));
            nested.AddContentType("Data", new ContentDefinition(builder.SubContainerContentFactory));
            var definition = new ContainerDefinition(builder.ContainerFactory,
                builder.GetContainerMetadataReader("container.meta"), builder.GetContainerMetadataWriter("container.meta"));
            definition.AddContainerType("Formsets", nested);
            var root = new Container(null, ContainerKey.Create("Root", "Root"), new ZipContainerContext(NewZip()), definition);

            bool created;
            var abc = root.ChildrenOfType("Formsets").GetOrCreateItem(ContainerKey.Create("Formsets", "abc"), out created);
            var xyz = root.ChildrenOfType("Formsets").GetOrCreateItem(ContainerKey.Create("Formsets", "xyz"), out created);
            abc.ItemsOfType("Data").GetOrCreateItem(ContainerKey.Create("Data", "a"), out created).WriteData(Encoding.UTF8.GetBytes("of abc"));

            // xyz was created alongside abc but lists nothing, so abc's item stays in abc's own
            // folder.
            Assert.Empty(xyz.ItemsOfType("Data").Items);
            Assert.Null(xyz.ItemsOfType("Data").GetItem(ContainerKey.Create("Data", "a")));
            Assert.Equal("of abc", Encoding.UTF8.GetString(abc.ItemsOfType("Data").GetItem(ContainerKey.Create("Data", "a")).ReadData()));
        }

        [Fact]
        public void FolderStorageKeepsVersionsAndListsAVersionedRecordOnce()
        {
            var folder = NewFolderStorage();
            folder.Save(new BinaryData("returns/r1", new byte[] { 1 }));
            // Saving the same id twice keeps both as versions 1 and 2.
            folder.Save(new BinaryData("returns/r1", new byte[] { 2 }));

            // Load without a version gives the latest save; version 1 still gives the first.
            Assert.Equal(new byte[] { 2 }, folder.Load<BinaryData>("returns/r1").Bytes);
            Assert.Equal(new byte[] { 1 }, folder.Load<BinaryData>("returns/r1", 1).Bytes);
            // Both versions appear as a single listed record, marked as versioned.
            var listed = folder.List("returns").Single();
            Assert.Equal("returns/r1", listed.Id);
            Assert.True(listed.IsVersioned);

            folder.Delete<BinaryData>("returns/r1");
            Assert.Null(folder.Load<BinaryData>("returns/r1"));
        }

        [Fact]
        public void MemoryAccessorMatchesIdsWithoutCaseAndLoadsOtherTypesAsDefault()
        {
            var memory = new MemoryDataAccessor();
            memory.Save(new Note("Mixed", "x"));

            // Ids match regardless of case: "Mixed" is found as "mIXED".
            Assert.Equal("x", memory.Load<Note>("mIXED").Text);
            // Asking for a type other than the stored one gives null instead of throwing.
            Assert.Null(memory.Load<string>("Mixed"));

            memory.Delete<Note>("MIXED");
            Assert.Null(memory.Load<Note>("Mixed"));
        }

        [Fact]
        public void AVersionThatReadsAsNullLeavesTheOtherVersionsStored()
        {
            using (var folder = new FileDataAccessorWithValidation(Path.Combine(_dir, "checked")))
            {
                folder.RegisterSerializer<BinaryDataBase>(new BinarySerializer());
                folder.Save(new BinaryData("returns/r1", new byte[] { 1 }));
                // A version saved asynchronously has no checksum, so the validating read gives null.
                folder.SaveAsync(new BinaryData("returns/r1", new byte[] { 2 })).Wait();

                // Only version 2 reads as null; version 1, saved with its checksum, still loads.
                Assert.Null(folder.Load<BinaryData>("returns/r1", 2));
                Assert.Equal(new byte[] { 1 }, folder.Load<BinaryData>("returns/r1", 1).Bytes);
            }
        }

        [Fact]
        public void FileStoresTakeAMissingFolderAsEmptyAndSeeItemsCreatedLater()
        {
            // No folder exists at "new" and no definition is given; metadata loading returns an
            // empty set instead of failing.
            var container = new Container(null, ContainerKey.Create("Root", "Root"), new ContainerContext(Path.Combine(_dir, "new")), null);
            Assert.Equal(0, new FileDescriptorReaderWriter("container.meta").LoadMetadata(container).Count);

            var suffixed = new FoldersWithSuffixedFilesItemProvider(Path.Combine(_dir, "suffixed"), ".x");
            // The provider's folder does not exist yet; it lists nothing rather than throwing.
            Assert.Empty(suffixed.Items);
            bool created;
            suffixed.GetOrCreateItem("a.x", out created).Write(new byte[] { 1 });
            // The item created after the provider was built is counted by it.
            Assert.Equal(1, suffixed.Count);
            Assert.Null(suffixed.GetItem("b.x"));
        }

        [Fact]
        public void RenamedItemsReportSuccessAndCarryTheNewKey()
        {
            bool created;
            var folders = new FoldersItemProvider(Path.Combine(_dir, "folders"));
            folders.GetOrCreateItem("abc", out created);
            Assert.True(folders.ChangeKey("abc", "xyz"));
            Assert.NotNull(folders.GetItem("xyz"));

            var items = new DataItemsProvider();
            items.GetOrCreateItem("a", out created);
            Assert.True(items.ChangeKey("a", "b"));
            // The renamed item reports the new key as its Id.
            Assert.Equal("b", items.GetItem("b").Id.AsString);
        }
    }
}
