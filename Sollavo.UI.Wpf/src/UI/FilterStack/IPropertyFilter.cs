namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// This defines a rule-based filter operating on a specific property of an item.
    /// </summary>
    public interface IPropertyFilter : IRuleBasedFilter
    {
        /// <summary>
        /// This gets or sets the property name on which to filter.
        /// </summary>
        string PropertyName { get; set; }
    }
}
