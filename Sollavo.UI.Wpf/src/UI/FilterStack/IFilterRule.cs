namespace Sollavo.UI.Wpf.UI.FilterStack
{
    using System;

    /// <summary>
    /// This interface describes the method required for any filter composed in a FilterStack object.
    /// </summary>
    public interface IFilterRule
    {
        /// <summary>
        /// This event is raised whenever the rule changes.
        /// </summary>
        event EventHandler RuleChanged;

        /// <summary>
        /// This forces a change event notification.
        /// </summary>
        void RaiseRuleChanged();

        /// <summary>
        /// This determines whether the given value matches the filter or not.
        /// </summary>
        /// <param name="value">The object to filter.</param>
        /// <returns>True if the object matches the filter, False othewise.</returns>
        bool Matches(object value);
    }
}
