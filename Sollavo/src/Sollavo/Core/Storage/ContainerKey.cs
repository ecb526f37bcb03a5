using System;
using Sollavo.Core.Values;

namespace Sollavo.Core.Storage
{
    /// <summary>
    /// Represents a container key.
    /// </summary>
    public class ContainerKey : IComparable<ContainerKey>, IEquatable<ContainerKey>
    {
        /// <summary>
        /// Constructs a new ContainerKey using item type and item id.
        /// </summary>
        /// <param name="itemType">The container item type.</param>
        /// <param name="itemId">The container item id.</param>
        public ContainerKey(Variant itemType, Variant itemId)
        {
            ItemType = itemType;
            ItemId = itemId;
        }

        /// <summary>
        /// Gets the container type of item.
        /// </summary>
        public Variant ItemType { get; private set; }

        /// <summary>
        /// Gets the container item id.
        /// </summary>
        public Variant ItemId { get; private set; }

        /// <summary>
        /// Compares the two supplied keys.
        /// </summary>
        /// <param name="other">The key to compare with the current instance.</param>
        /// <returns>1 if the sub-key is greater than the other key's sub-key, 0 if both keys are equal, or -1 if the sub-key is less than the other key's sub-key.</returns>
        public int CompareTo(ContainerKey other)
        {
            // Ordering is by item type first and item id second, e.g. (a,2) sorts before (b,1). A
            // null other throws.
            int order = ItemType.CompareTo(other.ItemType);
            return order == 0 ? ItemId.CompareTo(other.ItemId) : order;
        }

        /// <summary>
        /// Determines whether two keys refer to the same item.
        /// </summary>
        /// <param name="other">The key to compare with the current instance.</param>
        /// <returns>TRUE if the keys are the same; otherwise FALSE.</returns>
        public bool Equals(ContainerKey other)
        {
            // Equality compares both parts with Variant.Equals and throws on a null other.
            return ItemType.Equals(other.ItemType) && ItemId.Equals(other.ItemId);
        }

        /// <summary>
        /// Creates a container key with the given item type and item id.
        /// </summary>
        /// <param name="itemType">The item type.</param>
        /// <param name="itemId">The item id.</param>
        /// <returns>A container key.</returns>
        public static ContainerKey Create(Variant itemType, Variant itemId)
        {
            return new ContainerKey(itemType, itemId);
        }

        /// <summary>
        /// Retrieves the hash code for the current instance.
        /// </summary>
        /// <returns>An integer representing the key's hash code.</returns>
        public override int GetHashCode()
        {
            // XOR hash: keys whose type and id are swapped, such as (x,y) and (y,x), give the same
            // hash.
            return ItemType.GetHashCode() ^ ItemId.GetHashCode();
        }

        /// <summary>
        /// Determines if the current instance is equivalent to another.
        /// </summary>
        /// <param name="obj">An object to compare.</param>
        /// <returns>TRUE for equality; otherwise FALSE.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            ContainerKey other = obj as ContainerKey;
            // The cast to object compares by reference and avoids calling the overloaded ==
            // operator recursively.
            if ((object)other == null) return false;

            return Equals(other);
        }

        /// <summary>
        /// Determines whether two keys are equivalent.
        /// </summary>
        /// <param name="a">The first key.</param>
        /// <param name="b">The second key.</param>
        /// <returns>TRUE if the keys are the same; FALSE if not.</returns>
        public static bool operator ==(ContainerKey a, ContainerKey b)
        {
            // If both are null, or both are same instance, return true
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Both sides are non-null here, so the typed Equals cannot throw.
            return a.Equals(b);
        }

        /// <summary>
        /// Determines whether two keys are not equivalent.
        /// </summary>
        /// <param name="a">The first key.</param>
        /// <param name="b">The second key.</param>
        /// <returns>TRUE if the keys are not the same; FALSE if they are the same.</returns>
        public static bool operator !=(ContainerKey a, ContainerKey b)
        {
            return !(a == b);
        }


        /// <summary>
        /// Returns string representation (formatted) of the key.
        /// </summary>
        /// <returns>A string.</returns>
        public override string ToString()
        {
            // Formatted as type:id, e.g. "folder:42".
            return "{0}:{1}".FormatWith(ItemType.AsString, ItemId.AsString);
        }
    }
}
