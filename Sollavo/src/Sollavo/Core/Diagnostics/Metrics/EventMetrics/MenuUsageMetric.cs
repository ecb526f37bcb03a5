/*
 * Records the use of one application feature and where it was triggered from. The Duration value
 * returns _duration, which nothing in this class assigns. PerformCustomOperation runs the base
 * step, then sends a metric through ApplicationInsightsLog.TrackMetric. Its name is the feature
 * name itself, so each feature reports under its own metric name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Gibraltar.Agent;
using Gibraltar.Agent.Metrics;

namespace Sollavo.Core.Diagnostics.Metrics.EventMetrics
{
    [EventMetric("lorrero", "DataGrab", Caption, Caption = Caption, Description = Description)]
    public class MenuUsageMetric : UsageMetricBase
    {
        public const string Caption = "Application Feature Usage";

        public const string Description = "Usage and performance information for application features";

        [EventMetricValue("FeatureName", SummaryFunction.Sum, "LORRERO", Caption = "Feature Name", Description = "The feature name.")]
        public string FeatureName { get; set; }

        [EventMetricValue("Src", SummaryFunction.Sum, "LORRERO", Caption = "Src", Description = "Src.")]
        public string Src { get; set; }

        /// <summary>
        /// IsDefaultValue marks Duration as this metric's default value, averaged and shown in
        /// "ms"; it is read-only and has no setter.
        /// </summary>
        [EventMetricValue("Duration", SummaryFunction.Average, "ms", Caption = "Duration", Description = "Duration of the feature execution", IsDefaultValue = true)]

        public double Duration => _duration;

        [EventMetricInstanceName]
        public string EventMetricName = Sollavo.Core.Properties.Settings.Default.ApplicationName + " Features Menus";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MenuUsageMetric(string featureName, string src)
            : base("DataGrab")
        {
            FeatureName = featureName;
            Src = src;
        }

        protected override void PerformCustomOperation()
        {
            base.PerformCustomOperation();

            // Uses FeatureName, not EventMetricName, so a null or empty feature name becomes the
            // metric name as it is.
            var name = FeatureName;
            // The invariant culture keeps the decimal point as ".", so 12.5 is sent as "12.5"
            // under any locale.
            var duration = Convert.ToString(Duration, CultureInfo.InvariantCulture);
            var properties = new Dictionary<string, string>
            {
                { "source", Src },
                { "duration.ms", duration }
            };

            ApplicationInsightsLog.TrackMetric(name, 1, properties);
        }
    }
}
