using System.Linq;
using Sollavo.Core.Extensions;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// Matches when none of the applicable rules match; with no applicable rules, Any is false, so
    /// every value matches.
    /// </summary>
    public class None : CompositeFilterRule
    {
        #region Methods
        /// <summary>
        /// Returns a value indicating whether the specified value matches this rule.
        /// </summary>
        /// <param name="value">The value to analyze.</param>
        /// <returns><b>true</b> if the value matches the rule, otherwise <b>false</b>.</returns>
        public override bool Matches(object value)
        {
            // Any stops at the first matching rule, so the rules after it are never evaluated for
            // that value.
            return !ApplicableRules.Any(r => r.Matches(value));
        }
        #endregion Methods
    }
}
