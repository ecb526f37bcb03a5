using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Sollavo.Core;
using Sollavo.Core.Values;
using Sollavo.Runtime.Calculation.Values;

namespace Sollavo.Runtime.Calculation.FunctionSupport
{
    /// <summary> The parameters passed to a regular expression for evaluation. </summary>
    public class RegexParameters
    {
        /// <summary>
        /// Accepts only an unsigned run of digits with optional surrounding whitespace, so a
        /// negative group number such as "-1" never reaches int.Parse and falls through as an
        /// unknown parameter.
        /// </summary>
        readonly static Regex _integer =
            new Regex("^\\s*\\d+\\s*$", RegexOptions.Compiled, Constants.RegexTimeout);

        /// <summary>
        /// Set only when GetEffectivePattern wraps the pattern in an anchor, which guarantees at
        /// most one match; ProcessRegularExpression then returns the groups of that match as a flat
        /// list instead of a list per group.
        /// </summary>
        bool _flattenAnchoredGroup;

        /// <summary>Gets or sets the options.</summary>
        public RegexOptions Options { get; set; }

        /// <summary> The text of the regular expression. </summary>
        public string Pattern { get; set; }
        /// <summary> When doing a regex replace, thisis the text that will be substituted for each match. </summary>
        public string ReplaceText { get; set; }

        /// <summary> Indicates whether doing a regex replace. </summary>
        public bool IsReplace { get; private set; }

        /// <summary> Indicates whether to return all matches of the expression. </summary>
        public bool WantMatches { get; set; }
        /// <summary> Indicates whether to return the groups from the expression. </summary>
        public bool WantGroups { get; set; }
        /// <summary> Indicates whether to return the captures from the expression. </summary>
        public bool WantCaptures { get; set; }

        /// <summary> Indicates whether to just tell whether the expression matches. </summary>
        public bool WantBool { get; set; }

        /// <summary> Indicates whether to split the text at occurances of this expression. </summary>
        public bool IsSplit { get; set; }

        /// <summary> Group number to use when doing a match or replace. </summary>
        public int SingleGroupNum { get; set; }
        /// <summary> Whether to return FailedMatch on a failing match. </summary>
        public bool ReturnFailedMatchOnFailedMatch { get; set; }

        /// <summary>
        /// Indicates whether doing a regex match or replace, and so the result is 
        /// the whole matched substring or the replace over the source text.
        /// </summary>
        public bool WantSingleGroup
        {
            // Zero means no group number was given, because SetParam rejects anything below 1.
            get { return SingleGroupNum != 0; }
        }

        /// <summary>
        /// Pre-processes the Pattern based on other attributes.
        /// </summary>
        /// <param name="trimSource">Return value indicating whether the source text should be trimmed before matching (notionally the same as making it anchored at start and end).</param>
        /// <returns>The effective Pattern.</returns>
        public string GetEffectivePattern(out bool trimSource)
        {
            // An empty pattern is returned unchanged and the source is not trimmed.
            if (Pattern.Length > 0)
            {
                // Checked first, so braces win even for replace and split: "{a+}" becomes "a+"
                // with no anchoring and no trimming.
                if ((Pattern[0] == '{') && (Pattern[Pattern.Length - 1] == '}'))
                {
                    // Bracketting braces just override - no pre-processing
                    trimSource = false;
                    return Pattern.Substring(1, Pattern.Length - 2);
                }
                else if (IsReplace || IsSplit)
                {
                    // Allow full implicit leading/trailing match for replace and split
                    trimSource = true;
                    // Replace and split are never anchored, because anchoring would keep them from
                    // acting on every occurrence inside the text.
                    return Pattern;
                }
                else if ((Pattern[0] == '^') || (Pattern[Pattern.Length - 1] == '$'))
                {
                    // No pre-processing requested because it has start and/or and anchors.
                    trimSource = false;
                    return Pattern;
                }
                else
                {
                    // Anchor it:
                    _flattenAnchoredGroup = true;
                    trimSource = true;
                    // For example "\d+" becomes "^(?:\d+)$". The non-capturing wrapper keeps the
                    // user's group numbers unchanged, and it keeps an alternation such as "a|b"
                    // inside both anchors.
                    return "^(?:" + Pattern + ")$";
                }
            }
            else
            {
                trimSource = false;
                return Pattern;
            }
        }

