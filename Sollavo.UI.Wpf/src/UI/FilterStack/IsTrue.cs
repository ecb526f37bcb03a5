using System;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// Accepts only boolean values; anything else, including null, throws instead of counting as a
    /// non-match.
    /// </summary>
    public class IsTrue : IFilterRule
    {
        /// <summary>
        /// Returns a value indicating whether the specified value matches this rule.
        /// </summary>
        /// <param name="value">The value to analyze.</param>
        /// <returns><b>true</b> if the value matches the rule, otherwise <b>false</b>.</returns>
        public virtual bool Matches(object value)
        {
            // The value is null or not a bool here, so the caller gets an ArgumentException and no
            // boolean result.
            if (value == null || !(value is bool))
                throw new ArgumentException();
            return (bool)value == true;
        }
        #region IFilterRule Members
        /// <summary>
        /// Occurs when the filter rule has been changed.
        /// </summary>
        public event EventHandler RuleChanged;
        #endregion IFilterRule Members
        /// <summary>
        /// Rises the <see cref="RuleChanged"/> event.
        /// </summary>
        protected void OnRuleChanged()
        {
            var eh = RuleChanged;
            if (eh != null)
                eh(this, EventArgs.Empty);
        }

        /// <summary>
        /// Rises the <see cref="RuleChanged"/> event.
        /// </summary>
        public void RaiseRuleChanged()
        {
            OnRuleChanged();
        }
    }
}
