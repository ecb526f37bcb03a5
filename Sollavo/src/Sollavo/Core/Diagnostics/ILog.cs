using System;

namespace Sollavo.Core.Diagnostics
{
    /// <summary>
    /// A named log. The severity helpers (Error, Warn, Info, Debug, Trace and their Exception
    /// forms) are extensions in LogExtensions over Write and WriteException.
    /// </summary>
    public interface ILog
    {
        string Name { get; }

        /// <summary>
        /// Set by the Error extensions when an error has been written to this log.
        /// </summary>
        bool HasError { get; set; }

        void Write(LogEventType severity, string message, IFormatProvider formatProvider, object[] args);
        void WriteException(LogEventType severity, string message, Exception ex);

        bool IsEnabled(LogEventType severity);
        bool IsErrorEnabled { get; }
        bool IsWarnEnabled { get; }
        bool IsInfoEnabled { get; }
        bool IsDebugEnabled { get; }
        bool IsTraceEnabled { get; }

        /// <summary>
        /// A log that writes its own duration at the given severity when disposed.
        /// </summary>
        IScopedLog CreateScope(string scopeName, LogEventType severity = LogEventType.Trace);
    }
}
