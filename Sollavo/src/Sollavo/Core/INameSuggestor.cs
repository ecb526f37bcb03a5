using System.Collections.Generic;

namespace Sollavo.Core
{
	/// <summary>
	/// Suggests a free name for a copy of an item, given the names already in use.
	/// </summary>
	public interface INameSuggestor
	{
		List<string> Names { set; }

		string NameTemplate { get; }

		string NameRegex { get; }

		string GetSuggestion(string name);

		string GetSuggestion(string name, string nameTemplate, string nameRegex);

		string GetSuggestion(string name, IEnumerable<string> names);

		string GetSuggestion(string name, IEnumerable<string> names, string nameTemplate, string nameRegex);
	}
}
