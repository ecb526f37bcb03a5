using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Sollavo.Core.Text.Replacement {
    /// <summary>
    /// Processes a template string and finds tokens to replace.
    /// </summary>
    public class TokenReplacement {
        /// <summary>
        /// Matches ${dispatch.name} with an optional ,width and :format before the closing brace.
        /// For example, ${env.TEMP,-10:X} gives dispatchName "env", tokenName "TEMP", alignment
        /// ",-10" and formatString ":X". The single character after the dispatch name may be
        /// anything except a newline.
        /// </summary>
        private const string _tokenResolverRegexString =
            @"(?<dispatchGroup>\${1}\{{1}(?<dispatchName>\w+).{1}(?<tokenName>[a-zA-Z_0-9\-\.]+)){1}(?<alignment>\,{1}\-{0,1}\d+){0,1}(?<formatString>\:[^}]+){0,1}\}";

        private Dictionary<string, ITokenValueProvider> _providers =
            new Dictionary<string, ITokenValueProvider>(StringComparer.OrdinalIgnoreCase);

        private Dictionary<string, object> _processedTokens =
            new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        private readonly Regex _regex;
        private readonly Regex _containsRegex;

        // For some strange reason, the Multiline regex option matches on `\r` rather than `\r\n` so we need 
        // to work backwards to prevent removal of trailing `\n`.
        private static RegexOptions _options =
            RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled |
 RegexOptions.IgnorePatternWhitespace;

        private static TokenReplacement _default = new TokenReplacement();

        public TokenReplacement() {
            _regex = new Regex(_tokenResolverRegexString, _options, Constants.RegexTimeout);
            _containsRegex = new Regex(_tokenResolverRegexString, _options, Constants.RegexTimeout);
            AddDefaultProviders();
        }

        /// <summary>
        /// Runs after the default providers are added, so a provider with the same name replaces
        /// the built-in one.
        /// </summary>
        public TokenReplacement(ITokenValueProvider provider) : this() {
            AddProvider(provider);
        }

        public TokenReplacement(IEnumerable<ITokenValueProvider> tokenResolvers) : this() {
            foreach (ITokenValueProvider provider in tokenResolvers) {
                AddProvider(provider);
            }
        }

        public static TokenReplacement Default {
            get { return _default; }
        }

        /// <summary>
        /// Adds a value provider to the internal collection.
        /// </summary>
        /// <param name="provider">Value provider to add.</param>
        public void AddProvider(ITokenValueProvider provider) {
            // Names compare case-insensitively, and a second provider with the same name replaces
            // the first.
            _providers[provider.Name] = provider;
        }

        /// <summary>
        /// Replaces tokens in a string with appropriate replacement values
        /// and returns the replaced string.
        /// </summary>
        /// <param name="template">Template to process.</param>
        /// <param name="options">Options to use during replacement.</param>
        /// <returns>String with all tokens replaced with their appropriate values.</returns>
        public string Process(string template, TokenReplacementOptions options) {
            // The resolved-token set lives on the instance and is only reset here, so calls on
            // one instance, Default included, take turns using it.
            lock (_processedTokens) {
                _processedTokens.Clear();
                return ProcessInternal(template, options);
            }
        }

        /// <summary>
        /// Replaces tokens in a string with appropriate replacement values 
        /// and returns the replaced string.  Using default options <see cref="TokenReplacementOptions.Overlay"/>.
        /// </summary>
        /// <param name="template">Template to process.</param>
        /// <returns>String with all tokens replaced with their appropriate values.</returns>
        public string Process(string template) {
            return Process(template, TokenReplacementOptions.Overlay);
        }

        private string ProcessInternal(string template, TokenReplacementOptions options) {
            // Null and empty templates both give an empty string.
            if (string.IsNullOrEmpty(template)) {
                return string.Empty;
            }

            StringBuilder stringBuilder = new StringBuilder(template);

            foreach (Match match in GetMatches(_regex, template)) {
                var token = new RegExMatchReplacementToken(match);
                ProcessToken(options, stringBuilder, token);
            }

            return stringBuilder.ToString();
        }

        private void AddDefaultProviders() {
            AddProvider(new BuiltinTokenValueProvider());
            AddProvider(new AppSettingsTokenValueProvider());
            AddProvider(new EnvironmentTokenValueProvider());
        }

        private ITokenValueProvider GetProvider(IToken token) {
            ITokenValueProvider value;
            _providers.TryGetValue(token.DispatchName, out value);
            return value;
        }

        private static void ClearToken(StringBuilder stringBuilder, int tokenStart, int tokenLength) {
            for (int index = tokenStart; index < tokenStart + tokenLength; index++) {
                stringBuilder[index] = ' ';
            }
        }

        private static void OverlayTokenValue(StringBuilder stringBuilder, string replacementValue, IToken token) {
            int tokenStart = token.MatchStart;
            int tokenLength = token.MatchLength;

            // The token span is blanked to spaces and the value is written over them, so a short
            // value keeps the template's width. For example, ${a.b} (6 characters) replaced by
            // "xy" becomes "xy" followed by four spaces.
            ClearToken(stringBuilder, tokenStart, tokenLength);

            for (int i = 0; i < replacementValue.Length; i++) {
                int index = tokenStart + i;

                // Characters past the token span take the place of following spaces, go in before
                // a '\r', or are appended at the end of the text. Where the next character is
                // anything else, they are not written.
                if (index < stringBuilder.Length) {
                    if (stringBuilder[index] == ' ') {
                        stringBuilder[index] = replacementValue[i];
                    } else if (stringBuilder[index] == '\r') {
                        stringBuilder.Insert(index, replacementValue[i]);
                    }
                } else {
                    stringBuilder.Append(replacementValue[i]);
                }
            }
        }

        private bool ContainsTokens(string replacementValue) {
            return GetMatches(_containsRegex, replacementValue).Count > 0;
        }

        private void ProcessToken(TokenReplacementOptions options, StringBuilder stringBuilder, IToken token) {
            // Token text still being resolved in this Process call is rejected, compared
            // case-insensitively. This stops a value that expands back into its own token from
            // recursing without end.
            if (_processedTokens.ContainsKey(token.MatchText)) {
                throw new TokenReplacementException(Properties.Resources.TokenReplacementRecursiveToken, token.MatchText);
            }

            ITokenValueProvider provider = GetProvider(token);

            // A token whose dispatch name has no provider stays in the output as written.
            if (provider != null) {
                _processedTokens.Add(token.MatchText, null);

                object replacementValue = provider.GetValue(token);

                string formatString = token.StandardFormatString;
                String result = String.Format(System.Globalization.CultureInfo.CurrentUICulture, formatString, replacementValue);

                // This allows for embedded replacement tokens
                if (ContainsTokens(result)) {
                    // The nested pass shares the same token set, so a value that contains a token
                    // still being resolved throws.
                    result = ProcessInternal(result, options);
                }
                _processedTokens.Remove(token.MatchText);

                // Any other option value leaves the token text in place.
                if (options == TokenReplacementOptions.Overlay) {
                    OverlayTokenValue(stringBuilder, result, token);
                } else if (options == TokenReplacementOptions.Replace) {
                    ReplaceTokenValue(stringBuilder, result, token);
                }
            }
        }

        private static void ReplaceTokenValue(StringBuilder stringBuilder, string replacementValue, IToken token) {
            int tokenStart = token.MatchStart;
            int tokenLength = token.MatchLength;

            // Remove and insert work at the same index, so text before tokenStart keeps its
            // positions.
            stringBuilder.Remove(tokenStart, tokenLength);
            stringBuilder.Insert(tokenStart, replacementValue);
        }

        // The match collection is immutable and calling Reverse on it causes a copy
        // to be made.  Since tokens are replaced by changing the length of the output,
        // we must iterate backwards through the match.  
        private static List<Match> GetMatches(Regex regex, string template) {
            var matchList = new List<Match>();

            foreach (Match match in regex.Matches(template)) {
                matchList.Add(match);
            }

            matchList.Reverse();
            return matchList;
        }
    }
}
