/*
 * Reports a named usage count. The caller supplies both the count and the instance name.
 * PerformCustomOperation runs the base step, then sends that name to
 * ApplicationInsightsLog.TrackMetric with a value of 1 and the count as a property.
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
    public class CounterUsageMetric : UsageMetricBase
    {
        public const string Caption = "Counters";

        public const string Description = "Counters";

        /// <summary>
        /// Has no default from settings; it stays null until the constructor assigns the caller's
        /// name.
        /// </summary>
        [EventMetricInstanceName]
        public string EventMetricName;



        [EventMetricValue("NoOfUsage", SummaryFunction.Sum, "LORRERO", Caption = "NoOfUsage", Description = "The number of usage.")]
        public int NoOfUsage { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CounterUsageMetric(int noOfUsage, string eventMetricName) : base("DataGrab")
        {
            EventMetricName = eventMetricName;
            NoOfUsage = noOfUsage;
        }

        protected override void PerformCustomOperation()
        {
            base.PerformCustomOperation();

            var name = EventMetricName;
            // The invariant culture fixes the number format regardless of the user's locale, so -3
            // is always sent as "-3".
            var properties = new Dictionary<string, string>
            {
                {
                    "Usage Number",
                    Convert.ToString(NoOfUsage, CultureInfo.InvariantCulture)
                }
            };

            ApplicationInsightsLog.TrackMetric(name, 1, properties);
        }
    }
}
