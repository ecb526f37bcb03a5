/*
 * Holds the fixed page size (15 by 11 inches) and print size (8.5 by 11 inches) as shared
 * read-only Dimension values.
 */
using Sollavo.Core.Layout;

namespace Sollavo.Runtime
{
    public static class DefaultDimensions
    {
        public static readonly Dimension PageWidth = Dimension.FromInches(15);
        public static readonly Dimension PageHeight = Dimension.FromInches(11);

        public static readonly Dimension PrintWidth = Dimension.FromInches(8.5);
        public static readonly Dimension PrintHeight = Dimension.FromInches(11);
    }
}
