/*
 * Reports rollover results: counts of rolled and unrolled returns, companies, payers and
 * preparers, plus form and hourly rates. Every value arrives as a string from the caller and is
 * stored unchanged. PerformCustomOperation runs the base step, then puts the seven values into a
 * dictionary. It sends them through ApplicationInsightsLog.TrackMetric under EventMetricName with
 * a value of 1.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Gibraltar.Agent;
using Gibraltar.Agent.Metrics;

namespace Sollavo.Core.Diagnostics.Metrics.EventMetrics
{
    [EventMetric("lorrero", "DataGrab", Caption, Caption = Caption, Description = Description)]
    public class RolloverUsageMetric : UsageMetricBase
    {
        public const string Caption = "Rollover Usage";

        public const string Description = "Usage and performance information for Rollover Manager";

        [EventMetricValue("Rolled Returns", SummaryFunction.Sum, "LORRERO", Caption = "Rolled Returns", Description = "Rolled Returns")]
        public string RolledReturns { get; set; }

        /// <summary>
        /// Caption and Description read "Returns not yet rolled from last year", while the value
        /// name and sent key stay "Not Rolled Returns".
        /// </summary>
        [EventMetricValue("Not Rolled Returns", SummaryFunction.Sum, "LORRERO", Caption = "Returns not yet rolled from last year", Description = "Returns not yet rolled from last year")]
        public string NotRolledReturns { get; set; }

        [EventMetricValue("Rolled Companies", SummaryFunction.Sum, "LORRERO", Caption = "Rolled Companies", Description = "Rolled Companies")]
        public string RolledCompanies { get; set; }

        [EventMetricValue("Rolled Payers", SummaryFunction.Sum, "LORRERO", Caption = "Rolled Payers", Description = "Rolled Payers")]
        public string RolledPayers { get; set; }

        [EventMetricValue("Rolled Preparers", SummaryFunction.Sum, "LORRERO", Caption = "Rolled preparers", Description = "Rolled preparers")]
        public string RolledPreparers { get; set; }

        [EventMetricValue("Form Rates", SummaryFunction.Sum, "LORRERO", Caption = "Form Rates", Description = "Form Rates")]
        public string FormRates { get; set; }

        [EventMetricValue("Hourly Rates", SummaryFunction.Sum, "LORRERO", Caption = "Hourly Rates", Description = "Hourly Rates")]
        public string HourlyRates { get; set; }

        /// <summary>
        /// The ApplicationName setting plus " Rollover Usage", set once per instance;
        /// PerformCustomOperation uses it as the sent metric name.
        /// </summary>
        [EventMetricInstanceName]
        public string EventMetricName = Sollavo.Core.Properties.Settings.Default.ApplicationName + " Rollover Usage";

        /// <summary>
        /// The seven parameters are positional strings of the same type, so a swapped argument
        /// compiles silently and shows up under the wrong key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RolloverUsageMetric(string rolledReturns, string notRolledReturns, string rolledCompanies, string rolledPayers, string rolledPreparers, string formRates, string hourlyRates)
            : base("DataGrab")
        {
            RolledReturns = rolledReturns;
            NotRolledReturns = notRolledReturns;
            RolledCompanies = rolledCompanies;
            RolledPayers = rolledPayers;
            RolledPreparers = rolledPreparers;
            FormRates = formRates;
            HourlyRates = hourlyRates;
        }

        protected override void PerformCustomOperation()
        {
            base.PerformCustomOperation();

            var name = EventMetricName;
            // FormRates and HourlyRates gain a "Rolled" prefix in their keys ("Rolled Form Rates",
            // "Rolled Hourly Rates"); the other five keys match their attribute value names. All
            // seven keys are distinct, as the initializer requires.
            var properties = new Dictionary<string, string>
            {
                { "Rolled Returns", RolledReturns },
                { "Not Rolled Returns", NotRolledReturns },
                { "Rolled Companies", RolledCompanies },
                { "Rolled Payers", RolledPayers },
                { "Rolled Preparers", RolledPreparers },
                { "Rolled Form Rates", FormRates },
                { "Rolled Hourly Rates", HourlyRates }
            };

            // The value is always 1; the seven rollover figures travel only in the properties.
            ApplicationInsightsLog.TrackMetric(name, 1, properties);
        }
    }
}
