using System;
using Sollavo.Core;
using Sollavo.Core.Diagnostics;

namespace Sollavo.Runtime.UniformIds.Implementation
{
    /// <summary>
    /// Base implementation for objects that can provide navigation between objects via UniformIds.
    /// ParentNavigator, GetChild, and IIdentifiable are required to be implemented.  
    /// CreateChildId can be overridden to provide more efficient ways of reconstituting UniformIds from child navigators.
    /// the default implementation (from interface) will scan all children to reconstitute a UniformId, however, implementing
    /// a more direct implementation is advised where possible.
    /// </summary>
    public abstract class NavigableBase<TKey> : HasUniformIdIdentifiableBase<TKey>, INavigable<TKey>
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// Null marks the root of the navigation tree.
        /// </summary>
        public abstract INavigableByUniformId ParentNavigator { get; }

        public abstract IHasUniformId GetChild(IUniformIdSegment segment);

        /// <summary>
        /// A root's id therefore has no parent.
        /// </summary>
        protected override IUniformId GetUniformIdParent()
        {
            return (ParentNavigator != null) ? ParentNavigator.UniformId : null;
        }

        /// <summary>
        /// Returns the id of an existing matching child. If no child matches, it builds a new
        /// UniformId from this id and the segment, which may name nothing that exists.
        /// </summary>
        public override IUniformId CreateChildId(IUniformIdSegment segment)
        {
            return this.ImplementNaiveGetChildId(segment);
        }
    }
}
