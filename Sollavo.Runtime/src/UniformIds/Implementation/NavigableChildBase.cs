/*
 * Base for navigable objects with a typed parent. It keeps the constructor's parent and exposes it
 * both as the typed Parent and as ParentNavigator, which NavigableBase uses to build this object's
 * parent UniformId.
 */
using System;
using Sollavo.Core;
using Sollavo.Core.Diagnostics;

namespace Sollavo.Runtime.UniformIds.Implementation
{
    public abstract class NavigableChildBase<TParentNavigable, TParentKey, TKey> : NavigableBase<TKey>, INavigableChild<TParentNavigable, TParentKey, TKey>
        where TParentNavigable : INavigable<TParentKey> where TParentKey : IComparable<TParentKey>, IEquatable<TParentKey>
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        private readonly TParentNavigable _parent;

        protected NavigableChildBase(TParentNavigable parent)
        {
            // A null parent is not rejected; GetUniformIdParent then yields no parent id.
            _parent = parent;
        }

        public TParentNavigable Parent
        {
            get { return _parent; }
        }

        public override INavigableByUniformId ParentNavigator
        {
            get { return _parent; }
        }
    }
}
