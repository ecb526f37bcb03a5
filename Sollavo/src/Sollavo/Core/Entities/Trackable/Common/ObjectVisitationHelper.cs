using System.Collections.Generic;

namespace SOLLAVO.Core.Entities.Trackable.Common
{
    /// <summary>Remembers the objects already visited while walking an object graph, so that a
    /// cycle is walked once.</summary>
    public class ObjectVisitationHelper
    {
        private readonly HashSet<object> visited = new HashSet<object>(ReferenceEqualityComparer.Instance);

        public static void EnsureCreated(ref ObjectVisitationHelper helper)
        {
            if (helper == null) helper = new ObjectVisitationHelper();
        }

        /// <summary>False when the object was visited before.</summary>
        public bool TryVisit(object item)
        {
            return visited.Add(item);
        }
    }
}
