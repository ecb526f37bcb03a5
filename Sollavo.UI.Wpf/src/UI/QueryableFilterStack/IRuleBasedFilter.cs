namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    using System.Linq.Expressions;

    /// <summary>
    /// This interface describes the method required for any filter composed in a FilterStack object.
    /// </summary>
    public interface IRuleBasedFilter : IFilter
    {
        /// <summary>
        /// This gets or sets a custom filter which is applied to values being filtered.
        /// </summary>
        IFilterRule Rule { get; set; }

        /// <summary>
        /// This determines if the given item should be filtered or not.
        /// </summary>
        /// <param name="param">The parameter to filter.</param>
        /// <param name="ignoreWeakRules">Determines whether weak rules should be ignored or not.</param>
        /// <returns>True if the given item passes this filter, False othewise.</returns>
        Expression Filter(ParameterExpression param, bool ignoreWeakRules);
    }
}
