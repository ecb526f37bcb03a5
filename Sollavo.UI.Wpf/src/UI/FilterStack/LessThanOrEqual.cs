/*
 * Matches items at or below the rule's Value, which is first converted to the item's runtime type.
 */
using System;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    public class LessThanOrEqual : ComparableValueFilterRule
    {
        #region Methods
        public override bool Matches(IComparable value)
        {
            // Throws if Value cannot be converted to the item's type.
            var convertedValue = Convert.ChangeType(Value, value.GetType());
            // With Value 5, items 4 and 5 match and 6 does not.
            return value.CompareTo(convertedValue) <= 0;
        }
        #endregion Methods
    }
}
