/*
 * Suggests a unique name by counting the stored names that equal the given one once copy prefixes
 * and invalid file-name characters are stripped. With no match the name comes back unchanged;
 * otherwise the template is filled with the count and the clean name. Each suggestion joins the
 * stored list, so repeated calls for one name count upward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Sollavo.Core
{
	public class NameSuggestor : INameSuggestor
	{
		private List<string> _names;
		public NameSuggestor()
		{
			NameTemplate = "Copy ({0}) of {1}";
			NameRegex = @"Copy \(\d{1,4}\) of ";
		}

		public List<string> Names
		{
			private get { return _names ?? (_names = new List<string>()); }
			set
			{
				_names = new List<string>();
				if (value != null)
					value.ForEach(n => _names.Add(GetCleanName(n)));
			}
		}

		public string NameTemplate { get; private set; }

		public string NameRegex { get; private set; }

		public virtual string GetSuggestion(string name)
		{
			return GetSuggestion(name, Names);
		}

		public virtual string GetSuggestion(string name, string nameTemplate, string nameRegex)
		{
			return GetSuggestion(name, Names, nameTemplate, nameRegex);
		}

		public virtual string GetSuggestion(string name, IEnumerable<string> names)
		{
			return GetSuggestion(name, names, NameTemplate, NameRegex);
		}

		public virtual string GetSuggestion(string name, IEnumerable<string> names, string nameTemplate, string nameRegex)
		{
			if (names == null && Names == null)
				return name;

			// These overwrite the defaults, so later calls through the shorter overloads keep this
			// template and pattern; the pattern is set before Names so the list is cleaned with
			// it.
			NameTemplate = nameTemplate;
			NameRegex = nameRegex;

			if (names != null)
				Names = names.ToList();

			string cleanName = GetCleanName(name);

			// Example: stored names Report and Copy (1) of Report both clean to Report, so a
			// request for Report gives a count of 2.
			int nameCount = (from fn in Names
							 where string.Equals(fn, cleanName, StringComparison.CurrentCultureIgnoreCase)
							 select fn).Count();

			Names.Add(cleanName);

			return nameCount == 0
					? name
					: NameTemplate.FormatWith(nameCount, cleanName);
		}

		private string GetCleanName(string name)
		{
			Regex regex = new Regex(NameRegex, RegexOptions.None, Constants.RegexTimeout);
			return regex.Replace(name.RemoveInvalidFileNameCharacters(), string.Empty);
		}
	}
}
