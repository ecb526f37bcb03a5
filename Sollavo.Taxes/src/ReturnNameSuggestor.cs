using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sollavo.Core;


namespace Sollavo.Taxes
{
    /// <summary>
    /// The name suggestor. Will suggest a default name(like "Copy(3) of name") if the name or one similar exists.
    /// </summary>
    public class ReturnNameSuggestor : INameSuggestor
    {
        private const string _nameTemplateDefault = "Copy ({0}) of {1}";
        private const string _nameRegexDefault = @"Copy \(\d{1,4}\) of ";
        private readonly IReturnNameDirectory _returnNameDirectory;
        private List<string> _names;

        public ReturnNameSuggestor(IReturnNameDirectory returnNameDirectory)
        {
            _returnNameDirectory = returnNameDirectory;
            NameTemplate = _nameTemplateDefault;
            NameRegex = _nameRegexDefault;
        }

        public string NameTemplate { get; private set; }
        public string NameRegex { get; private set; }

        /// <summary>
        /// Preset list of names. If supplied it will not query the name directory.
        /// </summary>
        public List<string> Names
        {
            private get { return _names; }
            set { _names = value; }
        }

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

        /// <summary>
        /// Strips any "Copy (n) of " prefix, counts existing names equal to the bare name ignoring
        /// case, then picks the first count whose formatted copy name is unused.
        /// </summary>
        public virtual string GetSuggestion(string name, IEnumerable<string> names, string nameTemplate, string nameRegex)
        {
            var re = new Regex(nameRegex, RegexOptions.None, Constants.RegexTimeout);
            // With the default pattern, "Copy (2) of Smith" becomes "Smith"; the pattern is
            // unanchored and allows up to four digits.
            var cleanName = re.Replace(name, string.Empty);

            // A null list means the directory is queried with the cleaned name; an empty list
            // means nothing exists and the name comes back unchanged.
            var returnNames =
                names == null ? _returnNameDirectory.GetSimilarReturnNames(cleanName).ToList() : names.ToList();

            // strip the copy prefix from existing names so they can be compared with the new name
            var nameList = new List<string>();
            returnNames.ForEach(n => nameList.Add(re.Replace(n, string.Empty)));

            // establish name list and compare to the new name
            var matchCount = nameList.Count(fn => string.Equals(fn, cleanName, System.StringComparison.CurrentCultureIgnoreCase));
            if (matchCount > 0)
            {
                // does a similar name exist
                while (returnNames.Contains(nameTemplate.FormatWith(matchCount, cleanName)))
                {
                    // increment the match count until we have the next unique name to suggest
                    matchCount++;
                }
            }

            // format a new name using the total matches found
            if (matchCount != 0)
            {
                return nameTemplate.FormatWith(matchCount, cleanName);
            }

            // No match returns the input as given, prefix included, not the cleaned name.
            return name;
        }
    }
}
