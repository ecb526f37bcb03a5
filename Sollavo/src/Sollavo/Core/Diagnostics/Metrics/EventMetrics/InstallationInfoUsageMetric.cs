/*
 * Reports installation details: client, Pid, product, brand, year, user count and program version.
 * The constructor stores the caller's values as given. PerformCustomOperation runs the base step,
 * then sends them through ApplicationInsightsLog.TrackMetric with a value of 1, using
 * EventMetricName as the metric name.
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
    public class InstallationInfoUsageMetric : UsageMetricBase
    {
        public const string Caption = "Installation Information";

        public const string Description = "Informations about program features";

        [EventMetricValue("Client ID", SummaryFunction.Sum, "LORRERO", Caption = "Client ID", Description = "Client ID")]
        public string ClientId { get; set; }

        [EventMetricValue("Pid", SummaryFunction.Sum, "LORRERO", Caption = "Pid", Description = "Pid")]
        public string Pid { get; set; }

        [EventMetricValue("Product", SummaryFunction.Sum, "LORRERO", Caption = "Product", Description = "Product")]
        public string Product { get; set; }

        [EventMetricValue("Brand", SummaryFunction.Sum, "LORRERO", Caption = "Brand", Description = "Brand")]
        public string Brand { get; set; }

        [EventMetricValue("Year", SummaryFunction.Sum, "LORRERO", Caption = "Year", Description = "Year")]
        public string Year { get; set; }

        [EventMetricValue("UserCount", SummaryFunction.Sum, "LORRERO", Caption = "User Count", Description = "User Count")]
        public int UserCount { get; set; }

        [EventMetricValue("Program Version", SummaryFunction.Sum, "LORRERO", Caption = "Program Version", Description = "Program Version")]
        public string ProgramVersion { get; set; }

        /// <summary>
        /// The ApplicationName setting plus a fixed suffix; it is the name under which
        /// PerformCustomOperation sends the metric.
        /// </summary>
        [EventMetricInstanceName]
        public string EventMetricName = Sollavo.Core.Properties.Settings.Default.ApplicationName + " Installation Information";

        /// <summary>
        /// No value is validated; nulls pass straight through into the sent properties.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InstallationInfoUsageMetric(string clientId, string pid, string product, string brand, string year, int userCount, string programVersion)
            : base("DataGrab")
        {
            ClientId = clientId;
            Pid = pid;
            Product = product;
            Brand = brand;
            Year = year;
            UserCount = userCount;
            ProgramVersion = programVersion;
        }

        protected override void PerformCustomOperation()
        {
            base.PerformCustomOperation();

            var name = EventMetricName;
            // Pid is sent under the key "Process ID", and Year under "Product Year". UserCount is
            // formatted with the invariant culture so its text does not depend on the user's
            // locale.
            var properties = new Dictionary<string, string>
            {
                { "Client ID", ClientId },
                { "Process ID", Pid },
                { "Product", Product },
                { "Brand", Brand },
                { "Product Year", Year },
                {
                    "User Count",
                    Convert.ToString(UserCount, CultureInfo.InvariantCulture)
                },
                { "Program Version", ProgramVersion }
            };

            ApplicationInsightsLog.TrackMetric(name, 1, properties);
        }
    }
}
