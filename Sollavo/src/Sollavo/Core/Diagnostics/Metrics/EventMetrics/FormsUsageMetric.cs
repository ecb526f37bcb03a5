/*
 * Describes one use of a form: identity, version, whether it was customized, range and billing
 * fields, grid size and instance number. The constructor stores the caller's values unchanged.
 * PerformCustomOperation runs the base step, then sends them as string properties of an event
 * through ApplicationInsightsLog.TrackEvent under the fixed name "FormUse".
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Gibraltar.Agent;
using Gibraltar.Agent.Metrics;

namespace Sollavo.Core.Diagnostics.Metrics.EventMetrics
{
    [EventMetric("lorrero", "DataGrab", Caption, Caption = Caption, Description = Description)]
    public class FormsUsageMetric : UsageMetricBase
    {
        public const string Caption = "Form Usage";

        public const string Description = "Usage and performance information for forms";

        /// <summary>
        /// The attribute name "Return Guid" differs from the "Return Id" key used in the sent
        /// properties.
        /// </summary>
        [EventMetricValue("Return Guid", SummaryFunction.Sum, "LORRERO", Caption = "Return Guid", Description = "Return Guid")]
        public string ReturnGuid { get; set; }

        [EventMetricValue("FormName", SummaryFunction.Sum, "LORRERO", Caption = "Form Name", Description = "The form name.")]
        public string FormName { get; set; }

        [EventMetricValue("MasterName", SummaryFunction.Sum, "LORRERO", Caption = "Master Name", Description = "Master Name")]
        public string MasterName { get; set; }

        [EventMetricValue("Version", SummaryFunction.Sum, "LORRERO", Caption = "Version", Description = "Version")]
        public string Version { get; set; }

        [EventMetricValue("Customized", SummaryFunction.Sum, "LORRERO", Caption = "Is form customized", Description = "Is Form Customized")]
        public bool IsFormCustomized { get; set; }

        [EventMetricValue("AGIRange", SummaryFunction.Sum, "LORRERO", Caption = "AGI Range", Description = "AGI Range")]
        public string AgiRange { get; set; }

        [EventMetricValue("SalesRange", SummaryFunction.Sum, "LORRERO", Caption = "Sales Range", Description = "Sales Range")]
        public string SalesRange { get; set; }

        [EventMetricValue("RowCount", SummaryFunction.Sum, "LORRERO", Caption = "Row Count", Description = "Row Count")]
        public string RowCount { get; set; }

        [EventMetricValue("ColCount", SummaryFunction.Sum, "LORRERO", Caption = "Col Count", Description = "Col Count")]
        public string ColumnCount { get; set; }

        [EventMetricValue("FormInstance", SummaryFunction.Sum, "LORRERO", Caption = "Form Instance", Description = "Form Instance")]
        public int FormInstance { get; set; }

        [EventMetricValue("TotBillCharge", SummaryFunction.Sum, "LORRERO", Caption = "Total Billing Charge", Description = "Total Billing Charge")]
        public string TotBillCharge { get; set; }

        [EventMetricValue("JobTaxP", SummaryFunction.Sum, "LORRERO", Caption = "Job Tax", Description = "Job Tax")]
        public string JobTaxP { get; set; }

        /// <summary>
        /// Marks the instance name for the event metric, but PerformCustomOperation does not use it
        /// as the sent name.
        /// </summary>
        [EventMetricInstanceName]
        public string EventMetricName = Sollavo.Core.Properties.Settings.Default.ApplicationName + " Form Usage";

        /// <summary>
        /// totBillCharge and jobTaxP default to empty strings, so callers without billing data can
        /// omit them and those two properties are sent as "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FormsUsageMetric(string returnGuid, string formName, string masterName, string version, bool isFormCustomized, string agiRange, string salesRange, string rowCount, string colCount, int formInstance, string totBillCharge = "", string jobTaxP = "")
            : base("DataGrab")
        {
            ReturnGuid = returnGuid;
            FormName = formName;
            MasterName = masterName;
            Version = version;
            IsFormCustomized = isFormCustomized;
            AgiRange = agiRange;
            SalesRange = salesRange;
            RowCount = rowCount;
            ColumnCount = colCount;
            FormInstance = formInstance;
            TotBillCharge = totBillCharge;
            JobTaxP = jobTaxP;
        }

        protected override void PerformCustomOperation()
        {
            base.PerformCustomOperation();

            // The keys follow their own order and names, separate from the constructor.
            // IsFormCustomized becomes "True" or "False", and FormInstance is converted with the
            // current culture.
            var properties = new Dictionary<string, string>
            {
                { "Form Name", FormName },
                { "Form Master Name", MasterName },
                { "Return Id", ReturnGuid },
                { "Form Version", Version },
                { "Form Customized", IsFormCustomized.ToString() },
                { "Return AGI Range", AgiRange },
                { "Return SalesRange", SalesRange },
                { "Return Billing Charge", TotBillCharge },
                { "Return Job Tax", JobTaxP },
                { "Form RowCount", RowCount },
                { "Form Column Count", ColumnCount },
                { "Form Instance", FormInstance.ToString() }
            };

            // Every form shares the one event name "FormUse", so the "Form Name" property is what
            // tells forms apart.
            ApplicationInsightsLog.TrackEvent("FormUse", properties, null);
        }
    }
}
