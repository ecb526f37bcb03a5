/*
 * Checks what DataAccessAttribute.ResolveAttribute gives for a class with the attribute and for
 * one without it.
 */
using Sollavo.Core.Data.Accessor;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Core
{
    /// <summary>
    /// Where a record is kept follows its DataAccess attribute; the resolved attribute carries the
    /// record's own id.
    /// </summary>
    public class DataAccessTests
    {
        [DataAccess("assets", UseVersioning = false, PreferCache = true)]
        public class Asset
        {
            public string Id { get; set; }
        }

        public class Plain
        {
            public int Id { get; set; }
        }

        [Fact]
        public void ResolvedAttributeKeepsTheDeclaredSettingsAndTakesTheRecordId()
        {
            var byObject = DataAccessAttribute.ResolveAttribute(new Asset { Id = "logo" });
            Assert.Equal("assets", byObject.CollectionName);
            // The key comes from the Id value of the instance passed in, logo here.
            Assert.Equal("logo", byObject.PrimaryKey);
            Assert.False(byObject.UseVersioning);
            Assert.True(byObject.PreferCache);

            // Plain has no attribute, so the collection name is null and UseVersioning is true;
            // its int Id 7 comes back as the text 7.
            var plain = DataAccessAttribute.ResolveAttribute(new Plain { Id = 7 });
            Assert.Null(plain.CollectionName);
            Assert.Equal("7", plain.PrimaryKey);
            Assert.True(plain.UseVersioning);
        }
    }
}
