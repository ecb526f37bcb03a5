using System;

namespace Sollavo.Core.Text.Replacement
{
	/// <summary>
	/// ${env.NAME}: the value of an environment variable; an unset variable gives an empty
	/// value.
	/// </summary>
	public class EnvironmentTokenValueProvider : ITokenValueProvider
	{
		public string Name => "env";

		public object GetValue(IToken token)
		{
			return Environment.GetEnvironmentVariable(token.TokenName);
		}
	}
}
