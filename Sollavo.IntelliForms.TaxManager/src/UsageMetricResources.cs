namespace Sollavo.IntelliForms.TaxManager
{
    /// <summary>
    /// Constants for Tax Manager Usage Metric Elements
    /// </summary>
    public static class UsageMetricResources
    {

        #region Usage Metric Types

        /// <summary>
        /// The value used to indicate that no value has been specified.
        /// </summary>
        public const string Unspecified = nameof(Unspecified);

        /// <summary>
        /// Indicates that something occured in the Tax Manager
        /// </summary>
        public const string TaxManager = "Tax Manager";
        #endregion
    }
}
