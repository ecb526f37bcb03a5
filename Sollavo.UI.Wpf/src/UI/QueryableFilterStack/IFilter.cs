namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    using System;
    using System.Linq.Expressions;
    using Sollavo.UI.Wpf.UI.FilterStack;

    /// <summary>
    /// This defines methods required for a Filter used in the FilterStack object.
    /// </summary>
    public interface IFilter
    {
        /// <summary>
        /// This event is fired whenever the Filter gets changed.
        /// </summary>
        event EventHandler<EventArgs<FilterChangeSource>> FilterChanged;

        /// <summary>
        /// This gets or sets a value indicating whether the filter is enabled for use or not.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// This gets or sets a value that determines whether the filter is active or not.
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// This determines if the given item should be filtered or not.
        /// </summary>
        /// <param name="param">The parameter being used for the filtering</param>
        /// <returns>True if the given item passes this filter, False othewise.</returns>
        Expression Filter(ParameterExpression param);
    }
}
