// A stand-in for Loupe's enums (library Gibraltar.Agent, which no registry here serves).
namespace Gibraltar.Agent
{
    /// <summary>
    /// How severe a log message is; the values follow System.Diagnostics.TraceEventType.
    /// </summary>
    public enum LogMessageSeverity
    {
        None = 0,
        Critical = 1,
        Error = 2,
        Warning = 4,
        Information = 8,
        Verbose = 16
    }

    /// <summary>
    /// Whether a write returns at once or waits until the message is written. This stand-in
    /// writes through Trace at once either way; WaitForCommit also flushes the trace listeners.
    /// </summary>
    public enum LogWriteMode
    {
        Queued = 0,
        WaitForCommit = 1
    }

    /// <summary>
    /// How a session ended.
    /// </summary>
    public enum SessionStatus
    {
        Unknown = 0,
        Running = 1,
        Normal = 2,
        Crashed = 3
    }

    /// <summary>
    /// Which sessions a package holds.
    /// </summary>
    public enum SessionCriteria
    {
        None = 0,
        NewSessions = 1,
        ActiveSession = 2,
        CompletedSessions = 4,
        CrashedSessions = 8,
        AllSessions = 15
    }
}
