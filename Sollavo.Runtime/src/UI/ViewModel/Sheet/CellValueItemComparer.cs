using System.Collections.Generic;

namespace Sollavo.Runtime.UI.ViewModel.Sheet
{
    /// <summary>
    /// Provides a <see cref="IEqualityComparer{T}"/> for <see cref="CellValueItem"/>. Used for caching instances to avoid
    /// constant new allocations.
    /// </summary>
    public class CellValueItemComparer : IEqualityComparer<CellValueItem>
    {
        /// <summary>
        /// Two items are equal when both DisplayText and Value match by ordinal string equality;
        /// two nulls count as equal, one null never does.
        /// </summary>
        public bool Equals(CellValueItem cv1, CellValueItem cv2)
        {
            if (ReferenceEquals(cv1, cv2))
            {
                return true;
            }
            if (cv1 == null || cv2 == null)
            {
                return false;
            }
            return cv1.DisplayText == cv2.DisplayText && cv1.Value == cv2.Value;
        }

        public int GetHashCode(CellValueItem cv)
        {
            if (cv == null)
            {
                return 0;
            }

            // From .Net source
            int displayTextHashCode = cv.DisplayText == null ? 0 : cv.DisplayText.GetHashCode();
            int hashCode = cv.Value == null ? 0 : cv.Value.GetHashCode();
            // XOR of the two hashes keeps equal items hashing alike, but an item whose text and
            // value are the same string hashes to 0.
            return displayTextHashCode ^ hashCode;
        }
    }
}
