/*
 * Checks the file system helpers and metadata files. The watcher creates a missing folder and
 * reports changes to its one file only. JsonMetadataSerializer writes the persistent keys and, on
 * reading, keeps only names that a registered key has. The assembly attribute registers Keys so
 * that names in a file can be mapped back to keys, and each test works in its own temp root, which
 * Dispose removes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Sollavo.Infrastructure.Utilities;
using Sollavo.IntelliForms.Infrastructure.Settings;
using Sollavo.IntelliForms.Infrastructure.Storage;
using Sollavo.Metadata;
using Xunit;

// Registers the keys of these tests by name, as a part registers its preference keys.
[assembly: MetadataKeyProviderClass(typeof(Sollavo.IntelliForms.Tests.Infrastructure.StorageTests.Keys))]

namespace Sollavo.IntelliForms.Tests.Infrastructure
{
    /// <summary>
    /// The file system and its watcher, and metadata files written and read
    /// back through StorageUtils and JsonMetadataSerializer.
    /// </summary>
    public class StorageTests : IDisposable
    {
        /// <summary>
        /// Keys shaped as InfrastructureMetadataKeys' (which waits for MetadataKey's isRoaming).
        /// </summary>
        public static class Keys
        {
            /// <summary>
            /// Each key takes a name and a default; DevModeEnabled alone passes a third argument,
            /// false, and it is the key the round trip expects never to be written.
            /// </summary>
            public static readonly MetadataKey<FormsSavedFormsPathSettings> SavedFormsPath = new("Test_SavedFormsPath", new FormsSavedFormsPathSettings());
            public static readonly MetadataKey<FormsAutoSaveSettings> AutoSaveForms = new("Test_AutoSaveForms", new FormsAutoSaveSettings());
            public static readonly MetadataKey<bool> ShowTheFormTabsOnLeft = new("Test_ShowTheFormTabsOnLeft", false);
            public static readonly MetadataKey<bool> DevModeEnabled = new("Test_DevModeEnabled", false, false);
        }

        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets its own root.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "infra-storage-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Checked first because a test may not create the root at all.
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }

        [Fact]
        public void TheWatcherMakesTheMissingFolderAndReportsChangesOfItsFile()
        {
            var file = Path.Combine(_root, "prefs", "user.prefs");
            var fileSystem = new FileSystem();
            // Fully qualified because System.IO, also in use, has its own FileSystemWatcher.
            var watcher = new Sollavo.Infrastructure.Utilities.FileSystemWatcher(fileSystem);
            // The handler runs on another thread, so the test waits on the event and collects
            // names in a concurrent queue.
            using var changed = new ManualResetEventSlim();
            var names = new ConcurrentQueue<string>();
            watcher.FileChanged += (s, e) =>
            {
                names.Enqueue(((FileSystemEventArgs)e).Name);
                changed.Set();
            };

            // Sets up the watch on a file whose folder does not exist yet; the next lines show the
            // folder is made and the file is not.
            watcher.SetupWatcher(file);
            Assert.True(fileSystem.DirectoryExists(Path.GetDirectoryName(file)));
            Assert.False(fileSystem.HasFile(file));

            fileSystem.WriteFile(file, new byte[] { 1, 2, 3 });
            // Waits up to ten seconds for the write to be reported.
            Assert.True(changed.Wait(TimeSpan.FromSeconds(10)));

            // Another file in the same folder is not reported.
            fileSystem.WriteFile(Path.Combine(_root, "prefs", "other.prefs"), new byte[] { 4 });
            // Gives any event for other.prefs time to arrive before the names are checked.
            Thread.Sleep(500);
            Assert.All(names, name => Assert.Equal("user.prefs", name));
        }

        [Fact]
        public void PreferencesRoundTripThroughAMetadataFile()
        {
            var file = Path.Combine(_root, "Clients", "prefs.json");
            var saved = new List<KeyValuePair<MetadataKey, object>>
            {
                new(Keys.SavedFormsPath, new FormsSavedFormsPathSettings(new[] { @"C:\Data", @"D:\Old" }, @"C:\Data")),
                new(Keys.AutoSaveForms, new FormsAutoSaveSettings(true, 12)),
                new(Keys.ShowTheFormTabsOnLeft, true),
                // Not persistent: never written.
                new(Keys.DevModeEnabled, true),
            };

            var serializer = new JsonMetadataSerializer();
            // The Clients folder does not exist yet; the file is created along with it.
            using (var stream = StorageUtils.CreateReadWriteFile(file))
            {
                serializer.Serialize(stream, saved);
            }

            // A fresh collection, so every value found must come from the file.
            var metadata = new MetadataCollection();
            using (var stream = File.OpenRead(file))
            {
                serializer.Deserialize(stream, metadata);
            }

            // Compares the settings objects by equality, so these settings types must compare by
            // their contents.
            Assert.Equal(saved[0].Value, metadata.GetValue(Keys.SavedFormsPath));
            Assert.Equal(saved[1].Value, metadata.GetValue(Keys.AutoSaveForms));
            Assert.True(metadata.GetValue(Keys.ShowTheFormTabsOnLeft));
            Assert.False(metadata.HasValue(Keys.DevModeEnabled));

            // Names that no registered key has are passed over.
            using var unknown = new MemoryStream(System.Text.Encoding.UTF8.GetBytes("{\"NoSuchKey\":1,\"Test_ShowTheFormTabsOnLeft\":false}"));
            // This overload returns the pairs read instead of filling a collection.
            var read = serializer.Deserialize(unknown).ToList();
            Assert.Equal(new[] { "Test_ShowTheFormTabsOnLeft" }, read.Select(p => p.Key.Name));
        }
    }
}
