using System;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    #region Using...


    #endregion Using...

    /// <summary>
    /// Matches only a null reference; an empty string, zero or false are not null and do not match.
    /// </summary>
    public class IsNull : IFilterRule
    {
        /// <summary>
        /// Returns a value indicating whether the specified value matches this rule.
        /// </summary>
        /// <param name="value">The value to analyze.</param>
        /// <returns><b>true</b> if the value matches the rule, otherwise <b>false</b>.</returns>
        public virtual bool Matches(object value)
        {
            return value == null;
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
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot cause a null invocation.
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
