// A stand-in for Loupe's Log (library Gibraltar.Agent, which no registry here serves). It
// writes each message through System.Diagnostics.Trace and keeps the session's counts.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;

namespace Gibraltar.Agent
{
    /// <summary>
    /// The application's log. Messages have a category, a caption and a description (a format
    /// string for the args); they go to the Trace listeners.
    /// </summary>
    public static class Log
    {
        private const string DefaultLogSystem = "Gibraltar";

        private static readonly object Sync = new object();
        private static bool _initialized;
        private static bool _silent;
        private static readonly int[] Counts = new int[5];

        /// <summary>
        /// Raised once, before the first message is written or the session starts.
        /// </summary>
        public static event EventHandler<LogInitializingEventArgs> Initializing;

        /// <summary>When the current session started (the first use of the log if StartSession was not called).</summary>
        public static DateTimeOffset SessionStarted { get; private set; } = DateTimeOffset.Now;

        /// <summary>The state of the current session.</summary>
        public static SessionStatus SessionStatus { get; private set; } = SessionStatus.Running;

        public static void StartSession(string reason)
        {
            if (!EnsureInitialized())
            {
                return;
            }

            SessionStarted = DateTimeOffset.Now;
            SessionStatus = SessionStatus.Running;
            Trace.TraceInformation("[{0}] Session started: {1}", DefaultLogSystem, reason);
        }

        public static void EndSession(string reason)
        {
            EndSession(SessionStatus.Normal, reason);
        }

        public static void EndSession(SessionStatus endingStatus, string reason)
        {
            if (!EnsureInitialized())
            {
                return;
            }

            SessionStatus = endingStatus;
            Trace.TraceInformation("[{0}] Session ended ({1}): {2}", DefaultLogSystem, endingStatus, reason);
            Trace.Flush();
        }

        public static void Error(string category, string caption, string description, params object[] args)
        {
            Write(LogMessageSeverity.Error, DefaultLogSystem, null, LogWriteMode.Queued, category, caption, description, args);
        }

        public static void Error(Exception exception, string category, string caption, string description, params object[] args)
        {
            Write(LogMessageSeverity.Error, DefaultLogSystem, exception, LogWriteMode.Queued, category, caption, description, args);
        }

        public static void Error(Exception exception, LogWriteMode writeMode, string category, string caption, string description, params object[] args)
        {
            Write(LogMessageSeverity.Error, DefaultLogSystem, exception, writeMode, category, caption, description, args);
        }

        public static void Warning(string category, string caption, string description, params object[] args)
        {
            Write(LogMessageSeverity.Warning, DefaultLogSystem, null, LogWriteMode.Queued, category, caption, description, args);
        }

        public static void Warning(Exception exception, string category, string caption, string description, params object[] args)
        {
            Write(LogMessageSeverity.Warning, DefaultLogSystem, exception, LogWriteMode.Queued, category, caption, description, args);
        }

        public static void Warning(Exception exception, LogWriteMode writeMode, string category, string caption, string description, params object[] args)
        {
            Write(LogMessageSeverity.Warning, DefaultLogSystem, exception, writeMode, category, caption, description, args);
        }

        public static void Information(string category, string caption, string description, params object[] args)
        {
            Write(LogMessageSeverity.Information, DefaultLogSystem, null, LogWriteMode.Queued, category, caption, description, args);
        }

        public static void Information(Exception exception, string category, string caption, string description, params object[] args)
        {
            Write(LogMessageSeverity.Information, DefaultLogSystem, exception, LogWriteMode.Queued, category, caption, description, args);
        }

        /// <summary>
        /// A verbose message with an XML details block, which is written after the description.
        /// </summary>
        public static void VerboseDetail(LogWriteMode writeMode, string detailsXml, string category, string caption, string description, params object[] args)
        {
            Write(LogMessageSeverity.Verbose, DefaultLogSystem, null, writeMode, category, caption, Append(description, detailsXml), args);
        }

