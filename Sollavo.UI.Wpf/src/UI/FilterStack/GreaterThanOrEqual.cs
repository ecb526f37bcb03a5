/*
 * Matches items at or above the rule's Value, which is first converted to the item's runtime type.
 */
using System;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    public class GreaterThanOrEqual : ComparableValueFilterRule
    {
        #region Methods
        /// <summary>
        /// A null item throws, since GetType is called on it.
        /// </summary>
        public override bool Matches(IComparable value)
        {
            // With Value 5, items 5 and 6 match and 4 does not.
            var convertedValue = Convert.ChangeType(Value, value.GetType());
            return value.CompareTo(convertedValue) >= 0;
        }
        #endregion Methods
    }
}
