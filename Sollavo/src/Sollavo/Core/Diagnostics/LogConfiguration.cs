/*
 * Sets up NLog file logging on demand, with one file target per logger name. Init can read the
 * layout and the log folder from app settings, installs a new empty NLog configuration and stores
 * an allow-list of names. Configure then adds a file target and a Trace-level rule the first time
 * a name is requested.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace Sollavo.Core.Diagnostics
{
    public static class LogConfiguration
    {
        private static readonly HashSet<string> _addedTargets = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
        private static LoggingConfiguration _config;
        private static string[] _targets;
        private static string _logLayout = @"${date:format=yyyyMMddHHmmss} ${message}";
        private static string _logPath = @"${basedir}/";

        public static bool SetImplicitConfiguration { get; set; }

        public static void Init(string[] targets)
        {
            // Both settings must be present; if only one is, the built-in defaults are kept for
            // both.
            if (ConfigurationManager.AppSettings.AllKeys.Contains("LogLayout") && ConfigurationManager.AppSettings.AllKeys.Contains("LogPath"))
            {
                _logLayout = ConfigurationManager.AppSettings["LogLayout"];
                _logPath = ConfigurationManager.AppSettings["LogPath"];
            }

            _config = new LoggingConfiguration();
            LogManager.Configuration = _config;
            _targets = targets;
        }

        public static void Configure(string name)
        {
            // The allow-list is applied only when it has two or more entries; with none or one,
            // every name passes.
            if (_targets != null && _targets.Count() > 1 && !_targets.Contains(name))
                return;

            if (!SetImplicitConfiguration)
                return;

            if (!_addedTargets.Contains(name))
            {
                // With the default path, a logger named Orders writes to ${basedir}/Orders.log;
                // the name set ignores case, so "orders" reuses that target.
                var fileTarget = new FileTarget() {Layout = _logLayout, Name = name, FileName = _logPath + string.Format("{0}.log", name)};

                LogManager.Configuration.AddTarget(@"file", fileTarget);

                _addedTargets.Add(name);

                //Add a rule for the logger name
                var rule = new LoggingRule(name, LogLevel.Trace, fileTarget);
                LogManager.Configuration.LoggingRules.Add(rule);
            }

            LogManager.ReconfigExistingLoggers();
        }
    }
}
