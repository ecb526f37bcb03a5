// A stand-in for Loupe's LogInitializingEventArgs (library Gibraltar.Agent, which no registry here serves).
using System.ComponentModel;

namespace Gibraltar.Agent
{
    /// <summary>
    /// Raised once, before the log writes its first message. Setting Cancel turns logging off
    /// for the process.
    /// </summary>
    public class LogInitializingEventArgs : CancelEventArgs
    {
    }
}
