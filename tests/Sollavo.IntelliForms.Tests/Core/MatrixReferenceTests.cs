using Sollavo.Core.Matrix;
using Xunit;

namespace Sollavo.IntelliForms.Tests.Core
{
    /// <summary>
    /// A1 references: column letters come first, '$' marks an absolute part, and a reference must
    /// use the whole string.
    /// </summary>
    public class MatrixReferenceTests
    {
        [Fact]
        public void A1ReferencesParseAndPrintBack()
        {
            int pos = 0;
            Assert.True(MatrixReferenceParser.StringToRef("$B12", ref pos, out MatrixPos cell, out bool rowAbs, out bool colAbs));
            Assert.Equal(new MatrixPos(12, 2), cell);
            Assert.True(colAbs);
            Assert.False(rowAbs);
            Assert.Equal(4, pos);
            Assert.Equal("$B12", MatrixReferenceParser.A1Reference(rowAbs, cell.Row, colAbs, cell.Column));

            Assert.True(MatrixReferenceParser.StringToRef("AB7:IV65536", out MatrixRange range, false));
            Assert.Equal(new MatrixRange(7, 28, 65536, 256), range);

            Assert.Equal("AB", MatrixReferenceParser.ColNumToString(28));

            // Trailing text makes the reference malformed.
            Assert.False(MatrixReferenceParser.StringToRef("A1x", out MatrixPos _));
        }

        [Fact]
        public void ColumnAndRowLimitsAreKept()
        {
            // Z is the last one-letter column and AA the first two-letter one.
            Assert.Equal("Z", MatrixReferenceParser.ColNumToString(26));
            Assert.Equal("AA", MatrixReferenceParser.ColNumToString(27));
            Assert.Equal("IV", MatrixReferenceParser.ColNumToString(256));

            // Column 257 (IW), three letters, row 0 and row 65537 are out of range.
            Assert.False(MatrixReferenceParser.StringToRef("IW1", out MatrixPos _));
            Assert.False(MatrixReferenceParser.StringToRef("ABC1", out MatrixPos _));
            Assert.False(MatrixReferenceParser.StringToRef("A0", out MatrixPos _));
            Assert.False(MatrixReferenceParser.StringToRef("A65537", out MatrixPos _));

            // A lone cell is a range only when that is allowed.
            Assert.False(MatrixReferenceParser.StringToRef("C3", out MatrixRange _, false));
            Assert.True(MatrixReferenceParser.StringToRef("C3", out MatrixRange single, true));
            Assert.Equal(new MatrixRange(3, 3, 3, 3), single);
        }
    }
}
