// A stand-in for Prism's SubscriptionToken (library Prism, which no registry here serves).
using System;

namespace Prism.Events
{
    /// <summary>
    /// Names one subscription to an event; disposing it unsubscribes.
    /// </summary>
    public class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
    {
        private readonly Guid _token = Guid.NewGuid();
        private Action<SubscriptionToken> _unsubscribeAction;

        public SubscriptionToken(Action<SubscriptionToken> unsubscribeAction)
        {
            _unsubscribeAction = unsubscribeAction;
        }

        public bool Equals(SubscriptionToken other)
        {
            return other != null && _token == other._token;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SubscriptionToken);
        }

        public override int GetHashCode()
        {
            return _token.GetHashCode();
        }

        public void Dispose()
        {
            var action = _unsubscribeAction;
            _unsubscribeAction = null;
            action?.Invoke(this);
        }
    }
}
