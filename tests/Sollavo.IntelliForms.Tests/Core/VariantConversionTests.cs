/*
 * Checks that a boxed long outside the Int32 range survives conversion to Variant.
 */
using Sollavo.Core.Values;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Core
{
    /// <summary>
    /// Conversions to and from Variant.
    /// </summary>
    public class VariantConversionTests
    {
        [Fact]
        public void LongOutsideInt32RangeKeepsItsValue()
        {
            // 4294967297 is 2^32 + 1, so if it were cut to 32 bits it would read back as 1.
            var value = ((object)4294967297L).ToVariant();

            Assert.Equal(4294967297m, value.AsDecimal);
        }
    }
}
