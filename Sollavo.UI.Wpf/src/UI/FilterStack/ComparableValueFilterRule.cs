using System;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// Base for the ordering rules: the item must be IComparable; a null or non-comparable item
    /// does not match.
    /// </summary>
    public abstract class ComparableValueFilterRule : ValueFilterRule<object>
    {
        public override bool Matches(object value)
        {
            var comparable = value as IComparable;
            if (comparable == null)
                return false;
            return Matches(comparable);
        }

        public abstract bool Matches(IComparable value);
    }
}
