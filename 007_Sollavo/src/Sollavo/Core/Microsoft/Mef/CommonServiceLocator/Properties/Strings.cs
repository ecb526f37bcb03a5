namespace Sollavo.Core.Microsoft.Mef.CommonServiceLocator.Properties
{
	/// <summary>
	/// The messages of the MEF service locator (a resource class; no .resx was shipped).
	/// </summary>
	internal static class Strings
	{
		/// <summary>
		/// {0} is the contract asked for.
		/// </summary>
		internal static string CannotLocateInstancesOfContract => "Cannot locate instances of contract {0}.";
	}
}
