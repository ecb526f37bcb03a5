/*
 * Checks the input text against a regular expression. On a match it adds the context's existing
 * value; otherwise it adds an error in the rule's category. The constructors chain down to one
 * that stores a built regex and a function that supplies the message.
 */
using System;
using System.Text.RegularExpressions;
using Sollavo.Core;

namespace Sollavo.Runtime.Calculation.Validation.Rules
{
    public class RegexRule : ValidationRuleBase
    {
        private readonly Regex _regex;
        private readonly Func<string> _errorMessageGetter;
        private readonly string _category;

        public RegexRule(Regex regex, Func<string> errMessageGetter, string category)
        {
            _regex = regex;
            _errorMessageGetter = errMessageGetter;
            _category = category;
        }

        /// <summary>
        /// Pattern strings have the placeholder removed and are given the shared regex timeout.
        /// </summary>
        public RegexRule(string pattern, Func<string> errMessageGetter, string category)
            : this(new Regex(RemoveInvalidEscapes(pattern), RegexOptions.None, Constants.RegexTimeout), errMessageGetter, category) { }

        public RegexRule(Regex regex, string errorMessage, string category)
            : this(regex, () => errorMessage, category) { }

        public RegexRule(string pattern, string errorMessage, string category)
            : this(pattern, () => errorMessage, category) { }

        // Remove invalid escape sequence "\_" - used as placeholder for non-pattern space in DesiredFormat.  Change it back to underscore.
        private static string RemoveInvalidEscapes(string pattern)
        {
            // For example, a\_b becomes a_b.
            if (pattern.Contains("\\_"))
            {
                pattern = pattern.Replace("\\_", "_");
            }
            return pattern;
        }

        public override ValidationContext Apply(ValidationContext context)
        {
            var input = context.InputText;
            // IsMatch succeeds on a match anywhere in the text unless the pattern is anchored.
            if (!_regex.IsMatch(input))
            {
                // The message is fetched only on failure, and the error reports the original text
                // rather than the input text.
                var errorMessage = _errorMessageGetter.Invoke();
                return context.Add(ValidationResult.CreateError(context.OriginalText, errorMessage, _category));
            }
            return context.Add(ValidationResult.Create(input, context.Value));
        }
    }
}
