/*
 * Forwards telemetry to Application Insights. Each method builds a new TelemetryClient with the
 * parameterless constructor and passes its arguments to the matching Track call, and the optional
 * dictionaries default to null. Trace severity arrives as Gibraltar's LogMessageSeverity and is
 * translated by ConvertLogLevel.
 */
using System;
using System.Collections.Generic;
using Gibraltar.Agent;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.DataContracts;

namespace Sollavo.Core.Diagnostics.Metrics
{
    public static class ApplicationInsightsLog
    {
        /// <summary>
        /// Sends a trace message for display in Diagnostic Search.
        /// </summary>
        public static void TrackTrace(string message, LogMessageSeverity severityLevel, IDictionary<string, string> properties = null)
        {
            var level = ConvertLogLevel(severityLevel);
            TelemetryClient tc = new TelemetryClient();
            tc.TrackTrace(message, level, properties);
        }

        /// <summary>
        /// Sends an exception for display in the Diagnostic Search.
        /// </summary>
        public static void TrackException(Exception exception, IDictionary<string, string> properties = null)
        {
            TelemetryClient tc = new TelemetryClient();
            tc.TrackException(exception, properties);
        }

        /// <summary>
        /// Metrics are named numeric values sent with the event alongside the string properties.
        /// </summary>
        public static void TrackEvent(string eventName, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null)
        {
            TelemetryClient tc = new TelemetryClient();
            tc.TrackEvent(eventName, properties, metrics);
        }

        public static void TrackMetric(string name, double value, IDictionary<string, string> properties = null)
        {
            TelemetryClient tc = new TelemetryClient();
            tc.TrackMetric(name, value, properties);
        }

        public static void Flush()
        {
            // A client from the parameterless constructor uses the same default telemetry
            // configuration as the clients created by the Track methods, so flushing this fresh
            // one flushes that shared channel.
            new TelemetryClient().Flush();
        }

        private static SeverityLevel ConvertLogLevel(LogMessageSeverity severity)
        {
            // Each named Gibraltar severity maps to the Application Insights level of the same
            // name; any other value is sent as Information.
            switch (severity)
            {
                case LogMessageSeverity.Critical:
                    return SeverityLevel.Critical;
                case LogMessageSeverity.Error:
                    return SeverityLevel.Error;
                case LogMessageSeverity.Warning:
                    return SeverityLevel.Warning;
                case LogMessageSeverity.Information:
                    return SeverityLevel.Information;
                case LogMessageSeverity.Verbose:
                    return SeverityLevel.Verbose;
                default:
                    return SeverityLevel.Information;
            }
        }
    }
}
