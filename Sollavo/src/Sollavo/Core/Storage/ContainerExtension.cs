using System.ComponentModel.Composition;
using System.Linq;


namespace Sollavo.Core.Storage
{
    /// <summary>
    /// Provides extension methods for the IContainer interface.
    /// </summary>
    public static class ContainerExtension
    {
        /// <summary>
        /// Retrieves the container context, if any, from the supplied container's root parent.
        /// </summary>
        /// <param name="container">A container.</param>
        /// <returns>The IContainerContext instance associated with the container's root parent.</returns>
        public static IContainerContext GetRootContainerContext(this IContainer container)
        {
            // The null check covers the result of GetRootParent, which returns the starting
            // container when it has no parent.
            IContainer parent = container.GetRootParent();
            return (parent == null) ? null : parent.ContainerContext;
        }

        /// <summary>
        /// Retrieves the root parent of the container by traversing upwards through the container hierarchy, which will be the IContainer instance closest to the bottom of the hierarchy (the top of the tree, really). If the supplied container is already the root container, then the parent container is simply the supplied container.
        /// </summary>
        /// <param name="container">A container.</param>
        /// <returns>The IContainer instance at the bottom of the container hierarchy.</returns>
        public static IContainer GetRootParent(this IContainer container)
        {
            // Walking starts at the container itself, so a root container returns itself. A null
            // container throws on the first Parent access.
            IContainer parent = container;
            // The loop ends only at a container whose Parent is null; a cycle in Parent links
            // would never end.
            while (parent.Parent != null)
            {
                parent = parent.Parent;
            }

            return parent;
        }
    }
}