        /// <summary>
        /// Ctor for regex parameters.
        /// </summary>
        public RegexParameters()
        {
            // Ignoring case is the default; the "c" or "cs" parameter turns it off.
            Options = RegexOptions.IgnoreCase;
        }

        /// <summary>
        /// True iff the specification is a valid combination of parameters.
        /// </summary>
        public bool Valid
        {
            get
            {
                if (IsReplace)
                {
                    // Replace cannot be combined with any other output mode.
                    return !WantMatches && !WantGroups && !WantCaptures && !WantBool && !WantSingleGroup && !IsSplit;
                }
                else if (WantBool)
                {
                    return !WantMatches && !WantGroups && !WantCaptures && !WantSingleGroup && !IsSplit;
                }
                else
                {
                    // A group number excludes every list mode; with no group number, M, G, C and S
                    // may be combined.
                    return (!WantSingleGroup) || (!WantMatches && !WantGroups && !WantCaptures && !IsSplit);
                }
            }
        }

        /// <summary>
        /// Specifies that the expression is to do a string replacement.  Fails if
        /// this has already been specified or if the resulting specification is nonsensical.
        /// </summary>
        public bool SetReplaceString(string substring)
        {
            if (IsReplace)
            {
                // Error setting multiple times.
                return false;
            }
            IsReplace = true;
            ReplaceText = substring;
            // Validity is checked against the flags already set. A later SetParam call checks
            // again, so the order of calls does not change the outcome.
            return Valid;
        }

        /// <summary>
        /// Sets parameters:
        /// <para>Options: M,G,C,B,c,i,m,ec,sl,ipw,rtl,es,ci</para>
        /// <para>Match/Replace options: nnn, ic, cs, c, i</para>
        /// </summary>
        public bool SetParam(string paramTxt)
        {
            switch (paramTxt)
            {
                case "M": WantMatches = true; return Valid;
                case "G": WantGroups = true; return Valid;
                case "C": WantCaptures = true; return Valid;
                case "B": WantBool = true; return Valid;
                case "S": IsSplit = true; return Valid;

                case "ic":
                case "i":
                    // Kept so that "i" can be given explicitly; with the default options it
                    // changes nothing.
                    Options |= RegexOptions.IgnoreCase; return true; // default is ignorecase
                case "m": Options |= RegexOptions.Multiline; return true;
                case "ec": Options |= RegexOptions.ExplicitCapture; return true;
                case "sl": Options |= RegexOptions.Singleline; return true;
                case "ipw": Options |= RegexOptions.IgnorePatternWhitespace; return true;
                case "rtl": Options |= RegexOptions.RightToLeft; return true;
                case "es": Options |= RegexOptions.ECMAScript; return true;
                case "ci": Options |= RegexOptions.CultureInvariant; return true;
                case "cs":
                case "c":
                    Options &= ~RegexOptions.IgnoreCase; return true;

                default:
                    if (_integer.IsMatch(paramTxt))
                    {
                        if (SingleGroupNum != 0)
                        {
                            return false; // Duplicated
                        }
                        // Any digit run up to int.MaxValue parses here. A longer run passes the
                        // regex but makes int.Parse throw OverflowException.
                        SingleGroupNum = int.Parse(paramTxt);
                        if (SingleGroupNum < 1)
                        {
                            // "0" is refused here because a zero SingleGroupNum would read as "no
                            // group given".
                            return false; // SingleGroupNum must be strictly positive
                        }
                        else
                        {
                            return Valid;
                        }
                    }
                    else
                    {
                        return false; // unknown parameter
                    }
            }
        }

