namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// This interface describes the method required for any filter composed in a FilterStack object.
    /// </summary>
    public interface IRuleBasedFilter : IFilter
    {
        /// <summary>
        /// This determines if the given item should be filtered or not.
        /// </summary>
        /// <param name="item">The item to filter.</param>
        /// <param name="ignoreWeakRules">Determines whether weak rules should be ignored or not.</param>
        /// <returns>True if the given item passes this filter, False othewise.</returns>
        bool Filter(object item, bool ignoreWeakRules);

        /// <summary>
        /// This gets or sets a custom filter which is applied to values being filtered.
        /// </summary>
        IFilterRule Rule { get; set; }
    }
}
