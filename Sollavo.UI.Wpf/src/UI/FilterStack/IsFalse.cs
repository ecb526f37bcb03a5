namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// Inverts IsTrue, so it inherits its rule that a null or non-bool value throws
    /// ArgumentException rather than returning false.
    /// </summary>
    public class IsFalse : IsTrue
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
