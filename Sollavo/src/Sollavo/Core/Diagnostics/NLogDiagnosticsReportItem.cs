/*
 * Captures every log event written through NLog into an in-memory buffer and exposes that text as
 * a "log" report item. The constructor adds a private target and a catch-all Trace rule to the
 * current NLog configuration, and creates a configuration if none exists. The target renders each
 * event with the given layout or the default one, and appends it as a line to a buffer it shares
 * with the item.
 */
using System;
using System.Text;
using NLog;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;

namespace Sollavo.Core.Diagnostics
{
    public class NLogDiagnosticsReportItem : DiagnosticsReportItemBase, IDisposable
    {
        private const string DefaultLayout = "${longdate} | ${level} | ${logger} | ${message}";

        private readonly LoggingConfiguration _config;
        private readonly string _targetName;
        private readonly LoggingRule _rule;

        private readonly StringBuilder _builder = new StringBuilder(); 

        public NLogDiagnosticsReportItem(string path, string name, string layout = null) : base(path, name, "log", "text")
        {
            NLogDiagnosticsReportItemTarget target = NLogDiagnosticsReportItemTarget.Create(string.IsNullOrEmpty(layout) ? DefaultLayout : layout, _builder);

            LoggingConfiguration config = LogManager.Configuration;
            if (config == null)
            {
                config = new LoggingConfiguration();
                LogManager.Configuration = config;
            }

            // A GUID in "N" format gives each item its own target name, so several items can
            // capture at once and each removes only its own target.
            string guid = string.Format("NLogDiagnosticsReportItem.{0}", Guid.NewGuid().ToString("N"));
            config.AddTarget(guid, target);
            _rule = new LoggingRule("*", LogLevel.Trace, target);
            config.LoggingRules.Add(_rule);
            _config = config;
            _targetName = guid;

            // Loggers created before this point keep their old targets until reconfigured, so
            // without this call they would not feed the buffer.
            LogManager.ReconfigExistingLoggers();
        }

        /// <summary>
        /// Detaches this item's rule and target from the logging configuration.
        /// </summary>
        public void Dispose()
        {
            _config.LoggingRules.Remove(_rule);
            _config.RemoveTarget(_targetName);
            LogManager.ReconfigExistingLoggers();
        }

        #region Overrides of DiagnosticsReportItemBase

        public override bool HasData
        {
            // True once any event has been written since construction.
            get { return _builder.Length > 0; }
        }

        public override byte[] GetBytes()
        {
            return Encoding.ASCII.GetBytes(_builder.ToString());
        }

        private class NLogDiagnosticsReportItemTarget : TargetWithLayout
        {
            private readonly StringBuilder _builder;

            private NLogDiagnosticsReportItemTarget(StringBuilder builder)
            {
                _builder = builder;
            }

            public static NLogDiagnosticsReportItemTarget Create(string layout, StringBuilder builder)
            {
                // The factory sets the layout right after construction, so Write always has one to
                // render.
                return new NLogDiagnosticsReportItemTarget(builder) {Layout = new SimpleLayout(layout)};
            }
            
            #region Overrides of TargetWithLayout

            protected override void Write(LogEventInfo logEvent)
            {
                string formattedMessage = this.Layout.Render(logEvent);
                _builder.AppendLine(formattedMessage);
            }

            #endregion
        }

        #endregion
    }
}
