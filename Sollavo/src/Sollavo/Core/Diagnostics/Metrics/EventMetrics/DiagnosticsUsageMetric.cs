/*
 * Records where diagnostics were used, as a form name, sheet name and cell position. Unlike most
 * sibling metrics, PerformCustomOperation sends these as an event through
 * ApplicationInsightsLog.TrackEvent rather than as a metric. The base step runs first.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Gibraltar.Agent;
using Gibraltar.Agent.Metrics;

namespace Sollavo.Core.Diagnostics.Metrics.EventMetrics
{
    [EventMetric("lorrero", "DataGrab", Caption, Caption = Caption, Description = Description)]
    public class DiagnosticsUsageMetric : UsageMetricBase
    {
        public const string Caption = "Diagnostics Usage";

        public const string Description = "Form name, Sheet name, Cell position";

        /// <summary>
        /// These three values use SummaryFunction.Count, where the sibling metrics mostly use Sum.
        /// </summary>
        [EventMetricValue("FormName", SummaryFunction.Count, "LORRERO", Caption = "Form Name", Description = "The form's name.")]
        public string FormName { get; set; }

        [EventMetricValue("SheetName", SummaryFunction.Count, "LORRERO", Caption = "Sheet Name", Description = "The sheet's name.")]
        public string SheetName { get; set; }

        [EventMetricValue("Cell", SummaryFunction.Count, "LORRERO", Caption = "Cell position", Description = "The cell's position.")]
        public string Cell { get; set; }

        /// <summary>
        /// Used as the event name in PerformCustomOperation.
        /// </summary>
        [EventMetricInstanceName]
        public string EventMetricName = Sollavo.Core.Properties.Settings.Default.ApplicationName + " Diagnostics";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DiagnosticsUsageMetric(string formName, string sheetName, string cell)
            : base("DataGrab")
        {
            FormName = formName;
            SheetName = sheetName;
            Cell = cell;
        }

        protected override void PerformCustomOperation()
        {
            base.PerformCustomOperation();

            var name = EventMetricName;
            var properties = new Dictionary<string, string>
            {
                { "Form Name", FormName },
                { "Sheet Name", SheetName },
                { "Cell", Cell }
            };

            // The third argument is passed as null; only the name and the three properties are
            // supplied.
            ApplicationInsightsLog.TrackEvent(name, properties, null);
        }
    }
}
