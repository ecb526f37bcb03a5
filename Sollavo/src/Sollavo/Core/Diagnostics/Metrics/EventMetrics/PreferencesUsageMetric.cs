/*
 * Reports a preference and its value. The constructor stores the two strings unchanged.
 * PerformCustomOperation runs the base step, then sends them as "Preference Name" and "Preference
 * Value" properties through ApplicationInsightsLog.TrackMetric. The metric name is the
 * ApplicationName setting plus " Preferences", and the value is always 1.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Gibraltar.Agent;
using Gibraltar.Agent.Metrics;

namespace Sollavo.Core.Diagnostics.Metrics.EventMetrics
{
    [EventMetric("lorrero", "DataGrab", Caption, Caption = Caption, Description = Description)]
    public class PreferencesUsageMetric : UsageMetricBase
    {
        public const string Caption = "Preferences Usage";

        public const string Description = "Preferences information, preference name and the value of the preference.";

        [EventMetricValue("PreferenceName", SummaryFunction.Sum, "LORRERO", Caption = "Preference Name", Description = "The preference name.")]
        public string PreferenceName { get; set; }

        [EventMetricValue("Value", SummaryFunction.Sum, "LORRERO", Caption = "Value", Description = "The preference value.")]
        public string Value { get; set; }

        [EventMetricInstanceName]
        public string EventMetricName = Sollavo.Core.Properties.Settings.Default.ApplicationName + " Preferences";


        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreferencesUsageMetric(string preferenceName, string value)
            : base("DataGrab")
        {
            // Both strings are stored as given, with no null or empty check, so any value passes
            // through to the sent properties.
            PreferenceName = preferenceName;
            Value = value;
        }

        protected override void PerformCustomOperation()
        {
            base.PerformCustomOperation();

            var name = EventMetricName;
            var properties = new Dictionary<string, string>
            {
                { "Preference Name", PreferenceName },
                { "Preference Value", Value }
            };


            // Every preference report goes under the same metric name, so only the properties
            // distinguish one preference from another.
            ApplicationInsightsLog.TrackMetric(name, 1, properties);
        }
    }
}
