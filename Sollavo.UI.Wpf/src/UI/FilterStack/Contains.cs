using System;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// Text search: the item's text contains Value, ignoring case. An empty Value matches
    /// everything and a null item matches nothing.
    /// </summary>
    public class Contains : ValueFilterRule<string>
    {
        public override bool Matches(object value)
        {
            if (string.IsNullOrEmpty(Value))
                return true;
            if (value == null)
                return false;
            return value.ToString().IndexOf(Value, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
