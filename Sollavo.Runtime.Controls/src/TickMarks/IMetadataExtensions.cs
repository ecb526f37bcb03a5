/*
 * Reads and writes a TickMark in an IMetadata store under the TickMarkData key, stored as an int.
 * None is represented by the key's absence. Setting None deletes an existing entry, and reading
 * returns None when the key is absent or the metadata is null.
 */
using Sollavo.Core.Metadata;
using Sollavo.Core.Values;
using static Sollavo.Runtime.Controls.TickMarks.TickMarkMetadata;

namespace Sollavo.Runtime.Controls.TickMarks
{
    public static class IMetadataExtensions
    {
        public static bool HasTickMark(this IMetadata metadata)
        {
            if (metadata is null)
            {
                return false;
            }

            return metadata.HasValue(TickMarkData);
        }

        public static void DeleteTickMark(this IMetadata metadata)
        {
            if (HasTickMark(metadata))
            {
                metadata!.DeleteValue(TickMarkData);
            }
        }

        public static void SetTickMark(this IMetadata metadata, TickMark value)
        {
            // None is never stored: it removes an existing entry, and on metadata without the key
            // it falls through and changes nothing.
            if (HasTickMark(metadata) && value == TickMark.None)
            {
                DeleteTickMark(metadata);
                return;
            }

            if (value != TickMark.None)
            {
                metadata!.SetValue(TickMarkData, (int)value);
            }
        }

        private static Variant GetTickMarkMetadata(this IMetadata metadata)
        {
            if (metadata is null)
            {
                return Variant.ZeroInt32;
            }

            return metadata.GetValue(TickMarkData);
        }

        public static TickMark GetTickMark(this IMetadata metadata)
        {
            if (!HasTickMark(metadata))
            {
                return TickMark.None;
            }

            // The cast does not check the int against the enum members, so a stored int outside
            // 0..3 comes back as an unnamed TickMark value.
            return (TickMark)metadata!.GetTickMarkMetadata().AsInt32;
        }
    }
}