        /// <summary>
        /// Writes a message for a log system; skipFrames (the caller's frames above the one to
        /// name as the source) is not used, because Trace names no source.
        /// </summary>
        public static void Write(LogMessageSeverity severity, string logSystem, int skipFrames, Exception exception, LogWriteMode writeMode,
            string detailsXml, string category, string caption, string description, params object[] args)
        {
            Write(severity, logSystem, exception, writeMode, category, caption, Append(description, detailsXml), args);
        }

        /// <summary>
        /// Writes a message for a log system, naming the source and the user given.
        /// </summary>
        public static void Write(LogMessageSeverity severity, string logSystem, IMessageSourceProvider sourceProvider, string userName,
            Exception exception, LogWriteMode writeMode, string detailsXml, string category, string caption, string description, params object[] args)
        {
            string source = sourceProvider == null
                ? null
                : string.Format(CultureInfo.InvariantCulture, "{0}.{1} ({2}:{3})", sourceProvider.ClassName, sourceProvider.MethodName,
                    sourceProvider.FileName, sourceProvider.LineNumber);
            string who = string.IsNullOrEmpty(userName) ? null : "user " + userName;
            Write(severity, logSystem, exception, writeMode, category, caption, Append(Append(description, source), who), args);
        }

        /// <summary>How many messages of a severity this process has written.</summary>
        public static int MessageCount(LogMessageSeverity severity)
        {
            return Counts[SeverityIndex(severity)];
        }

        private static void Write(LogMessageSeverity severity, string logSystem, Exception exception, LogWriteMode writeMode,
            string category, string caption, string description, object[] args)
        {
            if (severity == LogMessageSeverity.None || !EnsureInitialized())
            {
                return;
            }

            Interlocked.Increment(ref Counts[SeverityIndex(severity)]);

            var text = new StringBuilder();
            text.Append('[').Append(string.IsNullOrEmpty(logSystem) ? DefaultLogSystem : logSystem).Append("] ");
            text.Append(category).Append(": ").Append(caption);
            string body = Format(description, args);
            if (!string.IsNullOrEmpty(body))
            {
                text.Append(" - ").Append(body);
            }

            // The exception becomes part of the message text, as its ToString. Loupe instead keeps
            // it with the message as separate exception data.
            if (exception != null)
            {
                text.AppendLine().Append(exception);
            }

            string message = text.ToString();
            switch (severity)
            {
                case LogMessageSeverity.Critical:
                case LogMessageSeverity.Error:
                    Trace.TraceError(message);
                    break;
                case LogMessageSeverity.Warning:
                    Trace.TraceWarning(message);
                    break;
                case LogMessageSeverity.Information:
                    Trace.TraceInformation(message);
                    break;
                default:
                    Trace.WriteLine(message, "Verbose");
                    break;
            }

            if (writeMode == LogWriteMode.WaitForCommit)
            {
                Trace.Flush();
            }
        }

        private static bool EnsureInitialized()
        {
            lock (Sync)
            {
                if (!_initialized)
                {
                    _initialized = true;
                    var e = new LogInitializingEventArgs();
                    Initializing?.Invoke(null, e);
                    _silent = e.Cancel;
                }

                return !_silent;
            }
        }

        private static string Format(string description, object[] args)
        {
            if (description == null || args == null || args.Length == 0)
            {
                return description;
            }

            try
            {
                return string.Format(CultureInfo.CurrentCulture, description, args);
            }
            catch (FormatException)
            {
                return description + " (" + string.Join(", ", args) + ")";
            }
        }

        private static string Append(string description, string extra)
        {
            if (string.IsNullOrEmpty(extra))
            {
                return description;
            }

            return string.IsNullOrEmpty(description) ? extra : description + Environment.NewLine + extra;
        }

        private static int SeverityIndex(LogMessageSeverity severity)
        {
            switch (severity)
            {
                case LogMessageSeverity.Critical: return 0;
                case LogMessageSeverity.Error: return 1;
                case LogMessageSeverity.Warning: return 2;
                case LogMessageSeverity.Information: return 3;
                default: return 4;
            }
        }
    }
}
