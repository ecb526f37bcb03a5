/*
 * Exercises MetadataCollection through typed MetadataKey fields. A key with a default returns that
 * default until it is set, and each SetValue or DeleteValue is pushed through OnChanged by key
 * name. Changes made under SuspendNotifications never reach OnChanged, but they raise
 * PropertyChanged once per property, plus the indexer name, when the scope ends. Unregistered or
 * malformed key names are refused with ArgumentException.
 */
using System;
using System.Collections.Generic;
using Sollavo.Metadata;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Metadata
{
    /// <summary>
    /// MetadataCollection get, set, HasValue and OnChanged with MetadataKey&lt;T&gt;.
    /// </summary>
    public class MetadataCollectionTests
    {
        /// <summary>
        /// Count carries a default of 5, which GetValue returns while HasValue is still false;
        /// Title has no default.
        /// </summary>
        private static readonly MetadataKey<int> Count = new MetadataKey<int>("Count", 5);
        private static readonly MetadataKey<string> Title = new MetadataKey<string>("Title");

        [Fact]
        public void SetGetHasValueAndOnChangedWithTypedKeys()
        {
            var metadata = new MetadataCollection();
            var changed = new List<string>();
            metadata.OnChanged.Subscribe(key => changed.Add(key.Name));

            Assert.False(metadata.HasValue(Count));
            Assert.Equal(5, metadata.GetValue(Count));

            metadata.SetValue(Count, 12);
            metadata.SetValue(Title, "Return");

            Assert.True(metadata.HasValue(Count));
            Assert.Equal(12, metadata.GetValue(Count));
            Assert.Equal("Return", metadata.GetValue(Title));
            Assert.Equal(new[] { "Count", "Title" }, changed);
        }

        [Fact]
        public void SuspendedChangesAreDroppedButPropertyNamesAreReplayedOnce()
        {
            var metadata = new MetadataCollection();
            var changed = new List<string>();
            var properties = new List<string>();
            metadata.OnChanged.Subscribe(key => changed.Add(key.Name));
            metadata.PropertyChanged += (s, e) => properties.Add(e.PropertyName);

            // Two sets of Count inside the scope yield a single "Count" property change after
            // disposal, and no OnChanged event at all.
            using (metadata.SuspendNotifications())
            {
                metadata.SetValue(Count, 1);
                metadata.SetValue(Count, 2);
                Assert.Empty(properties);
            }

            Assert.Empty(changed);
            Assert.Equal(new[] { "Count", "Item[]" }, properties);

            // Outside a suspension, a delete is reported on OnChanged just like a set.
            metadata.DeleteValue(Count);
            Assert.False(metadata.HasValue(Count));
            Assert.Equal(new[] { "Count" }, changed);
        }

        [Fact]
        public void UnregisteredNameIsRefusedWithTheNameInTheMessage()
        {
            var metadata = new MetadataCollection();

            var error = Assert.Throws<ArgumentException>(() => metadata.SetValue("NoSuchKeyAnywhere", 1));
            Assert.Contains("NoSuchKeyAnywhere", error.Message);
        }

        [Fact]
        public void InvalidKeyNameIsRefused()
        {
            // A name that starts with a digit is refused when the key is built, before any
            // collection sees it.
            Assert.Throws<ArgumentException>(() => new MetadataKey<int>("2Count"));
        }
    }
}
