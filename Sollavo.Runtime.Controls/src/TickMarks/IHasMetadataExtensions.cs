/*
 * Null-tolerant wrappers over an object's metadata tick-mark operations. A null object reads as
 * having no tick mark (false or None), and writes or deletes on it do nothing.
 */
using Sollavo.Core.Metadata;

namespace Sollavo.Runtime.Controls.TickMarks
{
    public static class IHasMetadataExtensions
    {
        public static bool HasTickMark(this IHasMetadata? metadata)
        {
            return metadata?.Metadata.HasTickMark() ?? false;
        }

        public static void DeleteTickMark(this IHasMetadata? metadata)
        {
            if (metadata.HasTickMark())
                metadata?.Metadata.DeleteTickMark();
        }

        public static void SetTickMark(this IHasMetadata? metadata, TickMarkMetadata.TickMark tickMark)
        {
            metadata?.Metadata.SetTickMark(tickMark);
        }

        public static TickMarkMetadata.TickMark GetTickMark(this IHasMetadata? metadata)
        {
            return metadata?.Metadata.GetTickMark() ?? TickMarkMetadata.TickMark.None;
        }
    }
}
