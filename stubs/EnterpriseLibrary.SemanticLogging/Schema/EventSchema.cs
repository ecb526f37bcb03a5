// A stand-in for EventSchema of EnterpriseLibrary.SemanticLogging, which no registry here serves.
using System;
using System.Collections.Generic;
using System.Diagnostics.Tracing;
using System.Linq;

namespace Microsoft.Practices.EnterpriseLibrary.SemanticLogging.Schema
{
    /// <summary>
    /// What one kind of event looks like: its id, provider, level and the names of its payload
    /// values, in payload order.
    /// </summary>
    public sealed class EventSchema
    {
        public EventSchema(int id, Guid providerId, string providerName, EventLevel level, string eventName, IEnumerable<string> payload)
        {
            Id = id;
            ProviderId = providerId;
            ProviderName = providerName;
            Level = level;
            EventName = eventName;
            Payload = (payload ?? Enumerable.Empty<string>()).ToArray();
        }

        public int Id { get; }

        public Guid ProviderId { get; }

        public string ProviderName { get; }

        public EventLevel Level { get; }

        public string EventName { get; }

        public string[] Payload { get; }
    }
}
