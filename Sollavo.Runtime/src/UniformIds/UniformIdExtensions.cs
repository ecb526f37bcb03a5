using System;
using System.Collections.Generic;
using System.Text;
using Sollavo.Core;
using Sollavo.Core.Collections;
using Sollavo.Core.Diagnostics;
using Sollavo.Core.Values;

namespace Sollavo.Runtime.UniformIds
{
    /// <summary>
    /// Utility/Extension methods for working with UniformIds.
    /// </summary>
    public static class UniformIdExtensions
    {
        /// <summary>
        /// Shorthand that wraps the axis/value pair in a PortableIdSegment.
        /// </summary>
        public static IUniformId CreateChildId(this IUniformId id, UniformIdAxis axis, object value)
        {
            return id.CreateChildId(new PortableIdSegment(axis, value));
        }

        /// <summary>
        /// A faster version of CompareTo which does not deep-copy the child id's.
        /// </summary>
        public static Int32 FastCompareTo(this IUniformId id1, IUniformId id2)
        {
            // Null sorts first. Segments are compared before parents, so this order differs from
            // CompareTo, which compares parents first. Do not mix the two within one sort.
            if (id1 == null)
            {
                return id2 == null ? 0 : -1;
            }

            if (id2 == null)
            {
                return 1;
            }

            int axisidComparison = id1.Segment.CompareTo(id2.Segment);
            if (axisidComparison != 0)
            {
                return axisidComparison;
            }

            if ((id1.Parent != null) && (id2.Parent != null))
            {
                // Once segments tie, this calls the parent-first CompareTo on the parents.
                return id1.Parent.CompareTo(id2.Parent);
            }

            // Equal segments with no parents compare equal. If only one has a parent, the
            // parentless id sorts after the other.
            if ((id1.Parent == null) && (id2.Parent == null))
            {
                return 0;
            }
            // Parents don't match, it's probably not true child relation, assume 1 > 2.
            return id1.Parent == null ? 1 : -1;
        }

        /// <summary>
        /// This comparison is different than the standard implementation since the default sorting uses the canonical string representation which will
        /// result is many cultural comparisons and will not sort a date correctly
        /// </summary>
        /// <summary>
        /// Compare two UniformIds for sorting.
        /// </summary>
        public static int CompareTo(this IUniformIdSegment segment1, IUniformIdSegment segment2)
        {
            // We sort by Axis and Id order before comparing the display string
            // this is designed to make sorting invoice, PO, and other ID columns much faster.  But also provide for natural sorting of numbers when pulling from
            // server since most all IDs are stored as Int32.  
            var axisComparison = segment1.Axis.CompareTo(segment2.Axis);
            // Axis order decides first; values are only compared within the same axis.
            if (axisComparison != 0)
            {
                return axisComparison;
            }

            // Compare Values
            if (segment1.Value == null)
            {
                // A null value sorts before any non-null value.
                return segment2.Value == null ? 0 : -1;
            }

            if (segment2.Value == null)
            {
                return 1;
            }

            var comparable1 = segment1.Value as IComparable;
            // Values compare natively only when both have exactly the same runtime type, so Int32
            // ids sort 2 before 10. An Int32 against an Int64 falls back to strings, where "10"
            // sorts before "2".
            if (comparable1 != null && segment1.Value.GetType() == segment2.Value.GetType())
            {
                return comparable1.CompareTo(segment2.Value);
            }

            // string.CompareTo is culture-sensitive under the current culture.
            return segment1.Value.ToString().CompareTo(segment2.Value.ToString());
        }

        /// <summary>
        /// This comparison is different than the standard implementation since the default sorting uses the canonical string representation which will
        /// result is many cultural comparisons and will not sort a date correctly
        /// </summary>
        /// <summary>
        /// Compare two UniformIds for sorting.
        /// </summary>
        public static int CompareTo(this IUniformId id1, IUniformId id2)
        {
            // Null sorts first. Ancestors are compared from the root down, and the segment only
            // decides when all parents tie.
            if (id1 == null)
            {
                return id2 == null ? 0 : -1;
            }

            if (id2 == null)
            {
                return 1;
            }

            if ((id1.Parent != null) && (id2.Parent != null))
            {
                var comparison = id1.Parent.CompareTo(id2.Parent);
                if (comparison != 0)
                {
                    return comparison;
                }
            }
            else
            {
                // When only one id has a parent, the parentless id sorts after the other
                // regardless of segments.
                if ((id1.Parent == null) && (id2.Parent == null))
                {
                    return id1.Segment.CompareTo(id2.Segment);
                }

                // Parents don't match, it's probably not true child relation
                return id1.Parent == null ? 1 : -1;
            }

            return id1.Segment.CompareTo(id2.Segment);
        }

