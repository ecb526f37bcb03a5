/*
 * Base for disposable usage metrics that time a block of code. A derived constructor starts a
 * stopwatch and may log a start message. Dispose stops the watch, stores the elapsed milliseconds
 * in _duration, writes the instance itself as an event metric sample through the shared metric
 * service, runs the PerformCustomOperation hook, and may log an end message. Messages are written
 * at Verbose under the given category, formatted with the constructor arguments. The static
 * Enabled switch and MetricService are shared by all instances and checked at both construction
 * and disposal, and failures while writing are swallowed so the measured code is unaffected.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using CommonServiceLocator;
using Gibraltar.Agent;
using Gibraltar.Agent.Metrics;
using Sollavo.Core.Authorization;
using Sollavo.Core.Preferences;
using Sollavo.Core.Security;

namespace Sollavo.Core.Diagnostics.Metrics
{
    /// <summary>
    /// A metric class used to measure a block of code.
    /// </summary>
    /// <seealso cref="IDisposable" />
    public abstract class UsageMetricBase : IDisposable
    {

        #region Constants and Fields

        protected const string BaseCategory = "LORRERO";

        protected const string LogSystem = "lorrero";

        private const int SkipFrames = 2;
        protected const string CategoryName = "DataGrab";
        private object[] _args;
        private bool _disposed;
        private string _category;
        private Stopwatch _timer;

        /// <summary>
        /// Process-wide switch, volatile so a change made on one thread is seen by the others.
        /// </summary>
        private static volatile bool _enabled = true;

        /// <summary>
        /// The initializer reads EventMetricService.Default, so initializing this class creates
        /// that service, and starts its Gibraltar session, if it does not exist yet.
        /// </summary>
        private static IEventMetricService _metricService = EventMetricService.Default;

        private bool _logUsage;
        private string _endMessage;

        /// <summary>
        /// Protected so derived types can read it; it stays 0 until disposal records the elapsed
        /// time.
        /// </summary>
        protected double _duration;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UsageMetricBase" /> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected UsageMetricBase(string category)
        {
            // Empty start and end messages mean this constructor logs no messages, only the timing
            // metric.
            Initialize(category, "", "", true);
        }

        /// <summary>
        /// NoInlining keeps this constructor as a separate stack frame, so the call stack seen by
        /// the message writes, which pass a fixed frame skip of 2, does not depend on JIT inlining.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected UsageMetricBase(string category, bool logUsage, params object[] args)
        {
            // Null messages also log nothing; logUsage only controls the message writes, not the
            // metric sample.
            Initialize(category, null, null, logUsage, args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected UsageMetricBase(string category, string startMessage)
        {
            Initialize(category, startMessage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected UsageMetricBase(string category, string startMessage, string endMessage)
        {
            Initialize(category, startMessage, endMessage);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected UsageMetricBase(string category, string startMessage, string endMessage, params object[] args)
        {
            Initialize(category, startMessage, endMessage, true, args);
        }

        #endregion

        #region Properties

        [EventMetricValue("AppUserName", SummaryFunction.Sum, BaseCategory, Caption = "User Name", Description = "The user name.")]
        public string AppUserName
        {
            get
            {
                ISecurityManagerServiceBase securityManagerService = null;

                IServiceLocator serviceLocator;

                // A NullReferenceException while reading ServiceLocator.Current is treated as
                // having no locator, which yields an empty user name.
                try
                {
                    serviceLocator = ServiceLocator.Current;
                }
                catch (NullReferenceException)
                {
                    serviceLocator = null;
                }

                if (null != serviceLocator)
                {
                    securityManagerService = ServiceLocator.Current.GetInstance<ISecurityManagerServiceBase>();
                }

                return null != securityManagerService ? securityManagerService.UserName : "";
            }
        }

        [EventMetricValue("CustomerId", SummaryFunction.Sum, BaseCategory, Caption = "Customer Id", Description = "The customer id.")]
        public string CustomerId
        {
            get
            {
                // Empty unless the preference repository exists and its metadata holds a client
                // id, in which case that value is returned as a string.
                return null != PreferenceRepository.Current && PreferenceRepository.Current.Metadata.HasValue(AuthorizationPreferences.ClientId) ? PreferenceRepository.Current.Metadata[AuthorizationPreferences.ClientId].AsString : "";
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public static bool Enabled
        {
            // Setting MetricService to null disables every metric even while the flag is true.
            get { return _enabled && (null != MetricService); }
            set { _enabled = value; }
        }

        /// <summary>
        /// Gets or sets the metric service
        /// </summary>
        /// <value>
        /// The metric service.
        /// </value>
        public static IEventMetricService MetricService
        {
            get { return _metricService; }
            set { _metricService = value; }
        }

        #endregion

        #region Implementation of IDisposable

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool releaseManaged)
        {
            // Enabled is checked before _disposed, so an instance disposed while disabled is not
            // marked disposed, and a later Dispose after re-enabling runs the recording path.
            if (!Enabled)
            {
                return;
            }

            if (_disposed)
            {
                return;
            }

            if (releaseManaged)
            {
                // This would be bad as we don't want to interfer in the app stack.
                try
                {
                    // The metric is recorded before the end message, so a throw from the metric
                    // write or the custom hook skips the end message.
                    StopAndRecordMetric();
                    if (_logUsage && !string.IsNullOrEmpty(_endMessage))
                    {
                        // With end message "Loaded {0} rows" and args {42}, the caption is "Loaded
                        // 42 rows"; the category comes from the constructor and the description is
                        // null.
                        MetricService.Write(
                            LogMessageSeverity.Verbose,
                            LogSystem,
                            2,
                            null,
                            LogWriteMode.Queued,
                            null,
                            _category,
                            _args == null ? _endMessage : string.Format(_endMessage, _args),
                            null);
                    }
                }
                catch
                {
                    // Do nothing here.
                }
            }

            // When releaseManaged is false nothing is recorded, but the instance is still marked
            // disposed.
            _disposed = true;
        }

        #endregion

        protected void Initialize(string category, string startMessage = "", string endMessage = "", bool logUsage = true,
                                  params object[] args)
        {
            // When disabled at construction, no timer is started and no fields are set.
            if (!Enabled)
            {
                return;
            }

            _duration = 0;
            _category = category;
            _logUsage = logUsage && Enabled;
            _timer = Stopwatch.StartNew();
            _args = args;
            try
            {
                if (_logUsage && !string.IsNullOrEmpty(startMessage))
                {
                    MetricService.Write(
                        LogMessageSeverity.Verbose,
                        LogSystem,
                        2,
                        null,
                        LogWriteMode.Queued,
                        null,
                        _category,
                        _args == null ? startMessage : string.Format(startMessage, _args),
                        null);
                }

                // The end message is stored only after the start write, so if formatting or
                // writing the start message throws, Dispose later writes no end message.
                _endMessage = endMessage;
            }
            catch
            {
                // Do nothing - don't interfere with the app no matter what
            }
        }

        private void StopAndRecordMetric()
        {
            if (!Enabled)
            {
                return;
            }

            _timer.Stop();

            _duration = _timer.Elapsed.TotalMilliseconds;

            if (Enabled)
            {
                // The instance itself is the sample, so the EventMetricValue properties such as
                // AppUserName and CustomerId are read at this point.
                MetricService.Write(this);
                PerformCustomOperation();
            }
        }

        /// <summary>
        /// Hook for derived metrics, called after the sample is written and before any end message,
        /// still inside Dispose's exception guard.
        /// </summary>
        protected virtual void PerformCustomOperation()
        {
        }
    }
}
