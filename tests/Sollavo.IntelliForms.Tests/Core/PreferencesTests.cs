/*
 * Checks that a preference repository hands only keys marked to persist to its storage, and that a
 * second repository over the same storage loads them back and becomes Current. It also checks that
 * CSV rows become metadata under a key prefix. RememberingStorage keeps the saved pairs in a list,
 * and its Load replays them, so a new repository built over the same instance sees exactly what
 * the last Save passed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sollavo.Core.Metadata;
using Sollavo.Core.Preferences;
using Sollavo.Core.Serialization;
using Sollavo.Core.Values;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Core
{
    public class PreferencesTests
    {
        /// <summary>
        /// PersistValue true, so Save is expected to pass this key to storage; ThisRunOnly below
        /// has false and should stay in memory only.
        /// </summary>
        private static readonly MetadataKey Kept = new MetadataKey { Name = "Tests.Kept", IntrinsicType = typeof(string), PersistValue = true };
        private static readonly MetadataKey ThisRunOnly = new MetadataKey { Name = "Tests.ThisRunOnly", IntrinsicType = typeof(bool), PersistValue = false };

        /// <summary>
        /// Keeps what it is given, the way a preferences file would.
        /// </summary>
        private class RememberingStorage : IPreferencesStorage
        {
            public List<KeyValuePair<MetadataKey, Variant>> Stored = new List<KeyValuePair<MetadataKey, Variant>>();

            public void Save(IEnumerable<IMetadataValue> metadata)
            {
                // Replaces Stored as a whole rather than appending, so the list holds only the set
                // from the most recent Save.
                Stored = metadata.Select(v => new KeyValuePair<MetadataKey, Variant>(v.Key, v.Value)).ToList();
            }

            public bool Load(IMetadata metadata)
            {
                foreach (var pair in Stored)
                    metadata.SetValue(pair.Key, pair.Value);
                // Returns true only when something was stored; an empty list loads nothing and
                // reports false.
                return Stored.Count > 0;
            }
        }

        [Fact]
        public void OnlyPersistedPreferencesAreSavedAndComeBackInANewRepository()
        {
            var storage = new RememberingStorage();
            var updates = new List<PreferenceRepository>();
            // The subscription ends with the using block, so updates collects only the
            // repositories announced inside this test.
            using (PreferenceRepository.PreferencesUpdated.Subscribe(updates.Add))
            {
                var first = new PreferenceRepository(storage);
                first.Metadata[Kept] = Variant.Create("value");
                first.Metadata[ThisRunOnly] = Variant.Create(true);
                first.Save();
                Assert.Contains(first, updates);

                // Built over the same storage, so its constructor is expected to load Stored and
                // make this repository Current.
                var second = new PreferenceRepository(storage);
                Assert.Same(second, PreferenceRepository.Current);
                Assert.Equal("value", second.Metadata[Kept].AsString);
                // ThisRunOnly was set on the first repository but never saved, so the second has
                // no value for it at all.
                Assert.False(second.Metadata.HasValue(ThisRunOnly));
            }
        }

        [Fact]
        public void CsvRowsBecomeMetadataUnderThePrefixAndEmptyCellsAreEmpty()
        {
            // The header row names the columns; the row "2024," has an empty last cell, and the
            // trailing newline adds no third row.
            var csv = "Year,Server\n2023,main\n2024,\n";
            var rows = CsvMetadataReader.ReadMetadata(new StringReader(csv), "ServerInfo.").ToList();

            // Each key name is the prefix joined to a header cell, e.g. "ServerInfo." + "Year".
            var year = MetadataKeyRegistry.Parse("ServerInfo.Year");
            var server = MetadataKeyRegistry.Parse("ServerInfo.Server");
            Assert.Equal(2, rows.Count);
            Assert.Equal("main", rows[0].GetValue(server).AsString);
            Assert.Equal("2024", rows[1].GetValue(year).AsString);
            Assert.True(rows[1].GetValue(server).IsEmpty);
        }
    }
}
