/*
 * Label constants for usage metrics; Unspecified stands in for a missing command source.
 */
namespace Sollavo.IntelliForms.Profiles
{
    public class UsageMetricResources
    {
        public const string Unspecified = "Unspecified";
        public const string ProfilesManager = "Profiles Manager";
    }
}
