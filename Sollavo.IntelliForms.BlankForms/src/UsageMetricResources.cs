/*
 * String constants used as labels in usage metrics.
 */
namespace Sollavo.IntelliForms.BlankForms
{
    public class UsageMetricResources
    {
        public const string Unspecified = "Unspecified";
        public const string BlankFormsManager = "Blank Forms Manager";
    }
}
