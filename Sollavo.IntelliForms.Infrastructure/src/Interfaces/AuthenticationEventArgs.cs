/*
 * Cancellable event data that carries a research status for authentication events.
 */
using System.ComponentModel;
using ELDETEC.Integrations.ResearchAndLearning;

namespace Sollavo.IntelliForms.Infrastructure.Interfaces
{
    public class AuthenticationEventArgs : CancelEventArgs
    {
        public ResearchStatus Status { get; set; }
    }
}
