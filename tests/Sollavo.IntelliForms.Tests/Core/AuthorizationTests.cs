/*
 * Checks that ProductCode reads a code's digit groups and that ProductCodeLookup finds an entry
 * only in a table it was given.
 */
using System.IO;
using System.Linq;
using System.Text;
using Sollavo.Core.Authorization;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Core
{
    /// <summary>
    /// The activation checks stay in force: a code is only read back, and the shipped (empty)
    /// product table refuses every seed.
    /// </summary>
    public class AuthorizationTests
    {
        [Fact]
        public void WellFormedCodeIsReadButTheShippedTableRefusesItsSeed()
        {
            var code = new ProductCode();

            Assert.True(code.CodeReverse("00999-00004-30200-12345"));
            Assert.Equal("009990000", code.CustNum);
            // Here the digits 009990000 come back as CustNum and 430200 as Seed.
            Assert.Equal("430200", code.Seed);

            Assert.Null(new ProductCodeLookup().CodeLookup(code.Seed));
            // A path with no file behind it gives an empty table rather than an error, so the
            // lookup again finds nothing.
            Assert.Null(ProductCodeLookup.FromFile(Path.Combine(Path.GetTempPath(), "no-such-product-table.csv")).CodeLookup(code.Seed));
        }

        [Fact]
        public void MalformedCodeIsRefusedAndClearsAnEarlierRead()
        {
            var code = new ProductCode();
            code.CodeReverse("00999-00004-30200-12345");

            // A letter in a group refuses the code and also clears the values the earlier read
            // set.
            Assert.False(code.CodeReverse("00999-0000A-30200-12345"));
            Assert.Null(code.Seed);
            Assert.Null(code.CustNum);
            Assert.False(code.CodeReverse(null));
        }

        [Fact]
        public void ProductTableRowsAreReadWithTheirConvertersAndFirstRowPerSeedWins()
        {
            // The quoted description keeps its comma, the component seeds are split on the
            // semicolon, and the second row repeats seed 798000, so its values must not replace
            // the first row's.
            var table = "798000,Federal,278001;279001,root,Y,1,\"IRS, Atlantic\",798,\n" +
                        "798000,Other,,root,0,0,Duplicate,799,\n";
            var lookup = new ProductCodeLookup(new MemoryStream(Encoding.UTF8.GetBytes(table)));

            var entry = lookup.CodeLookup("798000");
            Assert.Equal("IRS, Atlantic", entry.ProgramDescription);
            Assert.Equal(new[] { "278001", "279001" }, entry.ComponentSeeds.ToArray());
            Assert.True(entry.IsStandalone);
            Assert.True(entry.IsTaxprep);
            Assert.Equal("798", entry.ProgramCode);
            // A component seed is not a table key of its own, so looking it up finds no entry.
            Assert.Null(lookup.CodeLookup("278001"));
        }
    }
}
