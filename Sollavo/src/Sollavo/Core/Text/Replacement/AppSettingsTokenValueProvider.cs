using System.Configuration;

namespace Sollavo.Core.Text.Replacement
{
	/// <summary>
	/// ${appSettings.KEY}: the value of an appSettings entry of the program's configuration; a
	/// missing entry gives an empty value.
	/// </summary>
	public class AppSettingsTokenValueProvider : ITokenValueProvider
	{
		public string Name => "appSettings";

		public object GetValue(IToken token)
		{
			return ConfigurationManager.AppSettings[token.TokenName];
		}
	}
}
