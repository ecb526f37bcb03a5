namespace Sollavo.UI.Wpf.UI.QueryableFilterStack
{
    /// <summary>
    /// This defines a filter rule that compares against a text value.
    /// </summary>
    public interface IValueFilterRule : IFilterRule
    {
        /// <summary>
        /// This gets or sets the value used by the rule.
        /// </summary>
        string Value { get; set; }
    }
}
