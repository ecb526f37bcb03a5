using Sollavo.Core.Properties;

namespace Sollavo.Core.Security
{
	/// <summary>
	/// The program's own key for the files it encrypts, taken from the ApplicationName setting;
	/// used wherever no other key provider is given.
	/// </summary>
	public class ApplicationKeyProvider : ICipherKeyProvider
	{
		public string GetKey()
		{
			return Settings.Default.ApplicationName;
		}
	}
}
