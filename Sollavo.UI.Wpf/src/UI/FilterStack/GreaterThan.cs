/*
 * Matches items greater than Value, first converting Value to the item's type; "5" against 7
 * matches.
 */
using System;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    public class GreaterThan : ComparableValueFilterRule
    {
        #region Methods
        public override bool Matches(IComparable value)
        {
            var convertedValue = Convert.ChangeType(Value, value.GetType());
            return value.CompareTo(convertedValue) > 0;
        }
        #endregion Methods
    }
}
