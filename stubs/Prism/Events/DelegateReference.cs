// Part of a stand-in for Prism's event aggregator (library Prism, which no registry here serves).
using System;
using System.Reflection;

namespace Prism.Events
{
    /// <summary>
    /// Holds a delegate strongly, or only its target weakly so that a subscription does not keep
    /// its subscriber alive. A delegate without a target (a static method) is always held.
    /// </summary>
    internal sealed class DelegateReference
    {
        private readonly Delegate _delegate;
        private readonly WeakReference _weakTarget;
        private readonly MethodInfo _method;
        private readonly Type _delegateType;

        public DelegateReference(Delegate @delegate, bool keepReferenceAlive)
        {
            if (@delegate == null)
            {
                throw new ArgumentNullException(nameof(@delegate));
            }

            if (keepReferenceAlive || @delegate.Target == null)
            {
                _delegate = @delegate;
            }
            else
            {
                _weakTarget = new WeakReference(@delegate.Target);
                _method = @delegate.GetMethodInfo();
                _delegateType = @delegate.GetType();
            }
        }

        /// <summary>
        /// The delegate, or null when its target has been collected.
        /// </summary>
        public Delegate Target
        {
            get
            {
                if (_delegate != null)
                {
                    return _delegate;
                }

                object target = _weakTarget.Target;
                return target == null ? null : _method.CreateDelegate(_delegateType, target);
            }
        }

        public bool Refers(Delegate other)
        {
            if (other == null)
            {
                return false;
            }

            if (_delegate != null)
            {
                return _delegate.Equals(other);
            }

            return ReferenceEquals(_weakTarget.Target, other.Target) && _method.Equals(other.GetMethodInfo());
        }
    }
}
