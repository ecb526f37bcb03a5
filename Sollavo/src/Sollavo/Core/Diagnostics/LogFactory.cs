/*
 * Hands out ILog instances for a name, a type or the calling class. Before creating each log it
 * makes sure the matching log file target is configured, and after creating it raises the
 * LogCreated event.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Sollavo.Core.Diagnostics;

// ReSharper disable CheckNamespace
namespace Sollavo.Core.Diagnostics
{
    public static class LogFactory
    {
        public static ILog Create(string name)
        {
            LogConfiguration.Configure(name);
            var logger = new NLogAdaptor(name);
            OnLogCreated(logger);

            return logger;
        }

        public static ILog Create(LogTypes logType)
        {
            // The enum member name becomes the logger name; a combination of flags gives its
            // members' names joined by commas.
            return Create(logType.ToString());
        }

        public static ILog Create(Type type)
        {
            // A type's logger is named by its full type name, such as
            // Sollavo.Core.Metadata.MetadataValue.
            return Create(type.FullName);
        }

        public static ILog Create<T>()
        {
            return Create(typeof (T));
        }

        /// <summary>
        /// NoInlining keeps this method's own frame on the stack, so frame 1 is the caller, and the
        /// caller's declaring type names the logger.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ILog GetCurrentClassLogger()
        {
            var stackFrame = new StackFrame(1, false);
            return Create(stackFrame.GetMethod().DeclaringType.FullName);
        }

        public static event EventHandler<LogCreatedEventArgs> LogCreated;

        private static void OnLogCreated(ILog log)
        {
            var eventHandler = LogCreated;
            if (eventHandler != null)
                eventHandler.Invoke(null, new LogCreatedEventArgs(log));
        }

        /// <summary>
        /// Scoped logs bypass LogConfiguration and do not raise LogCreated.
        /// </summary>
        internal static IScopedLog CreateScope(string logName, string scopeName, LogEventType severity = LogEventType.Info)
        {
            return new NLogScopedTimeAdaptor(logName, scopeName, severity);
        }
    }
}