        /// <summary>
        /// Applies the processing indicated by the parameters to the source text defined by the 
        /// parameters to return the result regular expression evaluation operation.
        /// </summary>
        /// <param name="text">The source text.</param>
        /// <returns>The result of the regular expression evaluation.</returns>
        public Variant ProcessRegularExpression(string text)
        {
            bool trim;
            // This call may set _flattenAnchoredGroup. It therefore has to run before any of the
            // groups branches below.
            string pattern = GetEffectivePattern(out trim);
            if (trim)
            {
                // The trim stands in for the implicit anchors: "  42 " still matches the anchored
                // "\d+".
                text = text.Trim();
            }
            Regex rx;
            try
            {
                // Only construction, Replace and Split are inside the try, so only an
                // ArgumentException thrown there becomes a parse error. A
                // RegexMatchTimeoutException is not an ArgumentException and is not caught here.
                rx = new Regex(pattern, Options, Constants.RegexTimeout);

                if (IsReplace)
                {
                    // Bizarre that Replace is 'early' - higher precedence than 'M', but consistent with excel.
                    string newText = rx.Replace(text, ReplaceText);
                    return RuntimeValueProxy.Proxy.CreateValue(newText);
                }

                // Split is checked after replace and before every match mode, so it wins over M, G
                // and C if they are also set.
                if (IsSplit)
                {
                    IEnumerable<string> result = rx.Split(text);
                    return RuntimeValueProxy.Proxy.CreateValueFromList(result.Select(RuntimeValueProxy.Proxy.CreateValue));
                }
            }
            catch (System.ArgumentException)
            {
                return RuntimeValueProxy.RuntimeErrorParseError;
            }

            // The branches below run in a fixed order, B then M then G then C then a group number.
            // The first flag that is set decides the result.
            if (WantBool)
            {
                bool isMatch = rx.IsMatch(text);
                if (!isMatch && ReturnFailedMatchOnFailedMatch)
                {
                    return Variant.FailedMatch;
                }
                return RuntimeValueProxy.Proxy.CreateValue(isMatch);
            }
            if (WantMatches)
            {
                MatchCollection matches = rx.Matches(text);
                if (ReturnFailedMatchOnFailedMatch && (matches.Count == 0))
                {
                    return Variant.FailedMatch;
                }
                return RuntimeValueProxy.Proxy.CreateValueFromList(matches.Cast<Match>().Select(ProcessMatch));
            }

            if (WantGroups)
            {
                MatchCollection matches = rx.Matches(text);
                if (ReturnFailedMatchOnFailedMatch && (matches.Count == 0))
                {
                    return Variant.FailedMatch;
                }
                // With an anchored pattern there is at most one match, so its groups are returned
                // directly. Captures still need the per-group nesting, so they take the other
                // branch.
                if (_flattenAnchoredGroup && !WantCaptures)
                {
                    // Just the groups inside the (single) match.
                    List<Variant> allGroups = new List<Variant>();
                    if (matches.Count == 0)
                    {
                        return RuntimeValueProxy.Proxy.CreateValueFromList(allGroups);
                    }
                    var match = matches[0];
                    // Group 0 (the whole match) is dropped when explicit groups exist. With no
                    // groups, group 0 is kept so that the result is never empty.
                    foreach (Group g in match.Groups.Cast<Group>().Skip((match.Groups.Count > 1) ? 1 : 0))
                    {
                        allGroups.Add(ProcessGroup(g));
                    }

                    return RuntimeValueProxy.Proxy.CreateValueFromList(allGroups);
                }
                else
                {
                    List<List<Variant>> allGroups = new List<List<Variant>>();
                    foreach (Match match in matches)
                    {
                        foreach (var indexed in match.Groups.Cast<Group>().Skip((match.Groups.Count > 1) ? 1 : 0).WithIndex())
                        {
                            // The list of lists is indexed by group position. Each inner list
                            // gathers that group's values across all matches.
                            if (indexed.Key >= allGroups.Count)
                            {
                                allGroups.Add(new List<Variant>());
                            }
                            // A group that did not take part in a match adds nothing, so the inner
                            // lists can have different lengths.
                            if (indexed.Value.Success)
                            {
                                var val = ProcessGroup(indexed.Value);
                                if (val.IsValueList)
                                {
                                    allGroups[indexed.Key].AddRange(val.ActualValue<IEnumerable<Variant>>());
                                }
                                else
                                {
                                    allGroups[indexed.Key].Add(val);
                                }
                            }
                        }
                    }
                    return RuntimeValueProxy.Proxy.CreateValueFromList(allGroups.Select(RuntimeValueProxy.Proxy.CreateValueFromList));
                }
            }

            if (WantCaptures)
            {
                MatchCollection matches = rx.Matches(text);
                if (ReturnFailedMatchOnFailedMatch && (matches.Count == 0))
                {
                    return Variant.FailedMatch;
                }
                return RuntimeValueProxy.Proxy.CreateValueFromList(
                    matches.Cast<Match>()
                        .SelectMany(m => m.Groups.Cast<Group>().Skip((m.Groups.Count > 1) ? 1 : 0))
                        .SelectMany(
                            g => g.Captures.Cast<Capture>(),
                            (gg, c) => ProcessCapture(c)));
            }

            if (WantSingleGroup)
            {
                Match m = rx.Match(text);
                if (m.Success)
                {
                    // If the group number is out of range, the whole match is returned instead of
                    // raising an error. For example, "3" against a pattern with one group yields
                    // group 0.
                    int groupNum = (m.Groups.Count <= SingleGroupNum) ? 0 : SingleGroupNum;
                    return RuntimeValueProxy.Proxy.CreateValue(m.Groups[groupNum].Value);
                }
                else
                {
                    if (ReturnFailedMatchOnFailedMatch)
                    {
                        return Variant.FailedMatch;
                    }
                    return Variant.EmptyString;
                }
            }

            // No mode flag is set, so the result is the first match's text.
            Match match0 = rx.Match(text);
            if (match0.Success)
            {
                return RuntimeValueProxy.Proxy.CreateValue(match0.Value);
            }
            else
            {
                if (ReturnFailedMatchOnFailedMatch)
                {
                    return Variant.FailedMatch;
                }
                return Variant.EmptyString;
            }
        }