        /// <summary>
        /// Computes a hash code for a UniformId.
        /// </summary>
        public static int GetHashCode(IUniformId obj)
        {
            // Recursive over the parent chain, with null contributing 0. The parent hash, axis
            // hash and value hash are each multiplied by 397 and then xored.
            if (obj == null)
            {
                return 0;
            }

            IUniformIdSegment idSegment = obj.Segment;
            return (GetHashCode(obj.Parent) * 397) ^
                   (idSegment != null ? idSegment.Axis.GetHashCode() : 0) * 397 ^
                   (idSegment != null ? idSegment.Value != null ? idSegment.Value.GetHashCode() : 0 : 0) * 397;
        }

        /// <summary>
        /// Returns true if the two uniform Ids are equivalent, false otherwise.
        /// </summary>
        public static bool IsEqualTo(this IUniformIdSegment segment1, IUniformIdSegment segment2)
        {
            // Axes are equal when their AxisIds match, even as different objects. Values use
            // Equals, so a boxed 1 and 1L are not equal.
            if (segment1.Axis.AxisId != segment2.Axis.AxisId)
            {
                return false;
            }
            
            var value1 = segment1.Value;
            var value2 = segment2.Value;

            return value1 == null ? value2 == null : value1.Equals(value2);
        }

        /// <summary>
        /// Returns true if the two UniformIds are equivalent, false otherwise.
        /// </summary>
        public static bool IsEqualTo(this IUniformId id1, IUniformId id2)
        {
            // True only when every level's segments match and both chains have the same depth.
            if (id1 == null)
            {
                return id2 == null;
            }

            if (id2 == null)
            {
                return false;
            }

            if (id1.Segment.IsEqualTo(id2.Segment))
            {
                if ((id1.Parent == null) &&
                    (id2.Parent == null))
                {
                    return true;
                }

                if ((id1.Parent != null) &&
                    (id2.Parent != null))
                {
                    return id1.Parent.IsEqualTo(id2.Parent);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true if idToResolve is a more general/relative form of candidate.
        /// </summary>
        public static bool Matches(this IUniformId idToResolve, IUniformId candidate)
        {
            if (idToResolve == null)
            {
                return candidate == null;
            }

            if (candidate == null)
            {
                return false;
            }

            bool axisHandled = false;
            // The axis of idToResolve decides. If it reports the match as handled, parents are not
            // compared. Otherwise both parents must be null or must match recursively.
            if (idToResolve.Segment.Axis.Matches(idToResolve.Segment.Value, candidate.Segment, ref axisHandled))
            {
                if (axisHandled)
                {
                    return true;
                }

                if ((idToResolve.Parent == null) &&
                    (candidate.Parent == null))
                {
                    return true;
                }

                if ((idToResolve.Parent != null) &&
                    (candidate.Parent != null))
                {
                    return Matches(idToResolve.Parent, candidate.Parent);
                }
            }

            return false;
        }

        /// <summary>
        /// Determine the parent in the id starting with the Id and then up the parent hierarchy chain. 
        /// Ex. "NonInventoryPart"/100, "NonInventoryPart" will return the NonInventoryPart since it matches "Module"
        /// Ex. 3/28/2013.NonInventoryPart.SalesInvoice.100, Module, will return the 3/28/2013.NonInventoryPart.SalesInvoice
        /// if no match exists null is returned
        /// </summary>
        public static IUniformId GetParentId(this IUniformId id, UniformIdAxis parentAxis)
        {
            // Starts with id itself, so the id is returned unchanged when its own axis is
            // parentAxis.
            while (id != null)
            {
                if (id.Segment.Axis == parentAxis)
                {
                    return id;
                }

                id = id.Parent;
            }

            return null;
        }

        /// <summary>
        /// Determine the parent in the id starting with the NavigatableObject's Id and then up the parent hierarchy chain. 
        /// Ex. "NonInventoryPart"/100, "NonInventoryPart" will return the NonInventoryPart since it matches "Module"
        /// Ex. 3/28/2013.NonInventoryPart.SalesInvoice.100, Module, will return the 3/28/2013.NonInventoryPart.SalesInvoice
        /// if no match exists null is returned
        /// </summary>
        public static IUniformId GetParentId(this INavigableByUniformId navigator, UniformIdAxis parentAxis)
        {
            return GetParentId(navigator.UniformId, parentAxis);
        }

        /// <summary>
        /// Determine the parent in the id starting with the id and then up the parent hierarchy chain. 
        /// Ex. "NonInventoryPart"/100, "NonInventoryPart" will return the NonInventoryPart since it matches "Module"
        /// Ex. 3/28/2013.NonInventoryPart.SalesInvoice.100, Module, will return the 3/28/2013.NonInventoryPart.SalesInvoice
        /// if no match exists null is returned
        /// </summary>
        public static INavigableByUniformId GetParentNavigator(this INavigableByUniformId navigator, UniformIdAxis parentAxis)
        {
            // Same walk over navigators, starting with navigator itself.
            while (navigator != null)
            {
                if (navigator.UniformId.Segment.Axis == parentAxis)
                {
                    return navigator;
                }

                navigator = navigator.ParentNavigator;
            }

            return null;
        }

        /// <summary>
        /// If navigator has a child at the 'axis/value' position, return it, else return null.
        /// </summary>
        public static IHasUniformId GetChild(this INavigableByUniformId navigator, UniformIdAxis axis, object value)
        {
            return navigator.GetChild(new PortableIdSegment(axis, value));
        }

        /// <summary>
        /// If navigator has a child at the 'axis/value' position, return its Id, else return null.
        /// </summary>
        public static IUniformId GetChildId(this INavigableByUniformId navigator, IUniformIdSegment segment)
        {
            IHasUniformId child = navigator.GetChild(segment);
            return child != null ? child.UniformId : null;
        }
        /// <summary>
        /// If navigator has a child at the 'axis/value' position, return it's Id, else return null.
        /// </summary>
        public static IUniformId GetChildId(this INavigableByUniformId navigator, UniformIdAxis axis, object value)
        {
            IHasUniformId child = navigator.GetChild(new PortableIdSegment(axis, value));
            return child != null ? child.UniformId : null;
        }

        /// <summary>
        /// If navigator has a child at the 'axis/value' position, return it's Id, 
        /// else create it an Id.
        /// </summary>
        public static IUniformId ImplementNaiveGetChildId(this INavigableByUniformId navigator, IUniformIdSegment segment)
        {
            var naiveId = navigator.GetChildId(segment);
            // The id is built even when no child exists, so it may name an object that does not
            // exist.
            return naiveId ?? new UniformId(navigator.UniformId, segment);
        }

        /// <summary>
        /// Recursively search this navigator and its parent(s) for a navigator with an id that matches 'idToResolve'
        /// Returns the found navigator, or null if none found.
        /// </summary>
        /// <remarks>
        /// Example: this navigator's id = "0/Parent/5/InventoryPart/3", request for id="5/InventoryPart/3" 
        /// Search results:
        /// This navigator has no match.
        /// Parent navigator does not match.
        /// Grandparent navigator's id "0/Parent/5/InventoryPart/3" matches "5/InventoryPart/3", 
        /// so Grandparent navigator checks for id "InventoryPart/3" and returns it.
        /// </remarks>
        public static IHasUniformId ResolveId(this INavigableByUniformId navigator, IUniformId idToResolve)
        {
            // Order of attempts: an exact match here; for relative ids, a match on an ancestor; a
            // child lookup here when the id's parent matches; resolving the parent part first; and
            // finally a retry from the parent navigator.
            if (Matches(idToResolve, navigator.UniformId))
            {
                return navigator;
            }
            else
            {
                // If we're doing a local resolve (like "SalesInvoice" or "NonInventoryPart"/100), deep search the hierarchy
                if (idToResolve.Segment.Axis.IsRelative)
                {
                    // Deep search all my parent navigators for a "Module/SalesInvoice" or "NonInventoryPart/100" navigator
                    while ((navigator = navigator.ParentNavigator) != null)
                    {
                        // Relative ids are matched against ancestors only, with no child lookups;
                        // null comes back when no ancestor matches.
                        if (Matches(idToResolve, navigator.UniformId))
                        {
                            return navigator;
                        }
                    }

                    return null;
                }
                else if (Matches(idToResolve.Parent, navigator.UniformId))
                {
                    // If the parent part of id matches my id, try get a child with the last part of id from me.
                    return navigator.GetChild(idToResolve.Segment);
                }
                else
                {
                    // If we have a parent part of id, try to get the whole (relative) parent, and then ask it to resolve the rest of the id
                    if (idToResolve.Parent != null)
                    {
                        // Recursion depth grows with both the id length and the navigator depth.
                        var parent = navigator.ResolveId(idToResolve.Parent);
                        var parentNavigator = parent as INavigableByUniformId;
                        if (parentNavigator != null)
                        {
                            return parentNavigator.GetChild(idToResolve.Segment);
                        }
                    }

                    // No match, keep looking in the parent navigators
                    return (navigator.ParentNavigator == null ? null : navigator.ParentNavigator.ResolveId(idToResolve));
                }
            }
        }

        /// <summary>
        /// Recursively search this navigator and its parent(s) for a navigator with an id that matches 'idToResolve'
        /// Upon a match, set the portable ID and return id; else, return null.
        /// </summary>
        /// <remarks>
        /// Example: this navigator's id = "0/Parent/5/InventoryPart/3", request for id="5/InventoryPart/3" 
        /// Search results:
        /// This navigator has no match.
        /// Parent navigator does not match.
        /// Grandparent navigator's id "0/Parent/5/InventoryPart/3" matches "5/InventoryPart/3", 
        /// so Grandparent navigator checks for id "InventoryPart/3" and returns it.
        /// </remarks>
        public static IUniformId MakeNonRelative(this INavigableByUniformId navigator, IUniformId idToResolve)
        {
            // Mirrors ResolveId but builds portable ids without asking for children, so the result
            // may name an object that does not exist. A null input gives null.
            if (idToResolve == null)
            {
                return null;
            }

            if (Matches(idToResolve, navigator.UniformId))
            {
                return navigator.UniformId;
            }

            if (Matches(idToResolve.Parent, navigator.UniformId))
            {
                return navigator.UniformId.CreatePortableId(idToResolve.Segment);
            }
            else
            {
                // If we have a parent part of id, try to get the whole (relative) parent, and then ask it to make the parent non relative and return it.
                if (idToResolve.Parent != null)
                {
                    IUniformId parent = navigator.MakeNonRelative(idToResolve.Parent);
                    if (parent != null)
                    {
                        return parent.CreatePortableId(idToResolve.Segment);
                    }
                }

                // No match, keep looking in the parent navigators
                return navigator.ParentNavigator != null ? navigator.ParentNavigator.MakeNonRelative(idToResolve) : null;
            }
        }

        /// <summary>
        /// Returns the Root (topmost) Id of id.
        /// </summary>
        /// <param name="id">The Id.</param>
        /// <returns>
        /// The Id of the topmost Parent of id.
        /// </returns>
        private static IUniformId GetRootId(this IUniformId id)
        {
            while (id.Parent != null)
            {
                id = id.Parent;
            }

            return id;
        }

        /// <summary>
        /// Determine if Id and Context share the same root in the tree i.e. they are essentially in the same data tree structure
        /// </summary>
        public static bool SharesSameRoot(this IUniformId id, IUniformId context)
        {
            // The roots must be the very same object; two equal but separately built roots do not
            // count.
            return (ReferenceEquals(GetRootId(id), GetRootId(context)));
        }

        public static IUniformId CreateRelativeId(this IUniformId id, UniformIdAxis relativeTo)
        {
            // The first segment on relativeTo, and everything above it, is replaced by a single
            // relative segment with a null value. For example, A/B/C relative to B's axis gives
            // Relative/C. relativeTo must occur in the chain, or the recursion reaches a null id.
            if (id.Segment.Axis == relativeTo)
            {
                return new PortableId(null, UniformId.RelativeUniformIdAxis, null);
            }

            return CreateRelativeId(id.Parent, relativeTo).CreatePortableId(id.Segment);

        }

        /// <summary>
        /// Create a UniformId that can be sent over the wire.
        /// </summary>
        public static IUniformId CreatePortableId(this IUniformId id)
        {
            // A PortableId is returned as is, never copied. Any other id has its whole parent
            // chain converted.
            if (id is PortableId)
            {
                return id;
            }

            return CreatePortableId(id.Parent, id.Segment);
        }

        /// <summary>
        /// Create a Portable UniformId from a parent Id and a lastSegment.
        /// </summary>
        public static IUniformId CreatePortableId(this IUniformId parent, IUniformIdSegment lastSegment)
        {
            return new PortableId((parent != null) ? parent.CreatePortableId() as PortableId : null, lastSegment.Axis, lastSegment.Value);
        }

        /// <summary>
        /// Create a Portable UniformId from a parent Id and a lastSegment.
        /// </summary>
        public static IUniformId CreatePortableId(this IUniformId parent, UniformIdAxis axis, object value)
        {
            return new PortableId((parent != null) ? parent.CreatePortableId() as PortableId : null, axis, value);
        }

        /// <summary>
        /// Returns the Item in Collection that corresponds to the specified 'axis/id' Uniform Id, or null if not found.
        /// </summary>
        public static IHasUniformId GetChild<TKey, TItem>(this IItemProvider<TKey, TItem> collection, IUniformIdSegment segment)
            where TKey : IComparable<TKey>, IEquatable<TKey>
            where TItem : IIdentifiable<TKey>, IHasUniformId
        {
            // The value is converted to TKey and used as the key; the segment's axis is not
            // checked.
            return collection.GetItem(segment.GetValue<TKey>());
        }

        /// <summary>
        /// Recreate the canonical debug string.
        /// </summary>
        private static void UniformIdDebugString(this IUniformId id, StringBuilder dest)
        {
            // The parent is written first, so the text reads from root to leaf as
            // "axis:value/axis:value". A null value appends nothing.
            if (id.Parent != null)
            {
                UniformIdDebugString(id.Parent, dest);
                dest.Append('/');
            }

            dest.Append(id.Segment.Axis);
            dest.Append(':');
            dest.Append(id.Segment.Value);
        }

        /// <summary>
        /// Recreate the canonical debug string.
        /// </summary>
        public static string UniformIdDebugString(this IUniformId id)
        {
            StringBuilder builder = new StringBuilder();
            id.UniformIdDebugString(builder);
            return builder.ToString();
        }

        /// <summary>
        /// Same root-to-leaf order with "/" separators, but each segment's text is produced by its
        /// axis.
        /// </summary>
        public static void ToCanonicalString(this IUniformId id, StringBuilder dest)
        {
            if (id.Parent != null)
            {
                ToCanonicalString(id.Parent, dest);
                dest.Append('/');
            }
            id.Segment.Axis.ToCanonicalString(id.Segment.Value, dest);
        }

        public static string ToCanonicalString(this IUniformId id)
        {
            StringBuilder builder = new StringBuilder();
            id.ToCanonicalString(builder);
            return builder.ToString();
        }

        public static Variant ToRawVariant(this IUniformId id)
        {
            var segments = new List<Variant>();
            AddIdSegments(id, segments);
            return Variant.Create(segments);
        }
        /// <summary>
        /// Recursion adds the root first, so the list runs from root to leaf. A null id adds
        /// nothing, which makes the list empty.
        /// </summary>
        private static void AddIdSegments(IUniformId id, IList<Variant> segments)
        {
            if (id == null)
            {
                return;
            }

            AddIdSegments(id.Parent, segments);

            // Serializing values with an axis registry in this way has the potential to be very dangerous - the receiving end 
            // may not have an axis registry which knows what to do with the type, or may have an entirely different meaning
            // for that axis. Therefore, in general this method should only be used when dealing with ids that the local host
            // has produced, and not those which have been serialized from a remote host.
            var idSegment = Variant.CreateEnhancedValue(id.Segment.Axis.ToVariant(id.Segment.Value), Variant.Create(id.Segment.Axis.AxisId));

            segments.Add(idSegment);
        }
    }

    /// <summary>
    /// Compare two Uniform ID segments for equality.
    /// </summary>
    public class UniformIdSegmentEqualityComparer : IEqualityComparer<IUniformIdSegment>
    {
        /// <summary>
        /// A single shared instance; the comparer holds no state.
        /// </summary>
        public static readonly IEqualityComparer<IUniformIdSegment> Default = new UniformIdSegmentEqualityComparer();

        public bool Equals(IUniformIdSegment x, IUniformIdSegment y)
        {
            return x.IsEqualTo(y);
        }

        public int GetHashCode(IUniformIdSegment segment)
        {
            // Dictionaries need equal hashes for segments that IsEqualTo treats as equal, so
            // GetValueHashCode must agree with AxisId plus Value.Equals.
            return segment.Axis.GetValueHashCode(segment.Value);
        }
    }
}
