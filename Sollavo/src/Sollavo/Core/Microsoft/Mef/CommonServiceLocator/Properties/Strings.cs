namespace Sollavo.Core.Microsoft.Mef.CommonServiceLocator.Properties
{
    /// <summary>
    /// The MEF service locator's message strings (no .resx was shipped; these are the strings the
    /// code looks up).
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// {0}: the contract name asked for.
        /// </summary>
        internal static string CannotLocateInstancesOfContract
        {
            get { return "Cannot locate any instances of contract {0}."; }
        }
    }
}
