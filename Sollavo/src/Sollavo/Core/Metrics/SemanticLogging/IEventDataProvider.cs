/*
 * Supplies one extra name and value pair to attach to a logged event.
 */
using System.Collections.Generic;

namespace Sollavo.Core.Metrics.SemanticLogging
{
    public interface IEventDataProvider
    {
        KeyValuePair<string, object> GetAdditionalData();
    }
}
