/*
 * Connects the application to the Gibraltar agent. Constructing the service starts a Gibraltar log
 * session and hooks the process-wide exit and crash events, and the Write methods forward log
 * messages and event metric samples to the agent. The hooks live in one static disposable and are
 * not attached again while that registration is live. They are removed on normal exit or by the
 * first crash handler that runs. On exit the session ends normally and new session data may be
 * mailed; on an unhandled exception the crash is written at Critical, sent to Application
 * Insights, and the session ends as Crashed.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reactive.Disposables;
using System.Windows;
using Gibraltar.Agent;
using Gibraltar.Agent.Metrics;
using Sollavo.Core.Properties;

namespace Sollavo.Core.Diagnostics.Metrics
{
    /// <summary>
    /// Service responsible for handling metrics.
    /// </summary>
    public class EventMetricService : IEventMetricService
    {
        /// <summary>
        /// Gets the default.
        /// </summary>
        /// <value>
        /// The default.
        /// </value>
        public static IEventMetricService Default => _default ?? (_default = new EventMetricService());

        private static IEventMetricService _default;

        /// <summary>
        /// Non-null exactly while the exit and crash handlers are attached; RegisterOneTime uses it
        /// as its guard and DisposeRegister clears it.
        /// </summary>
        private static IDisposable _disposableRegister;

        /// <summary>
        /// Exit code the crash handlers pass to LogEndSession so the session ends with status
        /// Crashed.
        /// </summary>
        private const int CrashErrorCode = -1;

        private const string AppExitingMsg = "Application Exiting...";

        private const string LogSystem = "lorrero";

        public EventMetricService()
        {
            // The Initializing handler is empty; it is attached here and detached in
            // ApplicationExit.
            Log.Initializing += LogInitializing;
            Log.StartSession("Application Starting, Log Initializing...");

            RegisterOneTime();
        }

        private void RegisterOneTime()
        {
            if (null != _disposableRegister)
            {
                return;
            }

            // Application.Current is null outside a WPF application, in which case only the
            // AppDomain handler is attached.
            Application currentApp = Application.Current;

            if (null != currentApp)
            {
                currentApp.Exit += ApplicationExit;
                currentApp.DispatcherUnhandledException += CurrentDispatcherUnhandledException;
            }

            AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;
            // The removal closure captures the Application instance that was hooked, so it unhooks
            // from that instance even if Application.Current later changes.
            _disposableRegister = Disposable.Create(() =>
            {
                if (null != currentApp)
                {
                    currentApp.Exit -= ApplicationExit;
                    currentApp.DispatcherUnhandledException -= CurrentDispatcherUnhandledException;
                }

                AppDomain.CurrentDomain.UnhandledException -= CurrentDomainUnhandledException;
            });
        }

        private void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed object, so it is wrapped in a new Exception carrying only
            // its ToString text, and the original type is not passed on; a null object leaves the
            // exception null.
            Exception exception = e.ExceptionObject != null ? new Exception(e.ExceptionObject.ToString()) : null;
            Write(LogMessageSeverity.Critical, LogSystem, 2, exception, LogWriteMode.Queued, string.Empty,
                "UnhandledException", "Application Crash", "Application crash due to unhandled exception.");
            // Handlers are detached before telemetry is sent and the session ends, so a further
            // unhandled exception during this shutdown does not re-enter them.
            DisposeRegister();
            ApplicationInsightsLog.TrackException(exception);
            LogEndSession(CrashErrorCode);
        }

        private void CurrentDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            Write(LogMessageSeverity.Critical, LogSystem, 2, e.Exception, LogWriteMode.Queued, string.Empty,
                "UnhandledException", "Application Crash", "Application crash due to unhandled thread exception.");
            DisposeRegister();
            ApplicationInsightsLog.TrackException(e.Exception);
            LogEndSession(CrashErrorCode);
        }

        private static void LogEndSession(int exitCode = 0)
        {
            // -1 is the crash code; any other value, including the default 0 used on normal exit,
            // ends the session with the default status.
            if (exitCode == CrashErrorCode)
            {
                Log.EndSession(SessionStatus.Crashed, AppExitingMsg);
            }
            else
            {
                Log.EndSession(AppExitingMsg);
            }
        }

        /// <summary>
        /// Write the specified text message to the log.
        /// </summary>
        public void Write(LogMessageSeverity severity, string logSystem, int skipFrames, Exception exception, LogWriteMode writeMode, 
            string detailsXml, string category, string caption, string description, params object[] args)
        {
            Log.Write(severity,
                logSystem,
                skipFrames,
                exception,
                writeMode,
                detailsXml,
                category,
                caption,
                description,
                args);
        }

        /// <summary>
        /// Write the specified text message to the log.
        /// </summary>
        public void Write(LogMessageSeverity severity, string logSystem, IMessageSourceProvider sourceProvider, string userName,
            Exception exception, LogWriteMode writeMode, string detailsXml, string category, string caption, string description, params object[] args)
        {
            Log.Write(severity,
                logSystem,
                sourceProvider,
                userName,
                exception,
                writeMode,
                detailsXml,
                category,
                caption,
                description,
                args);
        }

        public void Write(object metricData)
        {
            // Records the object as one event metric sample; Gibraltar reads the values from the
            // metric attributes on its type, such as the EventMetricValue properties of
            // UsageMetricBase.
            EventMetric.Write(metricData);
        }

        private static void ApplicationExit(object sender, ExitEventArgs e)
        {
            Log.Initializing -= LogInitializing;
            // The shutdown order is end the session, try the mail, then detach. A send failure is
            // only written to Trace, so detaching still happens.
            LogEndSession();

            try
            {
                SendSessionData();
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }

            DisposeRegister();
        }

        private static void DisposeRegister()
        {
            if (_disposableRegister == null)
            {
                return;
            }

            _disposableRegister.Dispose();
            _disposableRegister = null;
        }

        private static void SendSessionData()
        {
            try
            {
                // Mailing is opt-in through the MailSessionData setting; when it is false, nothing
                // is packaged.
                if (!Settings.Default.MailSessionData) return;

                using (var package = new Packager())
                {
                    package.SendEmail(SessionCriteria.NewSessions, false, "Gibraltar Session Package", null,
                        Settings.Default.DestinationEmail, Settings.Default.EmailServer);
                }
            }
            catch (Exception ex)
            {
                // Any failure in reading settings, packaging or sending is rethrown as
                // SendSessionDataException naming the destination and server, with the original as
                // the inner exception.
                throw new SendSessionDataException(
                    string.Format(CultureInfo.InvariantCulture,
                        "Failed to send Gibraltar session data to email [{0}] using mail server [{1}].  {2}",
                        Settings.Default.DestinationEmail, Settings.Default.EmailServer, ex.Message), ex);
            }
        }

        private static void LogInitializing(object sender, LogInitializingEventArgs e)
        {
        }
    }
}
