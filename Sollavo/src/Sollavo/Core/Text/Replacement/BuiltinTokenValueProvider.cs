using System;
using System.Collections.Generic;
using System.IO;

namespace Sollavo.Core.Text.Replacement
{
	/// <summary>
	/// ${builtin.NAME}: values the program knows itself, such as the date and time, the machine
	/// and user names and the usual folders. Dates come back as DateTime so a token's format
	/// (${builtin.Now:yyyy-MM-dd}) applies. An unknown name throws.
	/// </summary>
	public class BuiltinTokenValueProvider : ITokenValueProvider
	{
		private static readonly Dictionary<string, Func<object>> Values =
			new Dictionary<string, Func<object>>(StringComparer.OrdinalIgnoreCase)
			{
				{ "Now", () => DateTime.Now },
				{ "UtcNow", () => DateTime.UtcNow },
				{ "Today", () => DateTime.Today },
				{ "Date", () => DateTime.Today },
				{ "Time", () => DateTime.Now.TimeOfDay },
				{ "Year", () => DateTime.Today.Year },
				{ "NewGuid", () => Guid.NewGuid() },
				{ "MachineName", () => Environment.MachineName },
				{ "UserName", () => Environment.UserName },
				{ "UserDomainName", () => Environment.UserDomainName },
				{ "NewLine", () => Environment.NewLine },
				{ "TempPath", () => Path.GetTempPath() },
				{ "CurrentDirectory", () => Environment.CurrentDirectory },
				{ "BaseDirectory", () => AppDomain.CurrentDomain.BaseDirectory },
				{ "ApplicationData", () => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) },
				{ "LocalApplicationData", () => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) },
				{ "CommonApplicationData", () => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) },
				{ "MyDocuments", () => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) },
			};

		public string Name => "builtin";

		public object GetValue(IToken token)
		{
			Func<object> value;
			if (!Values.TryGetValue(token.TokenName, out value))
				throw new TokenReplacementException("Unknown built-in token '{0}'.", token.MatchText);
			return value();
		}
	}
}
