using System;

namespace Sollavo.UI.Wpf.UI.FilterStack
{
    /// <summary>
    /// Base for rules that compare each item with one Value. Setting Value raises RuleChanged.
    /// </summary>
    public abstract class ValueFilterRule<T> : IFilterRule
    {
        private T _value;

        public T Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnRuleChanged();
            }
        }

        public event EventHandler RuleChanged;

        public abstract bool Matches(object value);

        protected void OnRuleChanged()
        {
            var eh = RuleChanged;
            if (eh != null)
                eh(this, EventArgs.Empty);
        }

        public void RaiseRuleChanged()
        {
            OnRuleChanged();
        }
    }
}
