using System;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    public class GreaterThanOrEqual : ComparableValueFilterRule
    {
        #region Methods
        public override bool Matches(IComparable value)
        {
            // With Value 5, items 5 and 6 match and 4 does not.
            var convertedValue = Convert.ChangeType(Value, value.GetType());
            var matches = value.CompareTo(convertedValue) >= 0;
            return matches;
        }
        #endregion Methods
    }
}
