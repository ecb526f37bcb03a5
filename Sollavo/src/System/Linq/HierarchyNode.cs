using System.Collections.Generic;

namespace System.Linq
{
    /// <summary>
    /// A simple class that represents a hierarchy of nodes
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class HierarchyNode<T> where T : class
    {
        /// <summary>
        /// The entity that this node contains
        /// </summary>
        public T Entity { get; set; }
        /// <summary>
        /// Any child nodes this node may have
        /// </summary>
        public IEnumerable<HierarchyNode<T>> ChildNodes { get; set; }
        /// <summary>
        /// The depth of this node within the entire tree
        /// </summary>
        public int Depth { get; set; }
    }
}
