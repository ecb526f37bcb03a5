/*
 * Declares the metadata key under which a tick mark is stored as a persisted int, and the TickMark
 * states that the int encodes.
 */
using Sollavo.Core.Metadata;
using System.Diagnostics;

namespace Sollavo.Runtime.Controls.TickMarks
{
    public sealed class TickMarkMetadata
    {
        #region Metadata Keys

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private const string TickMarkDataName = "TickMarkData";

        public static readonly MetadataKey TickMarkData = new()
        {
            Name = TickMarkDataName,
            PersistValue = true,
            IntrinsicType = typeof(int)
        };

        #endregion Metadata Keys

        /// <summary>
        /// Members take 0..3 in declaration order, and these ints are what gets persisted, so
        /// reordering them changes the meaning of stored data.
        /// </summary>
        public enum TickMark
        {
            None,
            Verified,
            NeedsReview,
            EntryChanged
        }
    }
}
