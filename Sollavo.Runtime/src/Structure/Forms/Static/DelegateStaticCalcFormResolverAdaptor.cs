/*
 * Wraps a plain function from form master id to static calc form in the resolver interface, so
 * resolution logic can be supplied as a delegate.
 */
using System;
using System.Collections.Generic;
using Sollavo.Runtime.Structure.Forms.Masters;

namespace Sollavo.Runtime.Structure.Forms.Static
{
    public class DelegateStaticCalcFormResolverAdaptor : IStaticCalcFormResolver
    {
        private readonly Func<FormMasterId, IStaticCalcForm> _resolver;

        public DelegateStaticCalcFormResolverAdaptor(Func<FormMasterId, IStaticCalcForm> resolver)
        {
            _resolver = resolver;
        }

        public IStaticCalcForm Resolve(FormMasterId id, IEnumerable<FormMasterId> existingIds, bool allowUpdates)
        {
            // Only the id reaches the delegate.
            return _resolver(id);
        }
    }
}
