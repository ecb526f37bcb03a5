namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// Inverts IsNull: every non-null value matches, including empty strings and false.
    /// </summary>
    public class IsNotNull : IsNull
    {
        /// <summary>
        /// Returns a value indicating whether the specified value matches this rule.
        /// </summary>
        /// <param name="value">The value to analyze.</param>
        /// <returns><b>true</b> if the value matches the rule, otherwise <b>false</b>.</returns>
        public override bool Matches(object value)
        {
            return !base.Matches(value);
        }
    }
}
