/*
 * Reports a returns count and accompanying information, both already formatted as strings by the
 * caller. PerformCustomOperation runs the base step, then sends them as "Returns Count" and
 * "Returns Info" properties through ApplicationInsightsLog.TrackMetric. The metric name is the
 * ApplicationName setting plus " Returns Usage", and the value is always 1.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Gibraltar.Agent;
using Gibraltar.Agent.Metrics;

namespace Sollavo.Core.Diagnostics.Metrics.EventMetrics
{
    [EventMetric("lorrero", "DataGrab", Caption, Caption = Caption, Description = Description)]
    public class ReturnsUsageMetric : UsageMetricBase
    {
        public const string Caption = "Returns Usage";

        public const string Description = "Usage and performance information for Returns";

        /// <summary>
        /// The count is kept as a string, so no numeric formatting happens in this class; the
        /// caller's text is sent unchanged.
        /// </summary>
        [EventMetricValue("Returns Count", SummaryFunction.Sum, "LORRERO", Caption = "Returns Count ", Description = "Returns Counter")]
        public string ReturnsCount { get; set; }

        [EventMetricValue("Returns Information", SummaryFunction.Sum, "LORRERO", Caption = "Returns Information", Description = "Returns Information")]
        public string ReturnsInfo { get; set; }

        [EventMetricInstanceName]
        public string EventMetricName = Sollavo.Core.Properties.Settings.Default.ApplicationName + " Returns Usage";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ReturnsUsageMetric(string returnsCount, string returnsInfo)
            : base("DataGrab")
        {
            ReturnsCount = returnsCount;
            ReturnsInfo = returnsInfo;
        }

        protected override void PerformCustomOperation()
        {
            base.PerformCustomOperation();

            var name = EventMetricName;
            var properties = new Dictionary<string, string>
            {
                { "Returns Count", ReturnsCount },
                { "Returns Info", ReturnsInfo }
            };

            // The value 1 records a single report; the actual count travels only in the "Returns
            // Count" property.
            ApplicationInsightsLog.TrackMetric(name, 1, properties);
        }
    }
}
