/*
 * Walks an object graph of ITrackable items by reflection and marks each processed item Unchanged,
 * with no modified properties. Children in list properties that are marked Deleted are removed
 * from their lists instead of visited. One ObjectVisitationHelper is passed through the whole
 * recursion from each root, and an item is processed only when its TryVisit call returns true.
 */
using System.Collections;
using System.Collections.Generic;
using SOLLAVO.Core.Common.Entities;
using System.Reflection;

namespace SOLLAVO.Core.Entities.Trackable.Common

{
    public static class TrackableExtensions
    {
        /// <summary>
        /// Mark all the items in this sub-graph as Unchanged
        /// </summary>
        public static void AcceptChanges(this ITrackable item)
        {
            AcceptChanges(item, null);
        }

        /// <summary>
        /// Mark all the items in these sub-graphs as Unchanged
        /// </summary>
        public static void AcceptChanges(this IEnumerable<ITrackable> items)
        {
            // Each root is passed a null helper rather than one shared across roots.
            foreach (var item in items)
            {
                AcceptChanges(item, null);
            }
        }

        static void AcceptChanges(this ITrackable item, ObjectVisitationHelper visitationHelper)
        {
            ObjectVisitationHelper.EnsureCreated(ref visitationHelper);
            if (!visitationHelper.TryVisit(item)) return;

            PropertyInfo[] properties = item.GetType().GetProperties();
            foreach (var property in properties)
            {
                var value = property.GetValue(item, null) as ITrackable;
                if (value != null)
                {
                    AcceptChanges(value, visitationHelper);
                }
                // A property value that is both ITrackable and IList is handled by both branches.
                var list = property.GetValue(item, null) as IList;
                if (list != null)
                {
                    // Counting down keeps RemoveAt from shifting items not yet seen: for [A
                    // Deleted, B, C Deleted], i=2 removes C, i=1 visits B, i=0 removes A, leaving
                    // [B].
                    for (int i = list.Count - 1; i > -1; i--)
                    {
                        var child = list[i] as ITrackable;
                        if (child != null)
                        {
                            if (child.TrackingState == TrackingState.Deleted)
                            {
                                list.RemoveAt(i);
                            }
                            else
                            {
                                AcceptChanges(child, visitationHelper);
                            }
                        }
                    }
                }
            }

            // The item's own state is reset only after all its children are handled.
            item.TrackingState = TrackingState.Unchanged;
            item.ModifiedProperties = null;
        }
    }
}