        /// <summary>
        /// Processes a  regex match, returning output based on the parameters.
        /// </summary>
        /// <param name="match">The match.</param>
        /// <returns>The result based on the parameters of the regular expression.</returns>
        public Variant ProcessMatch(Match match)
        {
            if (WantGroups)
            {
                return RuntimeValueProxy.Proxy.CreateValueFromList(
                    match.Groups.Cast<Group>().Skip((match.Groups.Count > 1) ? 1 : 0).Where(g => g.Success).Select(ProcessGroup));
            }
            if (WantCaptures)
            {
                return RuntimeValueProxy.Proxy.CreateValueFromList(
                match.Groups.Cast<Group>().Skip((match.Groups.Count > 1) ? 1 : 0).Where(g => g.Success)
                    .SelectMany(
                        g => g.Captures.Cast<Capture>(),
                        (gg, c) => ProcessCapture(c)));
            }
            return RuntimeValueProxy.Proxy.CreateValue(match.Value);
        }

        /// <summary>
        /// Returns the output from the regular expression that is based on the parameters.
        /// </summary>
        /// <param name="group">The capture group.</param>
        /// <returns>The output from the regular expression that is based on the parameters.</returns>
        public Variant ProcessGroup(Group group)
        {
            if (!group.Success)
            {
                return Variant.FailedMatch;
            }
            if (WantCaptures)
            {
                return RuntimeValueProxy.Proxy.CreateValueFromList(group.Captures.Cast<Capture>().Select(ProcessCapture));
            }
            return RuntimeValueProxy.Proxy.CreateValue(group.Value);
        }

        /// <summary>
        /// Returns the result of the regular expression capture value.
        /// </summary>
        /// <param name="capture">The capture.</param>
        /// <returns>The the result of the regular expression capture value</returns>
        public Variant ProcessCapture(Capture capture)
        {
            return RuntimeValueProxy.Proxy.CreateValue(capture.Value);
        }
    }
}
