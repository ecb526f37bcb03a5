/*
 * Enumerates pending events, tells whether any exist and commits them.
 */
using System.Collections.Generic;

namespace Sollavo.Core.Model
{
    public interface IUncommittedEvents : IEnumerable<object>
    {
        bool HasEvents { get; }
        void Commit();
    }
}
